/// <summary>
/// One level's biome name and integer values per room kind; no logic.
/// </summary>
[System.Serializable]
public class RoomLevel
{
    public int level;
    public string biome;
    public int basic;
    public int mini;
    public int boss;
    public int treasure;
    public int trap;

    public RoomLevel()
    {
    }
}
