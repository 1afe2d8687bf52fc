using System.Collections.Generic;

/// <summary>
/// Groups decision points by biome and sub-type so selection can look up every candidate for a
/// combination.
/// </summary>
public class RoomMatrix
{
    // Key is the biome name concatenated with the sub-type name, e.g. "cavemini"
    public Dictionary<string, List<DecisionPoint>> matrix = new Dictionary<string, List<DecisionPoint>>();

    public RoomMatrix()
    {

    }

    public void addRoom(DecisionPoint decisionPoint)
    {
        // RoomSelection builds keys the same way from RoomLevel.biome and the sub-type names, so
        // both sides must spell and case them the same.
        string biomeSubTypeKeyName = decisionPoint.biome.ToString() + decisionPoint.biomeSubType.ToString();
        if (matrix.ContainsKey(biomeSubTypeKeyName))
        {
            matrix[biomeSubTypeKeyName].Add(decisionPoint);
        }
        else
        {
            List<DecisionPoint> newRoomList = new List<DecisionPoint>();
            newRoomList.Add(decisionPoint);
            matrix[biomeSubTypeKeyName] = newRoomList;
        }
    }

}
