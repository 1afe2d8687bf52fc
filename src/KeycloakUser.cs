/// <summary>
/// The signed-in user's claims; sub is the subject that profiles and players are keyed by.
/// </summary>
[System.Serializable]
public class KeycloakUser
{
    public string sub;
}
