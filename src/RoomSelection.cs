using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Picks the room for one level: the level's weights draw a sub-type, then a decision point of the
/// level's biome and that sub-type is picked uniformly from the matrix.
/// </summary>
public class RoomSelection
{
    public RoomLevel roomLevel;
    public RoomMatrix roomMatrix;

    WeightedRandomBag<string> weightedSubType;

    public RoomSelection(RoomLevel roomLevel, RoomMatrix roomMatrix)
    {
        this.roomLevel = roomLevel;
        this.roomMatrix = roomMatrix;
        weightedSubType = new WeightedRandomBag<string>();
    }

    /// <summary>
    /// Returns null when the matrix has no decision point for the biome and the drawn sub-type.
    /// </summary>
    public DecisionPoint selectRoom()
    {
        DecisionPoint decisionPoint = null;
        string biomeSubTypeKeyString = roomLevel.biome + getWeightedRandomSubType();
        if (roomMatrix.matrix.ContainsKey(biomeSubTypeKeyString))
        {
            List<DecisionPoint> roomList = roomMatrix.matrix[biomeSubTypeKeyString];
            // The int Range excludes its maximum, so any point in the list can be picked.
            decisionPoint = roomList[Random.Range(0, roomList.Count)];
        }
        return decisionPoint;
    }

    /// <summary>
    /// The bag is rebuilt on every draw, with the same sub-type names as DecisionPoint.BiomeSubType.
    /// </summary>
    string getWeightedRandomSubType()
    {
        weightedSubType.clearEntries();
        weightedSubType.AddEntry(DecisionPoint.BiomeSubType.basic.ToString(), roomLevel.basic);
        weightedSubType.AddEntry(DecisionPoint.BiomeSubType.mini.ToString(), roomLevel.mini);
        weightedSubType.AddEntry(DecisionPoint.BiomeSubType.boss.ToString(), roomLevel.boss);
        weightedSubType.AddEntry(DecisionPoint.BiomeSubType.treasure.ToString(), roomLevel.treasure);
        weightedSubType.AddEntry(DecisionPoint.BiomeSubType.trap.ToString(), roomLevel.trap);
        return weightedSubType.GetRandom();
    }
}
