/// <summary>
/// Room weights per level; levels[n] is the row for level n.
/// </summary>
[System.Serializable]
public class RoomTable
{
    public RoomLevel[] levels;

    public RoomTable()
    {
    }
}
