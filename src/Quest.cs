using Newtonsoft.Json;
using System.Collections.Generic;

/// <summary>
/// A quest (the /quests entity); start is the decision point the quest begins at.
/// </summary>
[System.Serializable]
public class Quest
{
    public string id;
    public string name;
    public Media questImage;
    public int likesAmount;
    public int downloadsAmount;
    public DecisionPoint start;

    public string toJSON()
    {
        return JsonConvert.SerializeObject(this);
    }

    public static Quest fromJSON(string json)
    {
        return JsonConvert.DeserializeObject<Quest>(json);
    }

    public static List<Quest> fromJSONPlural(string json)
    {
        return JsonConvert.DeserializeObject<List<Quest>>(json);
    }
}
