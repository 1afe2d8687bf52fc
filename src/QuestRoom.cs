/*
 * Pairs a decision point with a background image; neither is validated. Converts to and from JSON.
 */
using Newtonsoft.Json;
using System;

[System.Serializable]
public class QuestRoom
{
    public DecisionPoint decisionPoint;
    public Media backgroundImage;

    public QuestRoom(DecisionPoint decisionPoint, Media backgroundImage)
    {
        this.decisionPoint = decisionPoint;
        this.backgroundImage = backgroundImage;
    }

    public string toJSON()
    {
        return JsonConvert.SerializeObject(this);
    }

    public static QuestRoom fromJSON(string json)
    {
        return JsonConvert.DeserializeObject<QuestRoom>(json);
    }
}
