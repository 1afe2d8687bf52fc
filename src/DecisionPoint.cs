using Newtonsoft.Json;
using System.Collections.Generic;

/// <summary>
/// A node of the room graph (the /decision-points entity): @event is the room to play, and in a
/// quest adjacentDecisions[0] and [1] are the forward and left branches.
/// </summary>
[System.Serializable]
public class DecisionPoint
{
    public enum Biome { cave, temple, dungeon, crypt }
    public enum BiomeSubType { basic, mini, boss, treasure, trap }

    public string id;
    public string name;
    public Biome biome;
    public BiomeSubType biomeSubType;
    public QuestEvent @event;
    public List<DecisionPoint> adjacentDecisions;
    public string flavorText;
    public Media flavorTextMedia;
    public string hintFlavorText;
    public Media hintFlavorTextMedia;
    public string resolutionFlavorText;
    public Media resolutionFlavorTextMedia;

    public string toJSON()
    {
        return JsonConvert.SerializeObject(this);
    }

    public static DecisionPoint fromJSON(string json)
    {
        return JsonConvert.DeserializeObject<DecisionPoint>(json);
    }

    public static List<DecisionPoint> fromJSONPlural(string json)
    {
        return JsonConvert.DeserializeObject<List<DecisionPoint>>(json);
    }
}
