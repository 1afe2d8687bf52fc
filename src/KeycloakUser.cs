using Newtonsoft.Json;

/// <summary>
/// The signed-in user's claims; sub is the subject that profiles and players are keyed by.
/// </summary>
[System.Serializable]
public class KeycloakUser
{
    public string sub;

    public string toJSON()
    {
        return JsonConvert.SerializeObject(this);
    }

    public static KeycloakUser fromJSON(string json)
    {
        return JsonConvert.DeserializeObject<KeycloakUser>(json);
    }
}
