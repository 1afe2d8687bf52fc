/*
 * State of one dungeon run: player, character, knockout counter and limit, hand, visited rooms,
 * achievements and game-over data, with JSON conversion.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

[System.Serializable]
public class Dungeon 
{
    public string id;
    public bool leftDungeon;
    public Player player;
    public Character character;
    public int knockoutCounter;
    public int knockoutLimit;
    public List<PlayerCard> playersHand;
    public List<QuestEvent> rooms;
    public List<Achievement> achievements;
    public GameOverData gameOverData;

    /// <summary>
    /// Lists and game-over data start non-null so cardAcquiredAchievement can add directly; player
    /// and character stay null and the knockout fields stay 0 until set.
    /// </summary>
    public Dungeon() 
    {
        id = "";
        leftDungeon = false;
        player = null;
        character = null;
        playersHand = new List<PlayerCard>();
        rooms = new List<QuestEvent>();
        achievements = new List<Achievement>();
        gameOverData = new GameOverData();
    }

    public string toJSON()
    {
        return JsonConvert.SerializeObject(this);
    }

    public static Dungeon fromJSON(string json)
    {
        return JsonConvert.DeserializeObject<Dungeon>(json);
    }

    /// <summary>
    /// Each call appends a new Achievement tying the card to the quest event; duplicates are not
    /// filtered.
    /// </summary>
    public void cardAcquiredAchievement(Card card, QuestEvent questEvent)
    {
        Achievement achievement = new Achievement(card, questEvent);
        achievements.Add(achievement);
    }
}
