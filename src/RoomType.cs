/// <summary>
/// Kinds of room, numbered zero to three in declaration order.
/// </summary>
public enum RoomType
{
     Monster,
     Trap,
     Treasure,
     Quest
}
