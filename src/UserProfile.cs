using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The /user-profiles record that ties a sign-in subject to a player.
/// </summary>
[System.Serializable]
public class UserProfile
{
    public string id;
    public string keycloaksubject;
    public string roninWalletAddress;

    /// <summary>
    /// An unsaved profile. Without a user the subject is the one saved in PlayerPrefs, the same
    /// fallback that fetchUserProfileBySubject looks profiles up by.
    /// </summary>
    public static UserProfile createInstance(KeycloakUser user)
    {
        return new UserProfile { keycloaksubject = user != null ? user.sub : PlayerPrefs.GetString("subject") };
    }

    public string toJSON()
    {
        return JsonConvert.SerializeObject(this);
    }

    public static UserProfile fromJSON(string json)
    {
        return JsonConvert.DeserializeObject<UserProfile>(json);
    }

    public static List<UserProfile> fromJSONPlural(string json)
    {
        return JsonConvert.DeserializeObject<List<UserProfile>>(json);
    }

    /// <summary>
    /// Removes id for creation posts.
    /// </summary>
    public object toPostable()
    {
        JObject jsonObject = (JObject)JsonConvert.DeserializeObject(JsonConvert.SerializeObject(this));
        jsonObject.Property("id").Remove();

        return jsonObject;
    }
}
