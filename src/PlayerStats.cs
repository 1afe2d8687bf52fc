/*
 * Persistent singleton that holds the logged-in player and profile, keeps one stats record on the
 * server in step, and tallies the current run into the GameOverData of GameData's current dungeon.
 * setPlayer starts the chain: it updates GameData, raises OnLoginCompleted, then fetches the
 * player's stats record with a GET and creates one with a POST when none exists. updatePlayerStats
 * later writes the record back with a PUT. While enabled, it listens to gameplay, card and room
 * panel events and adds dice rolls, crystals, lost and obtained cards, completed rooms and the
 * killer's image to that GameOverData. Leaderboard and quest room data come from inspector mock
 * data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using UnityEngine.UI;
using UnityEngine.Networking;
public class PlayerStats : Singleton<PlayerStats>
{
    /// <summary>
    /// UpdateData fills this with the mock data's own list, not a copy.
    /// </summary>
    public List<LeaderboardData> Leaderboard { get; private set; } = new List<LeaderboardData>();
    public List<CharacterData> Characters { get; private set; } = new List<CharacterData>();
    public List<PlayerCard> PlayerCards { get; set; } = new List<PlayerCard>();

    /// <summary>
    /// Reads through GameData on every access, so the tallies follow whichever dungeon is current,
    /// and one must exist.
    /// </summary>
    public GameOverData GameOver
    {
        get
        {
            return GameData.instance.getCurrentDungeon().gameOverData;
        }
    }

    public QuestRoom QuestRoom { get; private set; }

    [SerializeField]
    private MockData mockData;
    [SerializeField]
    private MonsterIconMap[] monsterIconsMap;

    /// <summary>
    /// Maps monster name to icon; Awake builds it from monsterIconsMap, and a repeated name keeps
    /// the later entry's icon.
    /// </summary>
    private Dictionary<string, Sprite> monsterIcons = new Dictionary<string, Sprite>();
    public class OnLoginCompletedEventArgs : EventArgs
    {
        public Player player;
    }

    /// <summary>
    /// One args object is reused for every login event; its player field is overwritten before each
    /// raise.
    /// </summary>
    OnLoginCompletedEventArgs onLoginCompletedEventArgs = new OnLoginCompletedEventArgs();

    /// <summary>
    /// Unity calls this once when the game starts, after the first scene loads by default; the log
    /// line reads Singleton&lt;PlayerStats&gt;.Instance.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    public static void OnInitializeOnLoad()
    {
        Debug.Log("Creating Player stats..." + Singleton<PlayerStats>.Instance);
    }

    /// <summary>
    /// Stops any earlier fetch first, so only the newest answer sets playerStat. The query selects
    /// records whose player id equals the current player's and asks for the player, killedBy and
    /// killedBy.image relations. A non-empty result keeps its first record, while a null or empty
    /// one posts a new record built from the player. Errors are only printed and leave playerStat
    /// as it was.
    /// </summary>
    private void fetchPlayerStats()
    {
        if (playerStatsRequest != null)
        {
            playerStatsRequest.Stop(this);
            playerStatsRequest = null;
        }
        playerStatsRequest = new WebRequest(
            this,
            "populate[0]=player&populate[1]=killedBy&populate[2]=killedBy.image&filters[player][id][$eq]=" + GameData.instance.getPlayer().id,
            GameConfig.getPlayerStatsEndpoint(),
            RequestMethod.GET,
            EncodeMethod.JSON,

            (string response) =>
            {
                print(response);
                SanitizeAPIResponse sanitizeAPIResponse = new SanitizeAPIResponse();
                var list = PlayerStat.fromJSONPlural(sanitizeAPIResponse.sanitizePlural(response));
                if (list != null && list.Count > 0)
                {
                    this.playerStat = list[0];
                    return;
                }
                else
                {
                    createPlayerStats(PlayerStat.createInstance(GameData.instance.getPlayer()));
                }
            },
            (string error, UnityWebRequest.Result result) =>
            {
                print(error + ": " + result);
            }
        );
    }

    /// <summary>
    /// Each call appends, so adding the same id twice gives two entries.
    /// </summary>
    public CharacterData addCharacter(IDValue axieId, Sprite sprite)
    {
        var character = new CharacterData();
        character.characterName = axieId.id;
        character.characterSprite = sprite;
        Characters.Add(character);
        return character;

    }

    public static event EventHandler<OnLoginCompletedEventArgs> OnLoginCompleted;
    /// <summary>
    /// Keeps the profile both in GameData and in this object.
    /// </summary>
    public void setUserProfile(UserProfile userProfile)
    {
        GameData.instance.userProfile = userProfile;
        this.userProfile = userProfile;
    }
    public UserProfile getUserProfile()
    {
        return this.userProfile;
    }
    public Player getPlayer()
    {
        return this.player;
    }

    /// <summary>
    /// Order matters: GameData gets the player before listeners hear OnLoginCompleted and before
    /// the fetch reads GameData.instance.getPlayer().id.
    /// </summary>
    public void setPlayer(Player player)
    {
        GameData.instance.setPlayer(player);
        this.player = player;
        this.onLoginCompletedEventArgs.player = player;
        OnLoginCompleted?.Invoke(this, this.onLoginCompletedEventArgs);
        fetchPlayerStats();
    }

    UserProfile userProfile;
    Player player;

    PlayerStat playerStat;
    public SpriteRenderer killedBySR;
    /// <summary>
    /// The parsed reply is used only for its id; the object that was posted becomes playerStat.
    /// Until this answers, playerStat stays null and updatePlayerStats does nothing.
    /// </summary>
    private void createPlayerStats(PlayerStat playerStat)
    {
        var singleData = new StrapiSingle();
        singleData.data = playerStat.toPostable();
        new WebRequest(
            this,
            singleData,
            GameConfig.getPlayerStatsEndpoint(),
            RequestMethod.POST,
            EncodeMethod.JSON,

            (string response) =>
            {
                print(response);
                SanitizeAPIResponse sanitizeAPIResponse = new SanitizeAPIResponse();
                var data = PlayerStat.fromJSON(sanitizeAPIResponse.sanitizeSingle(response));
                // Keeps the posted record, with the id the server gave it.
                this.playerStat = playerStat;
                this.playerStat.id = data.id;
            }, (string error, UnityWebRequest.Result result) =>
            {
                print(error + ": " + result);
            }
        );
    }

    /// <summary>
    /// Only raises the stored best. Example: a stored 4 and a run of 6 store 6 and this run's
    /// killer; a run of 3 changes nothing, killer included.
    /// </summary>
    void updateContiguousRooms()
    {
        if (playerStat != null && this.playerStat.contiguousRooms < GameOver.RoomsCompleted)
        {
            playerStat.contiguousRooms = GameOver.RoomsCompleted;
            playerStat.killedBy = GameOver.killedByMonster;
        }

    }

    WebRequest updatePlayerStatRequest = null;
    /// <summary>
    /// Cancels an unfinished update so only the newest PUT is in flight. Without a stored record (its
    /// fetch or creation has not answered, or failed) there is nothing to update.
    /// </summary>
    public void updatePlayerStats()
    {
        if (playerStat == null)
        {
            return;
        }
        if (updatePlayerStatRequest != null)
        {
            updatePlayerStatRequest.Stop(this);
            updatePlayerStatRequest = null;
        }
        // Best-room values are folded in before the record is serialised for the PUT to the
        // record's id.
        updateContiguousRooms();
        var singleData = new StrapiSingle();
        singleData.data = playerStat.toPostableWithId();
        updatePlayerStatRequest = new WebRequest(
            this,
            singleData,
            GameConfig.getPlayerStatsEndpoint() + "/" + playerStat.id,
            RequestMethod.PUT,
            EncodeMethod.JSON,

            (string response) =>
            {
                print(response);
            }, (string error, UnityWebRequest.Result result) =>
            {
                print(error + ": " + result);
            }
        );
    }

    private WebRequest playerStatsRequest;

    /// <summary>
    /// Calls base.Awake first, then keeps this object across scene loads.
    /// </summary>
    protected override void Awake()
    {
        
        base.Awake();

        DontDestroyOnLoad(gameObject);
        foreach (MonsterIconMap iconMap in monsterIconsMap)
        {
            this.monsterIcons[iconMap.name] = iconMap.icon;
        }
    }
    /// <summary>
    /// Each subscription here has a matching removal in OnDisable, so a disabled instance stops
    /// counting.
    /// </summary>
    private void OnEnable()
    {
        GameplayPanel.OnPlayerWon += GameplayPanel_OnPlayerWon;
        GameplayPanel.OnPlayerKilledByMonster += GameplayPanel_OnPlayerKilledByMonster;
        GameplayPanel.OnMaxKnockdownReached += GameplayPanel_OnMaxKnockdownReached;

        PlayableCard.OnCardReplaced += PlayableCard_OnCardReplaced;
        PlayableCard.OnCardLost += PlayableCard_OnCardLost;
        PlayableCard.OnCrystalSpent += PlayableCard_OnCrystalSpent;

        TreasureRoomPanel.OnCrystalsEarned += TreasureRoomPanel_OnCrystalsEarned;

        MonsterRoomPanel.OnPlayerDiceRoll += MonsterRoomPanel_OnPlayerDiceRoll;
        MonsterRoomPanel.OnLootCardCollected += MonsterRoomPanel_OnLootCardCollected;


        TrapRoomPanel.OnCardCollected += TrapRoomPanel_OnCardCollected;
        TreasureRoomPanel.OnCardCollected += TreasureRoomPanel_OnCardCollected;

    }

    private void TreasureRoomPanel_OnCardCollected(object sender, TreasureRoomPanel.OnCardCollectedEventArgs e)
    {
        GameOver.ObtainedCards.Add(e.cardCollected);
    }

    private void TrapRoomPanel_OnCardCollected(object sender, TrapRoomPanel.OnCardCollectedEventArgs e)
    {
        GameOver.ObtainedCards.Add(e.collectedCard);
    }

    private void MonsterRoomPanel_OnLootCardCollected(object sender, MonsterRoomPanel.OnLootCardCollectedEventArgs e)
    {
        GameOver.ObtainedCards.Add(e.collectedCard);
    }

    private void MonsterRoomPanel_OnPlayerDiceRoll(object sender, MonsterRoomPanel.MonsterRoomPanelEventArgs e)
    {
        GameOver.TotalDiceRolls++;
        GameOver.DiceValueSum += e.playerDiceRollValue;
    }

    /// <summary>
    /// Uses the local icon map by monster name; an unknown name logs a message and clears KilledBy.
    /// </summary>
    private void GameplayPanel_OnMaxKnockdownReached(object sender, GameplayPanel.GameplayPanelEventArgs e)
    {
        if (monsterIcons.ContainsKey(e.monster.name))
        {
            GameOver.KilledBy = monsterIcons[e.monster.name];
            
        }
        else
        {
            Debug.Log("No icon available for monster " + e.monster.name);
            GameOver.KilledBy = null;
        }
    }

    /// <summary>
    /// Stores the monster at once but sets KilledBy only when the image download answers; on error,
    /// KilledBy keeps its last value.
    /// </summary>
    private void GameplayPanel_OnPlayerKilledByMonster(object sender, GameplayPanel.GameplayPanelEventArgs e)
    {
        GameOver.killedByMonster = e.monster;

        fetchKilledByImage(e.monster, (Sprite sprite) =>
        {
            GameOver.KilledBy = sprite;
        });

    }

    /// <summary>
    /// A null monster (no monster met) means no request, and the callback gets no image.
    /// </summary>
    public void fetchKilledByImage(Monster monster, System.Action<Sprite> onSuccess)
    {
        if (monster == null)
        {
            onSuccess.Invoke(null);
        }
        else
        {
            // On error only a message is printed, and onSuccess is never called.
            new WebRequest(
                this,
                monster.image.url,
                (Sprite sprite) =>
                {
                    onSuccess.Invoke(sprite);
                },
                (string error, UnityWebRequest.Result result) =>
                {
                    print(error + ": " + result);
                }

            );
        }


    }

    private void PlayableCard_OnCrystalSpent(object sender, PlayableCard.PlayableCardEventArgs e)
    {
        GameOver.CrystalSpent += e.crystalsSpent;
    }

    private void TreasureRoomPanel_OnCrystalsEarned(object sender, TreasureRoomPanel.TreasureRoomPanelEventArgs e)
    {
        GameOver.CrystalEarned += e.crystalsEarned;
    }

    private void PlayableCard_OnCardLost(object sender, PlayableCard.PlayableCardEventArgs e)
    {
        GameOver.LostCards.Add(e.playedCard);
    }

    /// <summary>
    /// A replaced card counts once as lost and once as obtained, so it raises both CardsLostAmount
    /// and CardsEarnedAmount.
    /// </summary>
    private void PlayableCard_OnCardReplaced(object sender, PlayableCard.PlayableCardEventArgs e)
    {
        GameOver.LostCards.Add(e.playedCard);
        GameOver.ObtainedCards.Add(e.playedCard);
    }

    /// <summary>
    /// Each win adds one completed room; updateContiguousRooms compares this count with the stored
    /// best.
    /// </summary>
    private void GameplayPanel_OnPlayerWon(object sender, EventArgs e)
    {
        GameOver.RoomsCompleted++;
    }

    private void OnDisable()
    {
        GameplayPanel.OnPlayerWon -= GameplayPanel_OnPlayerWon;
        GameplayPanel.OnPlayerKilledByMonster -= GameplayPanel_OnPlayerKilledByMonster;
        GameplayPanel.OnMaxKnockdownReached -= GameplayPanel_OnMaxKnockdownReached;


        PlayableCard.OnCardReplaced -= PlayableCard_OnCardReplaced;
        PlayableCard.OnCardLost -= PlayableCard_OnCardLost;
        PlayableCard.OnCrystalSpent -= PlayableCard_OnCrystalSpent;

        TreasureRoomPanel.OnCrystalsEarned -= TreasureRoomPanel_OnCrystalsEarned;

        MonsterRoomPanel.OnPlayerDiceRoll -= MonsterRoomPanel_OnPlayerDiceRoll;
        MonsterRoomPanel.OnLootCardCollected -= MonsterRoomPanel_OnLootCardCollected;

        TrapRoomPanel.OnCardCollected -= TrapRoomPanel_OnCardCollected;
        TreasureRoomPanel.OnCardCollected -= TreasureRoomPanel_OnCardCollected;
    }

    /// <summary>
    /// Assigns the mock data's list and quest room references.
    /// </summary>
    public void UpdateData()
    {
        this.Leaderboard = GetLeaderboard();
        this.QuestRoom = GetQuestsGivingRoomData();
    }

    private QuestRoom GetQuestsGivingRoomData()
    {
        return mockData.questRoom;
    }

    private List<LeaderboardData> GetLeaderboard()
    {
        return mockData.leaderboard;
    }

    private List<CharacterData> GetCharacters()
    {
        return mockData.characters;
    }

    private List<PlayerCard> GetPlayerCards()
    {
        return mockData.playerCards;
    }

    /// <summary>
    /// Inspector-set source that UpdateData and the other Get methods read from.
    /// </summary>
    [System.Serializable]
    public class MockData
    {
        public List<LeaderboardData> leaderboard;
        public List<PlayerCard> playerCards;
        public List<CharacterData> characters;
        public QuestRoom questRoom;
    }

    /// <summary>
    /// Swaps in a fresh GameOverData and empties the three lists. After UpdateData, clearing
    /// Leaderboard also empties mockData.leaderboard, since both name one list.
    /// </summary>
    private void ResetStats()
    {
        GameData.instance.getCurrentDungeon().gameOverData = new GameOverData();
        Leaderboard.Clear();
        Characters.Clear();
        PlayerCards.Clear();
    }
}

/// <summary>
/// Inspector-editable leaderboard row; lists of these come from MockData.
/// </summary>
[System.Serializable]
public class LeaderboardData
{
    public int rank;
    public string playerName;
    public Sprite playerCharacterSprite;
    public Sprite killedBySprite;
    public int numberOfRoomsCompleted;
    public float playtime;
    public int cardsAmount;
}

/// <summary>
/// Per-run tallies. CardsEarnedAmount and CardsLostAmount are counted from the two lists, and
/// AverageDiceRoll is derived rather than stored.
/// </summary>
[System.Serializable]
public class GameOverData
{
    private int _roomsCompleted;
    private int _cardsEarnedAmount;
    private int _cardsLostAmount;
    private int _crystalSpent;
    private int _crystalEarned;
    private int _expEarned;
    private Sprite _killedBy;
    public Monster killedByMonster;
    private int _totalDiceRolls;
    private int _diceValueSum;

    public List<PlayerCard> LostCards { get; set; } = new List<PlayerCard>();
    public List<PlayerCard> ObtainedCards { get; set; }  = new List<PlayerCard>();

    public int RoomsCompleted
    {
        get
        {
            return _roomsCompleted;
        }
        set
        {
            _roomsCompleted = value;
        }
    }

    public int CardsEarnedAmount
    {
        get
        {
            return ObtainedCards.Count;
        }
    }

    public int CardsLostAmount
    {
        get
        {
            // A null LostCards list reads as 0 lost cards.
            if (LostCards == null)
                return 0;
            return LostCards.Count;
        }
    }

    public int CrystalSpent
    {
        get
        {
            return _crystalSpent;
        }
        set
        {
            _crystalSpent = value;
        }
    }

    public int CrystalEarned
    {
        get
        {
            return _crystalEarned;
        }
        set
        {
            _crystalEarned = value;
        }
    }

    public int ExpEarned
    {
        get
        {
            return _expEarned;
        }
        set
        {
            _expEarned = value;
        }
    }

    /// <summary>
    /// Integer division truncates: a sum of 17 over 5 rolls gives 3. With no rolls it returns
    /// DiceValueSum, which is 0 unless set directly.
    /// </summary>
    public int AverageDiceRoll
    {
        get
        {
            if (TotalDiceRolls == 0)
                return DiceValueSum;
            return DiceValueSum / TotalDiceRolls;
        }
    }

    public Sprite KilledBy
    {
        get
        {
            return _killedBy;
        }
        set
        {
            _killedBy = value;
        }
    }

    public int TotalDiceRolls
    {
        get
        {
            return _totalDiceRolls;
        }
        set
        {
            _totalDiceRolls = value;
        }
    }

    public int DiceValueSum
    {
        get
        {
            return _diceValueSum;
        }
        set
        {
            _diceValueSum = value;
        }
    }
}

[System.Serializable]
public class MonsterIconMap
{
    /// <summary>
    /// Key matched exactly, case included, against Monster.name when the icon map is read.
    /// </summary>
    public string name;
    public Sprite icon;
}

/// <summary>
/// addCharacter fills only characterName and characterSprite; the counters keep their default of 0.
/// </summary>
[System.Serializable]
public class CharacterData
{
    public string category;

    public string characterName;
    public Sprite characterSprite;
    public Sprite killedBySprite;

    public int gamesCompleted;
    public int roomsCompleted;
    public int gamesWon;
    public int gamesLost;
    public int cardsCollected;
    public int cardsLost;
    public int relicsFound;
    public int cosmeticFound;
    public int worldsUnlocked;
    public int characterLevel;


}
