using System;
using UnityEngine;
using Newtonsoft.Json;

[Serializable]
public class Achievement
{
    public string id;
    public string name;

    public AchievementType type;

    public Card card;

    public QuestEvent questEvent;

    /// <summary>
    /// Card achievements always get type newCardsCollected, and id and name stay null. fromJSON
    /// builds through this one too, then sets id, name and type from the JSON.
    /// </summary>
    [JsonConstructor]
    public Achievement(Card card, QuestEvent questEvent)
    {
        this.card = card;
        this.questEvent = questEvent;
        this.type = AchievementType.newCardsCollected;
    }

    /// <summary>
    /// Named achievements require id and name. Either being null throws before any field is set.
    /// </summary>
    public Achievement(string id, string name, AchievementType type)
    {
        if(id == null || name == null)
        {
            throw new Exception("Id and Name cannot be null");
        }
        this.id = id;
        this.name = name;
        this.type = type;
    }


    public string toJSON()
    {
        return JsonConvert.SerializeObject(this);
    }
    public static Achievement fromJSON(string json)
    {
        return JsonConvert.DeserializeObject<Achievement>(json);
    }
}
