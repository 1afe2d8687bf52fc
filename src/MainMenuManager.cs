/*
 * Runs the game flow from the login panel through each room of a dungeon or quest run. It loads
 * the run's data from a web API and hands each loaded room to the gameplay panels. A start method
 * resets the shared GameData state and loading status, sends the first requests and starts
 * waitToCompleteLoading, which polls the loading status until it reports everything loaded and
 * then shows the room or retries. Most loaders record complete and success flags on
 * GameData.instance.loadingStatus and skip their request when both already hold, so a retry
 * reloads only what failed. Loads chain: a decision point yields a room, the room yields its
 * background, and completeInitialization then loads the hand, character and room-type cards.
 */
using DG.Tweening;
using Newtonsoft.Json.Linq;
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuManager : MonoBehaviour {
    /// <summary>
    /// Set in Awake to the instance that last awoke. fetchPlayerById reaches createPlayer through
    /// it.
    /// </summary>
    public static MainMenuManager _instance;
    /// <summary>
    /// One args object is kept and reused for every card PlayMonsterCards announces. Its card field
    /// is overwritten before each invoke, so a handler should read it during the call.
    /// </summary>
    private OnMonsterCardPlayedEventArgs onMonsterCardPlayedEventArgs = new OnMonsterCardPlayedEventArgs();
    /// <summary>
    /// Reused for every completion event; it carries no data.
    /// </summary>
    private OnMonsterCardsPlayCompletedEventArgs onMonsterCardsPlayCompletedEventArgs = new OnMonsterCardsPlayCompletedEventArgs();

    /// <summary>
    /// Raised once for each monster card, after that card's UI is spawned and its value is added to
    /// the monster room panel. Calls come about one second apart.
    /// </summary>
    public static event EventHandler<OnMonsterCardPlayedEventArgs> OnMonsterCardPlayed;
    public class OnMonsterCardPlayedEventArgs : EventArgs {
        public Card card;
    }

    /// <summary>
    /// Shows the room background. fetchRoomImage sets its sprite, position and scale for each room.
    /// </summary>
    public SpriteRenderer bgSR;
    /// <summary>
    /// Holds the player character's equipment manager and AxieController as children. StartDungeon
    /// and StartQuest clear the equipment slots through it.
    /// </summary>
    public SpriteRenderer characterPlayerSR;
    /// <summary>
    /// Enemy display. waitToCompleteLoading activates it only for monster rooms, and SpawnMonster
    /// rebuilds the skeleton animation under it.
    /// </summary>
    public SpriteRenderer characterEnemySR;
    /// <summary>
    /// Activated when a quest room is shown.
    /// </summary>
    [SerializeField] private GameObject questRoomMonster;
    /// <summary>
    /// Recomputed for each background image: x becomes the reference width divided by the texture
    /// width, and y copies x.
    /// </summary>
    [SerializeField] private Vector2 scaleForSession = Vector2.one;

    public CanvasScaler scaler;
    [SerializeField] private bool generateRandomRooms;
    /// <summary>
    /// Filled by fetchAllDecisionPoints with the non-quest decision points. Each load appends to
    /// it, and nothing here clears it. getRandomRoom draws from it.
    /// </summary>
    public List<DecisionPoint> decisionPoints;
    /// <summary>
    /// Non-exclusive loots appended by fetchAllLootIds. GetRandomLoot draws from this list.
    /// </summary>
    public List<Loot> loots;
    /// <summary>
    /// Picks the prefab instantiated for a monster card by the card's rarity.
    /// </summary>
    [SerializeField] private InterTheDungeon.CardRarityMap cardRarityMap;
    /// <summary>
    /// Replaced by a new matrix on each successful loot load. setupTreasureRoom passes it to
    /// LootSelection.
    /// </summary>
    public LootMatrix lootMatrix;
    /// <summary>
    /// Rebuilt from the loaded decision points. RoomSelection uses it together with a level of
    /// roomTable to choose a room.
    /// </summary>
    public RoomMatrix roomMatrix;
    /// <summary>
    /// Last pick of getRandomRoom. An empty list leaves it unchanged, so that call returns the
    /// previous pick or null.
    /// </summary>
    private DecisionPoint decisionPointToLoad;

    [Header("Testing Purpose")]
    [SerializeField] private string roomIdToStart = "2";
    /// <summary>
    /// Quest id that StartQuest loads. It is public, so the Inspector or other code can set it
    /// before the call.
    /// </summary>
    public string questIdToStart = "12";
    /// <summary>
    /// Set by StartQuestWithQuestRoom so the first room loaded is shown as a quest room. It is
    /// cleared once that room is shown.
    /// </summary>
    private bool isTestingQuestRoom = false;

    /// <summary>
    /// One field per kind of request. Before a new request of that kind is made, the one still held
    /// is stopped.
    /// </summary>
    private WebRequest playerCardsRequest;
    private WebRequest fetchDecksRequest;
    private WebRequest saveDeckRequest;
    private WebRequest deleteDeckRequest;
    private WebRequest fetchUserProfileBySubjectRequest;
    private WebRequest saveUserProfileRequest;
    private WebRequest savePlayerRequest;
    private WebRequest roomRequest;
    private WebRequest questRequest;
    private WebRequest dpRequest;
    private WebRequest fetchQuestsRequest;
    private WebRequest allDPsRequest;
    private WebRequest allLootIdsRequest;
    private WebRequest roomImageRequest;
    private WebRequest playerRequest;
    private WebRequest initialHandRequest;
    private WebRequest characterImageRequest;
    private WebRequest monsterImageRequest;
    /// <summary>
    /// Per-card requests for the current room's hand. All of them are stopped and the list is
    /// cleared before a new hand is fetched.
    /// </summary>
    private List<WebRequest> monsterHandRequests;
    private List<WebRequest> trapHandRequests;
    private List<WebRequest> treasureHandRequests;

    /// <summary>
    /// Uniform pick. Random.Range with int arguments excludes the maximum, so four loots give
    /// indices 0 to 3. With no loots, Range(0, 0) returns 0 and the index is out of range.
    /// </summary>
    public Loot GetRandomLoot() {
        Loot loot = loots[UnityEngine.Random.Range(0, loots.Count)];
        Debug.Log("Random loot is " + loot.id);
        return loot;
    }

    /// <summary>
    /// Records which menu entry started the session. The two properties below read it.
    /// </summary>
    public enum StartingFlowType {
        EnterDungeon, GoQuesting
    }

    public StartingFlowType StartingFlow { get; set; }

    public bool StartedFromGoQuesting => StartingFlow == StartingFlowType.GoQuesting;
    public bool StartedFromEnterDungeon => StartingFlow == StartingFlowType.EnterDungeon;

    /// <summary>
    /// Registers the singleton in Awake, before any Start runs, so other components can use
    /// _instance from their own Start.
    /// </summary>
    private void Awake() {
        print("roomIdToStart right at the beginning" + roomIdToStart);
        _instance = this;
    }

    /// <summary>
    /// Paired with OnDisable, so a disabled manager stops reacting to dice rolls.
    /// </summary>
    private void OnEnable() {
        DiceSpawner.OnDiceAnimationCompleted += DiceSpawner_OnDiceAnimationCompleted;
    }

    /// <summary>
    /// Each finished dice animation starts playing the monster hand unless a play is already
    /// running. The flag prevents a second roll from spawning the hand twice while the first play
    /// is still going.
    /// </summary>
    private void DiceSpawner_OnDiceAnimationCompleted(object sender, DiceSpawner.OnDiceAnimationCompletedEventArgs e) {
        if (isPlayingMonsterCards)
            return;

        // currentRoom is the room set by waitToCompleteLoading when it finished loading.
        StartCoroutine(PlayMonsterCards(currentRoom));
    }

    private void OnDisable() {
        DiceSpawner.OnDiceAnimationCompleted -= DiceSpawner_OnDiceAnimationCompleted;
    }

    /// <summary>
    /// The session opens at the login panel. Runs begin later through StartDungeon, StartQuest or
    /// StartQuestWithQuestRoom.
    /// </summary>
    private void Start() {
        MS.LoginPanel.Show();
    }

    /// <summary>
    /// The killed-by image for CurrentMonster is requested first. The game-over data and the leave
    /// routine run only inside the callback passed to fetchKilledByImage, so the leave waits for
    /// that image. selfLeft true marks a voluntary leave, which ends at the win panel instead of
    /// the game over panel.
    /// </summary>
    public void LeaveDungeon(bool selfLeft = false) {
        PlayerStats.Instance.fetchKilledByImage(CurrentMonster, sprite => {
            PlayerStats.Instance.GameOver.KilledBy = sprite;
            PlayerStats.Instance.GameOver.killedByMonster = CurrentMonster;
            // Stored on the current dungeon before the routine starts, so the flag is already set
            // when stats are updated.
            GameData.instance.getCurrentDungeon().leftDungeon = selfLeft;
            StartCoroutine(waitToLeaveDungeon(selfLeft));
        });
    }

    /// <summary>
    /// The loss sound, menu music and stats update happen at once. The game over panel appears
    /// after delay seconds, 3 by default.
    /// </summary>
    public void GameOver(float delay = 3) {
        SFXManager.Singleton.LoseSFX();
        SFXManager.Singleton.PlayMenuBGMusic();
        PlayerStats.Instance.updatePlayerStats();
        StartCoroutine(GameOverRoutine(delay));
    }

    public void ShowLeaderboard() {
        MainMenuPanel.Hide();
        LeaderboardPanel.Show();
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so a time scale of 0 holds the panel back.
    /// </summary>
    IEnumerator GameOverRoutine(float delay) {
        yield return new WaitForSeconds(delay);
        GameOverPanel.Show();
    }

    /// <summary>
    /// Stats are updated and the leave message shown before the 3 second pause. A voluntary leave
    /// then sends the current dungeon's id through LeftDungeonMessageSend and shows the win panel
    /// and sound. Any other leave shows the game over panel and the loss sound. Both paths switch
    /// to the menu music.
    /// </summary>
    IEnumerator waitToLeaveDungeon(bool selfLeft = false) {
        PlayerStats.Instance.updatePlayerStats();
        if (selfLeft) {
            MessagePanel.Show().ShowMessage("You have left dungeon");
        }
        yield return new WaitForSeconds(3f);
        MessagePanel.Hide();
        LoadingPanel.Show();

        LoadingPanel.Hide();
        MonsterRoomPanel.Hide();

        if (selfLeft) {
            LeftDungeonMessageSend.sendMessage(GameData.instance.getCurrentDungeon().id);
            WinPanel.Show();
            SFXManager.Singleton.WinSFX();
            SFXManager.Singleton.PlayMenuBGMusic();
        } else {
            GameOverPanel.Show();
            SFXManager.Singleton.LoseSFX();
            SFXManager.Singleton.PlayMenuBGMusic();
        }
    }

    /// <summary>
    /// Starts a random dungeon run. The GameData flags and loading status are reset before any
    /// request goes out. fetchAllDecisionPoints then picks the first room and chains the room
    /// loads, while waitToCompleteLoading waits for the result.
    /// </summary>
    public void StartDungeon() {
        GameData.instance.playingDungeon = true;
        GameData.instance.playingQuest = false;
        print("in StartDungeon roomIdToStart " + roomIdToStart);
        GameData.instance.resetDungeon(true);
        // Each run starts with a knockout limit of 3. It is set after resetDungeon, on the dungeon
        // that call leaves current.
        GameData.instance.getCurrentDungeon().knockoutLimit = 3;
        GameData.instance.loadingStatus.resetStatus();
        // Loot and decision points are requested in parallel. The loot matrix must be loaded
        // before a treasure room is set up, and the loading wait covers both.
        fetchAllLootIds();
        fetchAllDecisionPoints();
        MessagePanel.Hide();
        GameplayPanel.Hide();
        GameOverPanel.Hide();
        LoadingPanel.Show().ShowLoading();
        // Equipment from an earlier run is cleared from the player character before the new run's
        // hand is built.
        characterPlayerSR.GetComponentInChildren<AxieEquipmentManager>().ClearAllSlots();
        GameData.instance.ResetPlayerHand();
        // Cleared so preparePlayerHandCards copies this run's hand into playerHandCards again,
        // instead of only reporting it loaded.
        isPlayerHandPrepared = false;
        StartCoroutine(waitToCompleteLoading());
    }

    /// <summary>
    /// Uses the same reset as StartDungeon, but the first room comes from quest questIdToStart
    /// instead of the decision point pool. playingDungeon is left as it was.
    /// </summary>
    public void StartQuest() {
        GameData.instance.playingQuest = true;
        print("in StartQuest ");
        GameData.instance.resetDungeon(true);
        GameData.instance.getCurrentDungeon().knockoutLimit = 3;
        GameData.instance.loadingStatus.resetStatus();
        fetchAllLootIds();
        // fetchQuest makes the quest's start point current and chains fetchRoom, so no decision
        // point pool is loaded for a quest.
        fetchQuest(questIdToStart);

        MessagePanel.Hide();
        GameplayPanel.Hide();
        GoQuestingPanel.Hide();
        LoadingPanel.Show().ShowLoading();

        characterPlayerSR.GetComponentInChildren<AxieEquipmentManager>().ClearAllSlots();
        GameData.instance.ResetPlayerHand();
        isPlayerHandPrepared = false;
        StartCoroutine(waitToCompleteLoading());
    }

    /// <summary>
    /// Loads like StartDungeon but marks the first room to be shown as a quest room. Unlike
    /// StartDungeon, it keeps the equipment slots, the player hand and the hand-prepared flag.
    /// </summary>
    public void StartQuestWithQuestRoom() {
        GameData.instance.playingDungeon = true;
        GameData.instance.playingQuest = false;
        print("in StartDungeon roomIdToStart " + roomIdToStart);
        GameData.instance.resetDungeon(true);
        GameData.instance.getCurrentDungeon().knockoutLimit = 3;
        GameData.instance.loadingStatus.resetStatus();
        fetchAllLootIds();
        fetchAllDecisionPoints();

        MessagePanel.Hide();
        GameplayPanel.Hide();
        GameOverPanel.Hide();
        LoadingPanel.Show().ShowLoading();
        // Set before the wait starts. waitToCompleteLoading reads it once all loads report
        // complete.
        isTestingQuestRoom = true;
        StartCoroutine(waitToCompleteLoading());
    }


    /// <summary>
    /// Switches from the main menu to character selection and hides any open message.
    /// </summary>
    public void EnterCharacterSeletion() {
        CharacterSelectionPanel.Show();
        MessagePanel.Hide();
        MainMenuPanel.Hide();
    }

    /// <summary>
    /// Picks a uniform random point: with 3 points, Random.Range(0, 3) gives 0, 1 or 2. The pick is
    /// kept in decisionPointToLoad.
    /// </summary>
    public DecisionPoint getRandomRoom() {
        if (decisionPoints.Count > 0) {
            decisionPointToLoad = decisionPoints[UnityEngine.Random.Range(0, decisionPoints.Count)];
        }
        return decisionPointToLoad;
    }

    /// <summary>
    /// OnPlayerWon and OnPlayerLost are raised by waitToSubmit, and only after a monster room.
    /// </summary>
    public static event EventHandler OnPlayerWon;
    public static event EventHandler OnPlayerLost;
    /// <summary>
    /// Raised once a room has loaded successfully, before the hand is trimmed and the room panel is
    /// set up.
    /// </summary>
    public static event EventHandler OnLevelLoad;

    /// <summary>
    /// Resolves the room just played, then loads the next one. Only a monster room is scored: the
    /// player wins only with a strictly greater sum of dice and card values. Player dice 4 plus
    /// cards 3 against monster dice 5 plus cards 2 gives 7 to 7, which raises OnPlayerLost. The
    /// timeToWait pause also happens only in monster rooms, after the event.
    /// </summary>
    IEnumerator waitToSubmit(float timeToWait = 0f) {
        GameplayPanel.Hide();
        if (GameData.instance.loadingStatus.roomType == RoomType.Monster) {
            if (GameData.instance.playerDiceNumber + GameData.instance.PlayerCardValueTotal >
                GameData.instance.monsterDiceNumber + GameData.instance.monsterCardValueTotal) {
                OnPlayerWon?.Invoke(this, EventArgs.Empty);
            } else {
                OnPlayerLost?.Invoke(this, EventArgs.Empty);
            }
            yield return new WaitForSeconds(timeToWait);
        }
        // Called before any request for the next room is made, so the loaders below see the status
        // this call leaves.
        GameData.instance.loadingStatus.resetForNextRoom();
        string direction = GameData.instance.direction;
        // In a quest, the next decision point comes from the current point's adjacent list. "left"
        // takes index 1 when there is one, and anything else, including null, takes index 0.
        if (GameData.instance.playingQuest) {
            fetchDecisionPoint(direction != null && direction.Equals("left") && GameData.instance.currentDecisionPoint.adjacentDecisions.Count > 1 ? GameData.instance.currentDecisionPoint.adjacentDecisions[1] : GameData.instance.currentDecisionPoint.adjacentDecisions[0]);
        } else {
            // The level is raised before indexing. The first room used roomTable.levels[0], so the
            // second room uses levels[1]. levels must hold an entry for every level a run reaches.
            GameData.instance.currentLevel = GameData.instance.currentLevel + 1;
            // A new RoomSelection is built from the new level's table and the roomMatrix that
            // fetchAllDecisionPoints filled.
            RoomSelection roomSelection = new RoomSelection(roomTable.levels[GameData.instance.currentLevel], roomMatrix);
            DecisionPoint decisionPoint = roomSelection.selectRoom();
            fetchDecisionPoint(decisionPoint);
        }
        // Two waits run side by side. One fetches the room once the decision point arrives. The
        // other shows the room once everything reports loaded.
        StartCoroutine(waitToCompleteDecisionPointLoading());
        MessagePanel.Hide();
        LoadingPanel.Show().ShowLoading();
        StartCoroutine(waitToCompleteLoading());
    }
    /// <summary>
    /// Entry point for the deck builder. Loading and the UI refresh run in the coroutine below.
    /// </summary>
    public void populateDeckBuilderCards() {
        StartCoroutine(waitToCompleteDeckBuilderPlayerCardLoading());
    }

    /// <summary>
    /// Starts the card fetch, polls each frame until the deck builder cards report loaded, then
    /// refreshes PlayerStats and the deck manager's card UI.
    /// </summary>
    IEnumerator waitToCompleteDeckBuilderPlayerCardLoading() {
        fetchPlayerCards();
        yield return new WaitUntil(() => GameData.instance.loadingStatus.isDeckBuilderPlayerCardsLoaded());
        PlayerStats.Instance.UpdateData();
        DeckManagerPanel.Instance.UpdateCardsUi();
    }

    /// <summary>
    /// Skips the request when the player's cards already loaded successfully. Otherwise it stops
    /// any held request and issues one GET, filtered by the current player's id, with the card, its
    /// images and the player populated.
    /// </summary>
    private void fetchPlayerCards() {

        if (!GameData.instance.loadingStatus.isPlayerCardsLoadingComplete || !GameData.instance.loadingStatus.isPlayerCardsLoadingSuccessfully) {
            if (playerCardsRequest != null) {
                playerCardsRequest.Stop(this);
                playerCardsRequest = null;
            }
            playerCardsRequest = new WebRequest(this,
             "populate[0]=card&" +
             "populate[1]=card.cardImage&" +
             "populate[2]=card.equippedImage&" +
             "populate[3]=player&" +
             "filters[player][id][$eq]=" + GameData.instance.getPlayer().id,
             GameConfig.getPlayerCardsEndPoint(),
             RequestMethod.GET,
             EncodeMethod.JSON,
             response => {
                 print(response);
                 GameData.instance.loadingStatus.isPlayerCardsLoadingComplete = true;
                 SanitizeAPIResponse sanitizeAPI = new SanitizeAPIResponse();
                 GameData.instance.loadingStatus.isPlayerCardsLoadingSuccessfully = true;
                 // The same list goes to the deck builder and to PlayerStats. Both are replaced,
                 // not merged.
                 List<PlayerCard> playerCards = PlayerCard.fromJSONPlural(sanitizeAPI.sanitizePlural(response));
                 GameData.instance.deckBuilderPlayerCards = playerCards;
                 PlayerStats.Instance.PlayerCards = playerCards;
             },
             (error, result) => {
                 GameData.instance.loadingStatus.isPlayerCardsLoadingComplete = true;
                 GameData.instance.loadingStatus.isPlayerCardsLoadingSuccessfully = false;
                 print(error + ": " + result);
             });
        }
    }

    /// <summary>
    /// The raw response string goes to onSuccess unparsed, so the caller parses it. On error,
    /// onSuccess is not called and the error is only logged.
    /// </summary>
    public void fetchDecks(System.Action<string> onSuccess) {
        if (fetchDecksRequest != null) {
            fetchDecksRequest.Stop(this);
            fetchDecksRequest = null;
        }
        fetchDecksRequest = new WebRequest(this,
                "populate[0]=playerCards&" +
                "populate[1]=playerCards.card&" +
                "populate[2]=playerCards.card.cardImage&" +
                "populate[3]=player&" +
                "filters[player][id][$eq]=" +
                GameData.instance.getPlayer().id,
                GameConfig.getDeckEndpoint(),
                RequestMethod.GET,
             EncodeMethod.JSON,
             onSuccess,
             (error, result) => {
                 print(error + ": " + result);
             });
    }


    /// <summary>
    /// A deck without a player takes the current player from GameData before it is sent.
    /// </summary>
    public void saveDeck(Deck deck, RequestMethod requestMethod) {
        if (deck.player == null) {
            deck.player = GameData.instance.getPlayer();
        }

        if (saveDeckRequest != null) {
            saveDeckRequest.Stop(this);
            saveDeckRequest = null;
        }

        StrapiSingle strapiSingleDeck = new StrapiSingle();

        // A POST sends the deck's postable form. Any other method sends the deck object itself. A
        // deck with no id goes to the collection endpoint, and one with an id goes to its own
        // path. The saved deck's id is written back, so a posted deck is not posted again.
        if (requestMethod == RequestMethod.POST) {
            strapiSingleDeck.data = deck.toPostable(true);
        } else {
            strapiSingleDeck.data = deck;
        }

        // Example: a deck with id "7" is sent to the deck endpoint followed by "/7". A deck with a
        // null or empty id is sent to the endpoint itself.
        saveDeckRequest = new WebRequest(this,
            strapiSingleDeck,
            string.IsNullOrEmpty(deck.id) ?
                GameConfig.getDeckEndpoint() :
                GameConfig.getDeckEndpoint() + "/" + deck.id,
            requestMethod,
             EncodeMethod.JSON,
             response => {
                 print(response);
                 SanitizeAPIResponse sanitizeAPI = new SanitizeAPIResponse();
                 Deck savedDeck = Deck.fromJSON(sanitizeAPI.sanitizeSingle(response));
                 // A response that does not parse to a deck leaves the local deck's id and
                 // GameData.decks unchanged.
                 if (savedDeck != null) {
                     deck.id = savedDeck.id;
                     replaceDeck(savedDeck);
                 }
             },
             (error, result) => {
                 print(error + ": " + result);
             });
    }

    /// <summary>
    /// Matches by name, not by id. Every deck in GameData.decks with the same name is replaced by
    /// this object. A deck whose name matches none is not added.
    /// </summary>
    public void replaceDeck(Deck deck) {
        for (int d = 0; d < GameData.instance.decks.Count; d++) {
            if (deck.name.Equals(GameData.instance.decks[d].name)) {
                GameData.instance.decks[d] = deck;
            }
        }
    }

    /// <summary>
    /// Sends DELETE to the deck's own path, or to the collection path when the deck has no id. The
    /// response is only logged, and GameData.decks is not changed here.
    /// </summary>
    public void deleteDeck(Deck deck) {
        if (deleteDeckRequest != null) {
            deleteDeckRequest.Stop(this);
            deleteDeckRequest = null;
        }

        StrapiSingle strapiSingleDeck = new StrapiSingle();

        strapiSingleDeck.data = deck;

        deleteDeckRequest = new WebRequest(this,
            strapiSingleDeck,
            string.IsNullOrEmpty(deck.id) ?
                GameConfig.getDeckEndpoint() :
                GameConfig.getDeckEndpoint() + "/" + deck.id,
            RequestMethod.DELETE,
             EncodeMethod.JSON,
             response => {
                 print(response);
                 SanitizeAPIResponse sanitizeAPI = new SanitizeAPIResponse();
             },
             (error, result) => {
                 print(error + ": " + result);
             });
    }

    /// <summary>
    /// Filters by the given user's sub. With no user, it filters by the subject that
    /// saveUserProfile stored in PlayerPrefs. The first match goes to callback. With no match, a
    /// profile built by UserProfile.createInstance from the same argument is passed. On error the
    /// callback does not run.
    /// </summary>
    public void fetchUserProfileBySubject(KeycloakUser keycloakUser, Action<UserProfile> callback) {
        UserProfile userProfile = null;

        if (fetchUserProfileBySubjectRequest != null) {
            fetchUserProfileBySubjectRequest.Stop(this);
            fetchUserProfileBySubjectRequest = null;
        }

        fetchUserProfileBySubjectRequest = new WebRequest(this,
                "filters[keycloaksubject][$eq]=" + (keycloakUser!=null? keycloakUser.sub: PlayerPrefs.GetString("subject")),
                GameConfig.getUserProfileEndpoint(),
                RequestMethod.GET,
                EncodeMethod.JSON,
                response => {
                    print(response);
                    SanitizeAPIResponse sanitizeAPI = new SanitizeAPIResponse();
                    List<UserProfile> userProfiles = UserProfile.fromJSONPlural(sanitizeAPI.sanitizePlural(response));
                    if (userProfiles != null && userProfiles.Count > 0) {
                        callback.Invoke(userProfiles[0]);
                    } else {
                        userProfile = UserProfile.createInstance(keycloakUser);
                        callback.Invoke(userProfile);
                    }
                },
                (error, result) => {
                    print(error + ": " + result);
                });
    }

    /// <summary>
    /// Always POSTs the profile's postable form to the profile endpoint. The profile parsed from
    /// the response replaces the one given, in PlayerStats and in the callback.
    /// </summary>
    public void saveUserProfile(UserProfile userProfile, Action<UserProfile> callback) {

        if (saveUserProfileRequest != null) {
            saveUserProfileRequest.Stop(this);
            saveUserProfileRequest = null;
        }

        StrapiSingle strapiSingleUserProfile = new StrapiSingle();

        strapiSingleUserProfile.data = userProfile.toPostable();

        saveUserProfileRequest = new WebRequest(this,
            strapiSingleUserProfile,
            GameConfig.getUserProfileEndpoint(),
            RequestMethod.POST,
                EncodeMethod.JSON,
            response => {
                print(response);
                SanitizeAPIResponse sanitizeAPI = new SanitizeAPIResponse();
                userProfile = UserProfile.fromJSON(sanitizeAPI.sanitizeSingle(response));
                PlayerStats.Instance.setUserProfile(userProfile);
                // Stores the subject, so a later fetchUserProfileBySubject called without a user
                // still finds this profile.
                PlayerPrefs.SetString("subject", userProfile.keycloaksubject);
                callback.Invoke(userProfile);
            },
            (error, result) => {
                print(error + ": " + result);
            });
    }

    /// <summary>
    /// The new player takes its subject from GameData.instance.userProfile, and every other
    /// constructor argument is null. On success the response player becomes current, the starting
    /// hand is built, and only then are the player loading flags set.
    /// </summary>
    public void createPlayer(UserProfile userProfile) {

        if (savePlayerRequest != null) {
            savePlayerRequest.Stop(this);
            savePlayerRequest = null;
        }

        StrapiSingle strapiSinglePlayer = new StrapiSingle();

        Player newPlayer = new Player(null, GameData.instance.userProfile.keycloaksubject, null, null, null, null, null, null, null, null, null, null);
        strapiSinglePlayer.data = newPlayer.toPostable();

        savePlayerRequest = new WebRequest(this,
            strapiSinglePlayer,
            GameConfig.getPlayerEndpoint(),
            RequestMethod.POST,
                EncodeMethod.JSON,
            response => {
                print(response);
                SanitizeAPIResponse sanitizeAPI = new SanitizeAPIResponse();
                Player player = Player.fromJSON(sanitizeAPI.sanitizeSingle(response));
                // The player is stored before createInitialHand, which reads getPlayer for every
                // card it builds and for the deck.
                PlayerStats.Instance.setPlayer(player);
                GameData.instance.setPlayer(player);

                GameData.instance.initialDeck = createInitialHand();

                // These flags are set only after the initial hand is built. A wait on the player
                // load therefore also covers the hand flags that createInitialHand sets.
                GameData.instance.loadingStatus.isPlayerLoadingComplete = true;
                GameData.instance.loadingStatus.isPlayerLoadedSuccessfully = true;

            },
            (error, result) => {
                print(error + ": " + result);
            });
    }

    /// <summary>
    /// Runs after createInitialHand. Once isInitialPlayerCardsCreated reports true, it posts the
    /// initial deck only if the deck still has no id. saveDeck writes the id back, so a deck
    /// already saved is not posted twice.
    /// </summary>
    IEnumerator waitToSaveDeck() {
        yield return new WaitUntil(() => GameData.instance.loadingStatus.isInitialPlayerCardsCreated());
        if (GameData.instance.initialDeck != null && GameData.instance.initialDeck.id == null) {
            saveDeck(GameData.instance.initialDeck, RequestMethod.POST);
        }
    }

    /// <summary>
    /// Entry point after a room is resolved. timeToWait is applied only when the room was a monster
    /// room.
    /// </summary>
    public void LoadNextRoom(float timeToWait = 0f) {
        StartCoroutine(waitToSubmit(timeToWait));
    }

    /// <summary>
    /// The room id comes from the decision point's event, so the room fetch must wait until the
    /// decision point has loaded.
    /// </summary>
    IEnumerator waitToCompleteDecisionPointLoading() {
        yield return new WaitUntil(() => GameData.instance.loadingStatus.isDecisionPointLoaded());
        fetchRoom(GameData.instance.currentDecisionPoint.@event.id);
    }

    /// <summary>
    /// Waits for every load, hides the loader, then either shows the room or retries. On success
    /// the current room is stored for PlayMonsterCards, OnLevelLoad is raised, and the panel for
    /// the room type is set up.
    /// </summary>
    IEnumerator waitToCompleteLoading() {
        yield return new WaitUntil(() => GameData.instance.loadingStatus.IsAllLoaded());
        LoadingPanel.Hide();
        if (GameData.instance.loadingStatus.IsAllLoadedSuccessfully()) {
            currentRoom = GameData.instance.getCurrentRoom();
            OnLevelLoad?.Invoke(this, EventArgs.Empty);

            // Hand cards whose non-equippable modifier has 0 or fewer battle uses left are
            // dropped. The loop walks backwards so RemoveAt never shifts a card that has not been
            // checked yet: removing index 2 of 4 leaves 0 and 1 still to visit.
            for (int d = GameData.instance.playerHandCards.Count - 1; d >= 0; d--) {
                if (GameData.instance.playerHandCards[d].card.nonEquippableModifier != null && GameData.instance.playerHandCards[d].card.nonEquippableModifier.battleUses <= 0) {
                    Debug.Log("Player card " + GameData.instance.playerHandCards[d].card.id + " removed because battle uses is 0");
                    GameData.instance.playerHandCards.RemoveAt(d);
                }
            }

            // In quest-room test mode the room type of the first room is overridden after loading,
            // whatever type completeInitialization set.
            if (isTestingQuestRoom) {
                GameData.instance.loadingStatus.roomType = RoomType.Quest;
                isTestingQuestRoom = false;
            }

            // The enemy display is active only in monster rooms. In every other room type it is
            // hidden.
            characterEnemySR.gameObject.SetActive(GameData.instance.loadingStatus.roomType == RoomType.Monster);
            if (GameData.instance.loadingStatus.roomType == RoomType.Monster) {
                GameplayPanel.Show().SetupRoom(currentRoom.monsterRoom);
                GameplayPanel.Instance.SetupPlayerCards(GameData.instance.playerHandCards);
                Debug.Log("Waiting for gameplay panel to be ready...");
                yield return new WaitUntil(() => GameplayPanel.Instance.IsPanelReady);
                Debug.Log("Gameplay panel is ready!");
                // One extra second passes for each equipped slot whose card has an equippable
                // modifier. With both the left hand and the head equipped that way, 2 seconds pass
                // before the message panel hides.
                if (GameData.instance.leftHandCardEquipped != null && GameData.instance.leftHandCardEquipped.card.equippableModifier != null) {
                    yield return new WaitForSeconds(1f);
                }
                if (GameData.instance.headCardEquipped != null && GameData.instance.headCardEquipped.card.equippableModifier != null) {
                    yield return new WaitForSeconds(1f);
                }
                if (GameData.instance.rightHandEquipped != null && GameData.instance.rightHandEquipped.card.equippableModifier != null) {
                    yield return new WaitForSeconds(1f);
                }
                MessagePanel.Hide();
            } else if (GameData.instance.loadingStatus.roomType == RoomType.Trap) {
                GameplayPanel.Show().SetupRoom(currentRoom.trapRoom);
                // Trap and treasure rooms have no monster cards to draw, so this flag is set
                // before waiting for the panel to be ready.
                GameplayPanel.Instance.IsMonsterCardsDrawCompleted = true;
                GameplayPanel.Instance.SetupPlayerCards(GameData.instance.playerHandCards);
                yield return new WaitUntil(() => GameplayPanel.Instance.IsPanelReady);
                MessagePanel.Hide();
            } else if (GameData.instance.loadingStatus.roomType == RoomType.Treasure) {
                GameplayPanel.Show().SetupRoom(currentRoom.treasureRoom);
                GameplayPanel.Instance.IsMonsterCardsDrawCompleted = true;
                MessagePanel.Show().ShowMessage("Setting up Loots");
                GameplayPanel.Instance.SetupPlayerCards(GameData.instance.playerHandCards);
                yield return new WaitUntil(() => GameplayPanel.Instance.IsPanelReady);
                MessagePanel.Hide();
            } else if (GameData.instance.loadingStatus.roomType == RoomType.Quest) {
                PlayerStats.Instance.UpdateData();
                questRoomMonster.SetActive(true);
                // A quest room is set up from PlayerStats.QuestRoom, which UpdateData is called on
                // first, not from the loaded room.
                GameplayPanel.Show().SetupRoom(PlayerStats.Instance.QuestRoom);
                MessagePanel.Show().ShowMessage("Setting up Quest room");
                yield return new WaitUntil(() => GameplayPanel.Instance.IsPanelReady);
                // The quest room's decision point becomes current, so the flavor popup below shows
                // that point.
                GameData.instance.currentDecisionPoint = PlayerStats.Instance.QuestRoom.decisionPoint;
                MessagePanel.Hide();
            }
            // One frame passes before the current decision point is read.
            yield return null;
            DecisionPoint decisionPoint = GameData.instance.currentDecisionPoint;
            // A popup is shown only when the decision point has flavor text. With no flavor media,
            // the popup's url is string.Empty.
            if (decisionPoint.flavorText != null) {
                string url = decisionPoint.flavorTextMedia != null ? decisionPoint.flavorTextMedia.url : string.Empty;
                var messagePopupContents = new List<MessagePopup.PopupContent> {
                    new MessagePopup.PopupContent {
                        title = decisionPoint.name,
                        message = decisionPoint.flavorText,
                        url = url
                    }
                };
                // Both the submit and leave callbacks clear the test flag and hide the popup.
                StartCoroutine(MessagePopup.Instance.Show(messagePopupContents.ToArray(), submitCallback: () => { isTestingQuestRoom = false; MessagePopup.Instance.Hide(); }, leaveCallback: () => { isTestingQuestRoom = false; MessagePopup.Instance.Hide(); }));
            }
        } else {
            // On failure, after 2 seconds, only the room fetch is restarted, and the wait begins
            // again. fetchRoom skips its request when the room itself loaded and moves on to the
            // image and completeInitialization, whose loaders skip whatever already loaded. While
            // loads keep failing, this repeats every 2 seconds.
            MessagePanel.Show().ShowMessage("Failed to load assets.\nTrying again...");
            yield return new WaitForSeconds(2);
            fetchRoom(GameData.instance.currentDecisionPoint.@event.id);
            MessagePanel.Hide();
            LoadingPanel.Show().ShowLoading();
            StartCoroutine(waitToCompleteLoading());
        }
    }

    /// <summary>
    /// Raised once, after the last monster card has been played and its one-second pause has
    /// passed.
    /// </summary>
    public static event EventHandler<OnMonsterCardsPlayCompletedEventArgs> OnMonsterCardsPlayCompleted;
    public class OnMonsterCardsPlayCompletedEventArgs : EventArgs { }

    /// <summary>
    /// The room shown. waitToCompleteLoading sets it, and the dice handler passes it to
    /// PlayMonsterCards.
    /// </summary>
    private QuestEvent currentRoom;
    /// <summary>
    /// True while PlayMonsterCards runs. It blocks a new play started by another dice animation.
    /// </summary>
    private bool isPlayingMonsterCards;
    /// <summary>
    /// Spawns each monster card under the gameplay panel in hand order, with a one-second gap after
    /// each. A card with a non-equippable modifier adds its value and opposing value to the monster
    /// room panel, together with the monster's maximum dice value. The flag is cleared only after
    /// the completion event.
    /// </summary>
    private IEnumerator PlayMonsterCards(QuestEvent currentRoom) {
        isPlayingMonsterCards = true;
        List<Card> monsterHand = GameData.instance.monsterHandCards;
        var gameplayPanelPoint = GameplayPanel.Instance.transform;
        for (int i = 0; i < monsterHand.Count; i++) {
            Debug.Log("Spawning monster card: " + monsterHand[i].id);
            // The card's rarity selects the prefab from cardRarityMap. The card is placed at the
            // gameplay panel's position and rotation and parented to it.
            var card = Instantiate(cardRarityMap.Map[(monsterHand[i].rarity)], gameplayPanelPoint.position, gameplayPanelPoint.rotation, gameplayPanelPoint);
            card.GetComponent<CardUiBase>().UpdateUi(monsterHand[i],true);
            if (monsterHand[i].nonEquippableModifier != null) {
                MonsterRoomPanel.Instance.AddMonsterCardValue(
                    currentRoom.monsterRoom.monster.dice.maxValue,
                    monsterHand[i].nonEquippableModifier.value,
                    monsterHand[i].nonEquippableModifier.opposingValue
                );
            }
            // The shared args object is updated before each invoke.
            onMonsterCardPlayedEventArgs.card = monsterHand[i];
            OnMonsterCardPlayed?.Invoke(this, onMonsterCardPlayedEventArgs);
            yield return new WaitForSeconds(1);
        }
        Debug.Log("Monster hand playing completed");
        OnMonsterCardsPlayCompleted?.Invoke(this, onMonsterCardsPlayCompletedEventArgs);
        isPlayingMonsterCards = false;
    }

    /// <summary>
    /// Fetches rooms by id, with every room kind and its nested parts populated. Each room in the
    /// response is passed to GameData.AddRoom. The load counts as successful only when
    /// getCurrentRoom then returns a room, and that room's background is fetched next. When the
    /// room already loaded, the request is skipped and the image step runs directly.
    /// </summary>
    private void fetchRoom(string id) {
        if (!GameData.instance.loadingStatus.isRoomLoadingComplete || !GameData.instance.loadingStatus.isRoomLoadedSuccessfully) {
            if (roomRequest != null) {
                roomRequest.Stop(this);
                roomRequest = null;
            }
            print("before fetch room roomIdToStart " + roomIdToStart);
            roomRequest = new WebRequest(this,
                "populate[0]=monsterRoom&" +
                "populate[1]=monsterRoom.monsterHand&" +
                "populate[2]=monsterRoom.backgroundImage&" +
                "populate[3]=monsterRoom.loot&" +
                "populate[4]=monsterRoom.loot.cards&" +
                "populate[5]=monsterRoom.lootOverride&" +
                "populate[6]=monsterRoom.lootOverride.cards&" +
                "populate[7]=monsterRoom.monster&" +
                "populate[8]=monsterRoom.monster.image&" +
                "populate[9]=monsterRoom.monster.animation&" +
                "populate[10]=trapRoom&" +
                "populate[11]=trapRoom.traps&" +
                "populate[12]=trapRoom.backgroundImage&" +
                "populate[13]=treasureRoom&" +
                "populate[14]=treasureRoom.loot&" +
                "populate[15]=treasureRoom.loot.cards&" +
                "populate[16]=treasureRoom.backgroundImage&" +
                "filters[id][$eq]=" + id,
                GameConfig.getRoomEndPoint(),
                RequestMethod.GET,
                EncodeMethod.JSON,
                response => {
                    print("roomIdToStart " + roomIdToStart);
                    print(response);
                    GameData.instance.loadingStatus.isRoomLoadingComplete = true;
                    SanitizeAPIResponse sanitizeAPI = new SanitizeAPIResponse();
                    List<QuestEvent> questEvents = QuestEvent.fromJSONPlural(sanitizeAPI.sanitizePlural(response));
                    QuestEvent questEvent = null;
                    // Several matching rooms are all added, in response order.
                    for (int i = 0; i < questEvents.Count; i++) {
                        questEvent = questEvents[i];
                        print("quest event is: " + questEvent.toJSON());
                        GameData.instance.AddRoom(questEvent);
                    }
                    QuestEvent currentRoom = GameData.instance.getCurrentRoom();
                    // With no current room after the add, only the complete flag is set here, so
                    // no image is fetched.
                    if (currentRoom != null) {
                        GameData.instance.loadingStatus.isRoomLoadedSuccessfully = true;
                        fetchRoomImage(currentRoom);
                    }
                },
                (error, result) => {
                    GameData.instance.loadingStatus.isRoomLoadingComplete = true;
                    GameData.instance.loadingStatus.isRoomLoadedSuccessfully = false;
                    print(error + ": " + result);
                });
        } else {
            fetchRoomImage(GameData.instance.getCurrentRoom());
        }
    }

    /// <summary>
    /// The run's music follows the biome of the decision point it starts in. A biome that is not
    /// listed leaves the current music playing.
    /// </summary>
    void playStartBiomeMusic() {
        if (GameData.instance.currentDecisionPoint.biome == DecisionPoint.Biome.cave) {
            SFXManager.Singleton.PlayCaveBGMusic();
        } else if (GameData.instance.currentDecisionPoint.biome == DecisionPoint.Biome.temple) {
            SFXManager.Singleton.PlayTempleBGMusic();
        } else if (GameData.instance.currentDecisionPoint.biome == DecisionPoint.Biome.dungeon) {
            SFXManager.Singleton.PlayDungeonBGMusic();
        } else if (GameData.instance.currentDecisionPoint.biome == DecisionPoint.Biome.crypt) {
            SFXManager.Singleton.PlayCryptBGMusic();
        }
    }

    /// <summary>
    /// If several quests match, the last one wins; if none does, the load fails. Its start decision
    /// point becomes current and that point's room is fetched. A cached quest goes straight to
    /// fetching its start room.
    /// </summary>
    private void fetchQuest(string id) {
        if (!GameData.instance.loadingStatus.isQuestLoadingComplete || !GameData.instance.loadingStatus.isQuestLoadedSuccessfully) {
            if (questRequest != null) {
                questRequest.Stop(this);
                questRequest = null;
            }
            questRequest = new WebRequest(this,
                "populate[0]=loot&" +
                "populate[1]=objectives&" +
                "populate[2]=start&" +
                "populate[3]=start.event&" +
                "populate[4]=start.flavorTextMedia&" +
                "populate[5]=resolutionFlavorTextMedia&" +
                "populate[6]=start.adjacentDecisions&" +
                "filters[id][$eq]=" + id,
                GameConfig.getQuestEndPoint(),
                RequestMethod.GET,
                EncodeMethod.JSON,
                response => {
                    print(response);
                    GameData.instance.loadingStatus.isQuestLoadingComplete = true;
                    SanitizeAPIResponse sanitizeAPI = new SanitizeAPIResponse();
                    List<Quest> quests = Quest.fromJSONPlural(sanitizeAPI.sanitizePlural(response));
                    Quest quest = null;
                    for (int i = 0; i < quests.Count; i++) {
                        quest = quests[i];
                        print("quest is: " + quest.toJSON());
                        GameData.instance.quest = quest;
                    }
                    // A quest that is not found fails the load, as a request error does.
                    if (quest == null) {
                        GameData.instance.loadingStatus.isQuestLoadedSuccessfully = false;
                        print("no quest with id " + id);
                        return;
                    }
                    // The start point needs its event, which the request populates, because
                    // fetchRoom reads the event's id.
                    var dp = GameData.instance.quest.start;
                    GameData.instance.currentDecisionPoint = dp;
                    playStartBiomeMusic();
                    GameData.instance.loadingStatus.isQuestLoadedSuccessfully = true;
                    // The success flag is set before the room fetch starts, so the room load is
                    // all that remains for the wait.
                    this.fetchRoom(dp.@event.id);
                },
                (error, result) => {
                    GameData.instance.loadingStatus.isQuestLoadingComplete = true;
                    GameData.instance.loadingStatus.isQuestLoadedSuccessfully = false;
                    print(error + ": " + result);
                });
        } else {
            // A quest already loaded is not fetched again. Its start room is loaded through
            // fetchRoom's own skip check.
            this.fetchRoom(GameData.instance.quest.start.@event.id);
        }
    }

    /// <summary>
    /// Loads one decision point by id, with its event, adjacent points and flavor media. Each
    /// returned point becomes current in turn, so the last one wins. An empty response still
    /// reports success and leaves the current point unchanged. When a decision point already loaded
    /// successfully, nothing is requested.
    /// </summary>
    private void fetchDecisionPoint(DecisionPoint decisionPoint) {
        if (!GameData.instance.loadingStatus.isDecisionPointLoadingComplete || !GameData.instance.loadingStatus.isDecisionPointLoadedSuccessfully) {
            if (dpRequest != null) {
                dpRequest.Stop(this);
                dpRequest = null;
            }
            print("the decision point id is: " + decisionPoint.id);
#pragma warning disable CS0618 // Type or member is obsolete
            dpRequest = new WebRequest(this,
                 "populate[0]=event&" +
                 "populate[1]=adjacentDecisions&" +
                 "populate[2]=flavorTextMedia&" +
                 "populate[3]=hintFlavorTextMedia&" +
                 "populate[4]=resolutionFlavorTextMedia&" +
                 "filters[id][$eq]=" + decisionPoint.id,
                 GameConfig.getDecisionPointEndPoint(),
                 RequestMethod.GET,
                 EncodeMethod.JSON,
                 response => {
                     print(response);
                     GameData.instance.loadingStatus.isDecisionPointLoadingComplete = true;
                     SanitizeAPIResponse sanitizeAPI = new SanitizeAPIResponse();
                     // Only the id of the given point is used. The full point comes from the
                     // response.
                     List<DecisionPoint> decisionPoints = DecisionPoint.fromJSONPlural(sanitizeAPI.sanitizePlural(response));
                     DecisionPoint decisionPoint = null;
                     for (int i = 0; i < decisionPoints.Count; i++) {
                         decisionPoint = decisionPoints[i];
                         print("decision point is: " + decisionPoint.toJSON());
                         GameData.instance.currentDecisionPoint = decisionPoint;
                     }
                     GameData.instance.loadingStatus.isDecisionPointLoadedSuccessfully = true;
                 },
                 (error, result) => {
                     GameData.instance.loadingStatus.isDecisionPointLoadingComplete = true;
                     GameData.instance.loadingStatus.isDecisionPointLoadedSuccessfully = false;
                     print(error + ": " + result);
                 });
#pragma warning restore CS0618 // Type or member is obsolete
        }
    }

    /// <summary>
    /// Loads the active quests into GameData.quests. When they already loaded successfully, nothing
    /// is requested and neither callback runs. The callbacks are optional and receive nothing on
    /// success, or the error and result on failure.
    /// </summary>
    public void fetchQuests(Action success = null, Action<string, UnityWebRequest.Result> fail = null) {
        if (!GameData.instance.loadingStatus.isQuestsLoadingComplete || !GameData.instance.loadingStatus.isQuestsLoadedSuccessfully) {
            if (fetchQuestsRequest != null) {
                fetchQuestsRequest.Stop(this);
                fetchQuestsRequest = null;
            }
            fetchQuestsRequest = new WebRequest(this,
                "populate[0]=questImage&" +
                "populate[1]=start&" +
                "populate[2]=loot&" +
                "filters[active][$eq]=true",
                GameConfig.getQuestsEndPoint(),
                RequestMethod.GET,
                EncodeMethod.JSON,
                response => {
                    print(response);
                    GameData.instance.loadingStatus.isQuestsLoadingComplete = true;
                    SanitizeAPIResponse sanitizeAPI = new SanitizeAPIResponse();
                    List<Quest> quests = Quest.fromJSONPlural(sanitizeAPI.sanitizePlural(response));
                    GameData.instance.quests = quests;
                    GameData.instance.loadingStatus.isQuestsLoadedSuccessfully = true;
                    success?.Invoke();
                },
                (error, result) => {
                    GameData.instance.loadingStatus.isQuestsLoadingComplete = true;
                    GameData.instance.loadingStatus.isQuestsLoadedSuccessfully = false;
                    print(error + ": " + result);
                    fail?.Invoke(error, result);
                });
        }
    }

    /// <summary>
    /// Loads every non-quest decision point, rebuilds roomMatrix from them, and picks the first
    /// room of a dungeon run from roomTable level 0. The start point becomes current, its music
    /// starts, and its room is fetched in the same callback.
    /// </summary>
    private void fetchAllDecisionPoints() {
        if (!GameData.instance.loadingStatus.isAllDecisionPointsLoadingComplete || !GameData.instance.loadingStatus.isAllDecisionPointsLoadedSuccessfully) {
            if (allDPsRequest != null) {
                allDPsRequest.Stop(this);
                allDPsRequest = null;
            }
#pragma warning disable CS0618 // Type or member is obsolete
            allDPsRequest = new WebRequest(this,
                 "populate[0]=event&" +
                 "populate[1]=adjacentDecisions&" +
                 "populate[2]=flavorTextMedia&" +
                 "populate[3]=hintFlavorTextMedia&" +
                 "populate[4]=resolutionFlavorTextMedia&" +
                 "filters[questDecision][$eq]=false",
                 GameConfig.getDecisionPointEndPoint(),
                 RequestMethod.GET,
                 EncodeMethod.JSON,
                 response => {
                     print(response);
                     GameData.instance.loadingStatus.isAllDecisionPointsLoadingComplete = true;
                     SanitizeAPIResponse sanitizeAPI = new SanitizeAPIResponse();
                     List<DecisionPoint> decisionPoints = DecisionPoint.fromJSONPlural(sanitizeAPI.sanitizePlural(response));
                     DecisionPoint decisionPoint = null;
                     // The matrix holds only this load's points, while decisionPoints keeps what
                     // earlier loads added.
                     this.roomMatrix = new RoomMatrix();
                     for (int i = 0; i < decisionPoints.Count; i++) {
                         decisionPoint = decisionPoints[i];
                         print("decision point is: " + decisionPoint.toJSON());
                         this.decisionPoints.Add(decisionPoint);
                         this.roomMatrix.addRoom(decisionPoint);
                     }

                     // A new run starts at level 0. waitToSubmit raises the level before each
                     // later room.
                     GameData.instance.currentLevel = 0;

                     RoomSelection roomSelection = new RoomSelection(roomTable.levels[0], roomMatrix);
                     DecisionPoint startDp = roomSelection.selectRoom();
                     GameData.instance.currentDecisionPoint = startDp;
                     playStartBiomeMusic();
                     this.fetchRoom(startDp.@event.id);
                     // The single decision point is marked as loaded, because the start point came
                     // from this list and not from fetchDecisionPoint.
                     GameData.instance.loadingStatus.isDecisionPointLoadedSuccessfully = true;
                 },
                 (error, result) => {
                     GameData.instance.loadingStatus.isAllDecisionPointsLoadingComplete = true;
                     GameData.instance.loadingStatus.isAllDecisionPointsLoadedSuccessfully = false;
                     print(error + ": " + result);
                 });
#pragma warning restore CS0618 // Type or member is obsolete
        }
    }

    /// <summary>
    /// Exclusive loot is filtered out by the request and skipped again here on the client. The loot
    /// matrix is rebuilt on every successful load, but the loots list is only added to. The success
    /// flag, which a new run does not reset, keeps later runs from loading them again.
    /// </summary>
    private void fetchAllLootIds() {
        if (!GameData.instance.loadingStatus.isAllLootIdsLoadingComplete || !GameData.instance.loadingStatus.isAllLootIdsLoadedSuccessfully) {
            if (allLootIdsRequest != null) {
                allLootIdsRequest.Stop(this);
                allLootIdsRequest = null;
            }
#pragma warning disable CS0618 // Type or member is obsolete
            allLootIdsRequest = new WebRequest(this,
                "populate[0]=cards&filters[exclusive][$ne]=true", GameConfig.getLootEndPoint(),
                RequestMethod.GET,
                EncodeMethod.JSON,
                response => {
                    print(response);
                    GameData.instance.loadingStatus.isAllLootIdsLoadingComplete = true;
                    SanitizeAPIResponse sanitizeAPI = new SanitizeAPIResponse();
                    List<Loot> loots = Loot.fromJSONPlural(sanitizeAPI.sanitizePlural(response));
                    Loot loot = null;
                    this.lootMatrix = new LootMatrix();
                    for (int i = 0; i < loots.Count; i++) {
                        loot = loots[i];
                        if (loot.exclusive) {
                            continue;
                        }
                        print("loot is: " + loot.toJSON());
                        this.loots.Add(loot);
                        this.lootMatrix.addLoot(loot);
                    }
                    GameData.instance.loadingStatus.isAllLootIdsLoadedSuccessfully = true;
                },
                (error, result) => {
                    GameData.instance.loadingStatus.isAllLootIdsLoadingComplete = true;
                    GameData.instance.loadingStatus.isAllLootIdsLoadedSuccessfully = false;
                    print(error + ": " + result);
                });
#pragma warning restore CS0618 // Type or member is obsolete
        }
    }

    /// <summary>
    /// Loads the room's background image. It is taken from the monster room first, then the
    /// treasure room, and otherwise the trap room. completeInitialization checks trap before
    /// treasure. When the image already loaded, it moves straight on to completeInitialization.
    /// </summary>
    private void fetchRoomImage(QuestEvent currentRoom) {
        if (!GameData.instance.loadingStatus.isRoomImageLoadingComplete || !GameData.instance.loadingStatus.isRoomImageLoadedSuccessfully) {
            if (roomImageRequest != null) {
                roomImageRequest.Stop(this);
                roomImageRequest = null;
            }
            //Get backround image URL from monster room or treasure room
            string backgroundImageUrl = null;
            if (currentRoom.monsterRoom != null) {
                backgroundImageUrl = currentRoom.monsterRoom.backgroundImage.url;
            } else if (currentRoom.treasureRoom != null) {
                backgroundImageUrl = currentRoom.treasureRoom.backgroundImage.url;
            } else {
                backgroundImageUrl = currentRoom.trapRoom.backgroundImage.url;
            }

            roomImageRequest = new WebRequest(this,
             backgroundImageUrl,
             sprite => {
                 GameData.instance.loadingStatus.isRoomImageLoadingComplete = true;
                 GameData.instance.loadingStatus.isRoomImageLoadedSuccessfully = true;
                 scaleForSession = Vector2.zero;
                 // Example: a reference width of 1920 and a 3840-pixel texture give 0.5. y copies
                 // x so the image keeps its aspect ratio.
                 scaleForSession.x = scaler.referenceResolution.x / sprite.texture.width;
                 scaleForSession.y = scaleForSession.x;
                 bgSR.sprite = sprite;
                 // The background is offset by minus the reference width over 200 on both axes. A
                 // reference width of 1920 gives (-9.6, -9.6).
                 bgSR.transform.localPosition = new Vector3(-scaler.referenceResolution.x / 200, -scaler.referenceResolution.x / 200, 0);
                 bgSR.transform.localScale = new Vector3(scaleForSession.x, scaleForSession.x, 1);
                 // Only a loaded image continues the chain. On error, the rest of the room setup
                 // waits for the retry in waitToCompleteLoading.
                 completeInitialization(currentRoom);
                 print("roomImageRequest");
             },
             (error, result) => {
                 GameData.instance.loadingStatus.isRoomImageLoadingComplete = true;
                 GameData.instance.loadingStatus.isRoomImageLoadedSuccessfully = false;
                 print(error + ": " + result);
             });
        } else {
            completeInitialization(currentRoom);
        }
    }

    /// <summary>
    /// Loading of the hand and the character is started for every room. Then the room is set up by
    /// the first non-null kind: monster, then trap, then treasure. The roomType set here decides
    /// which panel waitToCompleteLoading shows and whether waitToSubmit scores the room. A room
    /// with none of the three kinds leaves roomType as it was.
    /// </summary>
    public void completeInitialization(QuestEvent currentRoom) {
        fetchInitialHand();
        print("room image already fetched");
        fetchCharacterSelected();
        if (currentRoom.monsterRoom != null) {
            GameData.instance.loadingStatus.roomType = RoomType.Monster;
            setupMonsterRoom(currentRoom.monsterRoom);
        } else if (currentRoom.trapRoom != null) {
            GameData.instance.loadingStatus.roomType = RoomType.Trap;
            setupTrapRoom(currentRoom.trapRoom);
        } else if (currentRoom.treasureRoom != null) {
            GameData.instance.loadingStatus.roomType = RoomType.Treasure;
            setupTreasureRoom(currentRoom.treasureRoom);
        }
    }

    /// <summary>
    /// Loads the player by id unless the player already loaded successfully. A found player is
    /// stored in PlayerStats and marks the user as existing. With no match, a new player is created
    /// from the stored user profile, and createPlayer sets the loading flags. With no profile, no
    /// flag is set.
    /// </summary>
    public void fetchPlayerById(string id) {
        if (!GameData.instance.loadingStatus.isPlayerLoadingComplete || !GameData.instance.loadingStatus.isPlayerLoadedSuccessfully) {
            if (playerRequest != null) {
                playerRequest.Stop(this);
                playerRequest = null;
            }
            playerRequest = new WebRequest(this,
                (string)null,
                GameConfig.getPlayerByIDEndPoint(id),
                RequestMethod.GET,
                EncodeMethod.JSON,
                response => {
                    SanitizeAPIResponse sanitizeAPI = new SanitizeAPIResponse();
                    List<Player> players = Player.fromJSONPlural(sanitizeAPI.sanitizePlural(response));
                    if (players != null && players.Count > 0) {
                        Debug.Log("player " + players[0].subject);
                        PlayerStats.Instance.setPlayer(players[0]);
                        GameData.instance.loadExistingUser = true;
                        GameData.instance.loadingStatus.isPlayerLoadingComplete = true;
                        GameData.instance.loadingStatus.isPlayerLoadedSuccessfully = true;
                    } else {
                        if (PlayerStats.Instance.getUserProfile() != null) {
                            MainMenuManager._instance.createPlayer(PlayerStats.Instance.getUserProfile());
                        }
                    }
                },
                (error, result) => {
                    print(error + ": " + result);
                    GameData.instance.loadingStatus.isPlayerLoadingComplete = true;
                    GameData.instance.loadingStatus.isPlayerLoadedSuccessfully = false;
                });
        }
    }

    /// <summary>
    /// Builds a four-card starting deck for a new player: one card each with ids "5" and "12", and
    /// two with id "2". Each PlayerCard starts with a locally created Card. fetchCard then puts the
    /// server card into it, and createPlayerCard posts it and writes back its id. Both responses
    /// report through that card's wrapper.
    /// </summary>
    public Deck createInitialHand() {
        // A new player's cards start unloaded, whatever an earlier player's cards reported.
        GameData.instance.loadingStatus.isGladiusLoadedSuccessfully = new BooleanPlayerCardLoadedWrapper();
        GameData.instance.loadingStatus.isShieldLoadedSuccessfully = new BooleanPlayerCardLoadedWrapper();
        GameData.instance.loadingStatus.isThrowingDagger1LoadedSuccessfully = new BooleanPlayerCardLoadedWrapper();
        GameData.instance.loadingStatus.isThrowingDagger2LoadedSuccessfully = new BooleanPlayerCardLoadedWrapper();
        PlayerCard gladius = new PlayerCard(null, Card.createCard("5"), GameData.instance.getPlayer(), 2, 2);
        fetchCard("5", GameData.instance.loadingStatus.isGladiusLoadedSuccessfully, gladius);

        PlayerCard shield = new PlayerCard(null, Card.createCard("12"), GameData.instance.getPlayer(), 2, 2);
        fetchCard("12", GameData.instance.loadingStatus.isShieldLoadedSuccessfully, shield);

        PlayerCard throwingDagger1 = new PlayerCard(null, Card.createCard("2"), GameData.instance.getPlayer(), 2, 2);
        fetchCard("2", GameData.instance.loadingStatus.isThrowingDagger1LoadedSuccessfully, throwingDagger1);

        PlayerCard throwingDagger2 = new PlayerCard(null, Card.createCard("2"), GameData.instance.getPlayer(), 2, 2);
        fetchCard("2", GameData.instance.loadingStatus.isThrowingDagger2LoadedSuccessfully, throwingDagger2);

        // The deck's card list is filled in the same order the cards were created.
        List<PlayerCard> cards = new List<PlayerCard>();
        cards.Add(gladius);
        cards.Add(shield);
        cards.Add(throwingDagger1);
        cards.Add(throwingDagger2);

        // Each card is posted and then added to the player's hand. Neither step waits for
        // fetchCard's response.
        createPlayerCard(gladius, GameData.instance.loadingStatus.isGladiusLoadedSuccessfully);
        GameData.instance.AddPlayerCardInHand(gladius);

        createPlayerCard(shield, GameData.instance.loadingStatus.isShieldLoadedSuccessfully);
        GameData.instance.AddPlayerCardInHand(shield);

        createPlayerCard(throwingDagger1, GameData.instance.loadingStatus.isThrowingDagger1LoadedSuccessfully);
        GameData.instance.AddPlayerCardInHand(throwingDagger1);

        createPlayerCard(throwingDagger2, GameData.instance.loadingStatus.isThrowingDagger2LoadedSuccessfully);
        GameData.instance.AddPlayerCardInHand(throwingDagger2);

        // The deck is created with no id, so waitToSaveDeck posts it once the cards report
        // created.
        var deck = new Deck(null, true, "initial hand", GameData.instance.getPlayer(), cards);

        // Saving waits in a coroutine, while the flags below are set at once. The hand load can
        // therefore finish before the cards' ids come back.
        StartCoroutine(waitToSaveDeck());
        GameData.instance.loadingStatus.isPlayerInitialHandLoadingComplete = true;
        GameData.instance.loadingStatus.isPlayerInitialHandLoadedSuccessfully = true;
        // Marking the player cards as loaded makes fetchPlayerCards skip its request while these
        // flags hold.
        GameData.instance.loadingStatus.isPlayerCardsLoadingSuccessfully = true;
        GameData.instance.loadingStatus.isPlayerCardsLoadingComplete = true;

        return deck;
    }

    /// <summary>
    /// Loads one card with its modifiers and images populated. It puts the card into playerCard
    /// when one is given, then marks the card part of the wrapper as loaded. On error, a message
    /// panel is shown and the wrapper is left unset.
    /// </summary>
    public void fetchCard(string cardId, BooleanPlayerCardLoadedWrapper loaded, PlayerCard playerCard) {
        new WebRequest(this,
              (string)null,
              GameConfig.getCardByIDEndPoint(cardId) + "?" + "populate[nonEquippableModifier][populate]=*&populate[equippableModifier][populate]=*&populate[cardImage][populate]=*&populate[equippedImage][populate]=*",
              RequestMethod.GET,
              EncodeMethod.JSON,
              response => {
                  SanitizeAPIResponse sanitizeAPI = new SanitizeAPIResponse();
                  Card card = Card.fromJSON(sanitizeAPI.sanitizeSingle(response));
                  if (playerCard != null) {
                      playerCard.card = card;
                  }
                  loaded.setPlayerCardCardLoaded(true);
              },
              (err, type) => {
                  // The failed request is not repeated here.
                  MessagePanel.Show().ShowMessage("Failed to load card.");
              });
    }

    /// <summary>
    /// Posts the player card's postable form. On success, the server id is written back onto the
    /// same PlayerCard and the wrapper's player-card part is marked. On error, the failure is only
    /// logged.
    /// </summary>
    public void createPlayerCard(PlayerCard playerCard, BooleanPlayerCardLoadedWrapper loaded) {
        StrapiSingle strapiSinglePlayerCard = new StrapiSingle();

        strapiSinglePlayerCard.data = playerCard.toPostable();

        new WebRequest(this,
            strapiSinglePlayerCard,
            GameConfig.getPlayerCardsEndPoint(),
            RequestMethod.POST,
                EncodeMethod.JSON,
            response => {
                print(response);
                SanitizeAPIResponse sanitizeAPI = new SanitizeAPIResponse();
                PlayerCard pc = PlayerCard.fromJSON(sanitizeAPI.sanitizeSingle(response));
                playerCard.id = pc.id;
                loaded.setPlayerCardLoaded(true);
            },
            (error, result) => {
                print(error + ": " + result);
            });
    }

    /// <summary>
    /// If the hand is not loaded or no deck was chosen, the player's initial-hand deck is fetched
    /// and the first deck is used; with no selected deck on the server the hand stays empty.
    /// Otherwise the deck chosen on character selection fills the hand when the hand is empty.
    /// </summary>
    private void fetchInitialHand() {
        if (!GameData.instance.loadingStatus.isPlayerInitialHandLoadingComplete || !GameData.instance.loadingStatus.isPlayerInitialHandLoadedSuccessfully || CharacterSelectionManager.Instance.selectedDeck == null) {
            if (initialHandRequest != null) {
                initialHandRequest.Stop(this);
                initialHandRequest = null;
            }
            // The hand is reset before the request, so the fetched deck's cards are added to an
            // empty hand.
            GameData.instance.ResetPlayerHand();
            initialHandRequest = new WebRequest(this,
                (string)null,
                GameConfig.getInitialHandEndPoint(GameData.instance.getPlayer().id),
                RequestMethod.GET,
                EncodeMethod.JSON,
                response => {
                    GameData.instance.loadingStatus.isPlayerInitialHandLoadingComplete = true;
                    SanitizeAPIResponse sanitizeAPI = new SanitizeAPIResponse();

                    Deck deck = null;
                    List<Deck> decks = Deck.fromJSONPlural(sanitizeAPI.sanitizePlural(response));
                    if (decks != null && decks.Count > 0) {
                        Debug.Log("deck " + decks[0]);
                        deck = decks[0];
                    }

                    print("Deck: " + deck?.toJSON());
                    // The null check inside the loop condition lets an empty response skip the
                    // loop and still report success.
                    for (int i = 0; deck != null && i < deck.playerCards.Count; i++) {
                        print("PlayerCard: " + deck.playerCards[i].toJSON());
                        GameData.instance.AddPlayerCardInHand(PlayerCard.fromJSON(deck.playerCards[i].toJSON()));
                    }
                    // Success is set before the hand is prepared. Preparing then sets the hand
                    // flags.
                    GameData.instance.loadingStatus.isPlayerInitialHandLoadedSuccessfully = true;
                    preparePlayerHandCards(GameData.instance.getPlayerHand());
                },
                (error, result) => {
                    GameData.instance.loadingStatus.isPlayerInitialHandLoadingComplete = true;
                    GameData.instance.loadingStatus.isPlayerInitialHandLoadedSuccessfully = false;
                    print(error + ": " + result);
                });
        } else {
            // The deck is used only when the hand is empty. A hand carried over from the previous
            // room keeps its cards.
            if (GameData.instance.getPlayerHand() == null || (GameData.instance.getPlayerHand().Count < 1 && CharacterSelectionManager.Instance.selectedDeck != null)) {
                for (int i = 0; i < CharacterSelectionManager.Instance.selectedDeck.playerCards.Count; i++) {
                    GameData.instance.AddPlayerCardInHand(CharacterSelectionManager.Instance.selectedDeck.playerCards[i]);
                }
            }
            preparePlayerHandCards(GameData.instance.getPlayerHand());
        }
    }

    /// <summary>
    /// Cleared by StartDungeon and StartQuest. While it is true, later rooms skip the copy and only
    /// report the hand loaded. Cards that waitToCompleteLoading dropped from playerHandCards
    /// therefore stay dropped for the rest of the run.
    /// </summary>
    private bool isPlayerHandPrepared = false;
    private void preparePlayerHandCards(List<PlayerCard> playerHand) {
        if (isPlayerHandPrepared) {
            GameData.instance.loadingStatus.isPlayerHandLoadingComplete = true;
            GameData.instance.loadingStatus.isPlayerHandLoadedSuccessfully = true;
            return;
        }
        isPlayerHandPrepared = true;
        // An empty hand comes as null from getPlayerHand.
        for (int i = 0; playerHand != null && i < playerHand.Count; i++) {
            // Cards are appended, so playerHandCards must already hold only what should remain.
            GameData.instance.playerHandCards.Add(playerHand[i]);
        }
        Debug.Log("Player hand prepared");
        GameData.instance.loadingStatus.isPlayerHandLoadingComplete = true;
        GameData.instance.loadingStatus.isPlayerHandLoadedSuccessfully = true;
    }

    /// <summary>
    /// Does nothing when all four character flags already report success. Otherwise it starts
    /// loading the genes for the selected character's name, or for a random id from axiesIds. It
    /// sets every flag at once, so the loading wait does not wait for the genes request.
    /// </summary>
    private void fetchCharacterSelected() {
        if (GameData.instance.loadingStatus.isCharacterImageLoadingComplete &&
            GameData.instance.loadingStatus.isCharacterImageLoadedSuccesfully &&
            GameData.instance.loadingStatus.isCharacterLoadingComplete &&
            GameData.instance.loadingStatus.isCharacterLoadedSuccessfully) {
            return;
        }

        if (CharacterSelectionManager.Instance.SelectedCharacter != null && CharacterSelectionManager.Instance.SelectedCharacter.characterName != null) {
            GenerateAxieFromGenes(CharacterSelectionManager.Instance.SelectedCharacter.characterName);
        } else {
            RandomizeAxie();
        }

        // Runs after RandomizeAxie, so a randomized pick's name is used here as well.
        GameData.instance.setCharacter(new Character(CharacterSelectionManager.Instance.SelectedCharacter?.characterName, null, new Taxonomy("1", "beast"), new List<Crystal> { new Crystal(6, "") }, null, null, null));
        GameData.instance.loadingStatus.isCharacterImageLoadingComplete = true;
        GameData.instance.loadingStatus.isCharacterImageLoadedSuccesfully = true;
        GameData.instance.loadingStatus.isCharacterLoadingComplete = true;
        GameData.instance.loadingStatus.isCharacterLoadedSuccessfully = true;
    }

    /// <summary>
    /// The first entry of the monster's mainAnimation is parsed as an index into enemiesData, and
    /// int.Parse throws on text that is not an integer. An index past the end is replaced by a
    /// random one: with 5 entries, index 7 becomes 0 to 4.
    /// </summary>
    private void SpawnMonster(Monster monster) {
        int enemyId = int.Parse(monster.animation.mainAnimation[0]);
        if (enemyId >= enemiesData.Length) {
            enemyId = UnityEngine.Random.Range(0, enemiesData.Length);
        }
        var enemy = enemiesData[enemyId];

        // Found even while the enemy is hidden, as it is after a room without a monster.
        SkeletonAnimation characterEnemySkeletalAnim = characterEnemySR.GetComponentInChildren<SkeletonAnimation>(true);
        // The skeleton asset is built at runtime from the enemy's JSON, atlas and texture. A new
        // material using enemyShader carries the texture.
        SkeletonDataAsset skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
        SpineAtlasAsset atlasAsset = ScriptableObject.CreateInstance<SpineAtlasAsset>();
        atlasAsset.atlasFile = enemy.atlas;
        Material enemyMaterial = new Material(enemyShader);
        enemyMaterial.mainTexture = enemy.texture;
        atlasAsset.materials = new Material[1] { enemyMaterial };

        skeletonDataAsset.atlasAssets = new AtlasAssetBase[] { atlasAsset };
        skeletonDataAsset.skeletonJSON = enemy.skletonJson;
        characterEnemySkeletalAnim.skeletonDataAsset = skeletonDataAsset;
        // A random skin from the skeleton data becomes the initial skin. Initialize with overwrite
        // true then rebuilds the animation with the new data and skin.
        var skins = skeletonDataAsset.GetSkeletonData(false).Skins.ToArray();
        var initialSkinName = skins[UnityEngine.Random.Range(0, skins.Length)].Name;
        characterEnemySkeletalAnim.initialSkinName = initialSkinName;
        characterEnemySkeletalAnim.Initialize(true, false);
    }

    /// <summary>
    /// Assets for one enemy skeleton. SpawnMonster picks one by index.
    /// </summary>
    [Serializable]
    public class EnemyData {
        public TextAsset skletonJson;
        public TextAsset atlas;
        public Texture2D texture;
    }

    public Material[] materials;
    public EnemyData[] enemiesData;
    /// <summary>
    /// Shader for the material created for each spawned enemy.
    /// </summary>
    public Shader enemyShader;
    /// <summary>
    /// Passed to LootSelection when a treasure room's loot is drawn.
    /// </summary>
    public LootTable lootTable;
    /// <summary>
    /// Its levels are indexed by currentLevel to choose each dungeon room.
    /// </summary>
    public RoomTable roomTable;
    /// <summary>
    /// Candidate ids for a random character when none is selected. The array must not be empty.
    /// </summary>
    public string[] axiesIds;

    /// <summary>
    /// Uniform pick: with 4 ids, Random.Range(0, 4) gives 0 to 3. The pick also becomes the
    /// selected character, so later rooms keep the same one.
    /// </summary>
    private void RandomizeAxie() {
        int axieId = UnityEngine.Random.Range(0, axiesIds.Length);
        GenerateAxieFromGenes(axiesIds[axieId]);
        CharacterSelectionManager.Instance.SelectedCharacter = new CharacterData { characterName = axiesIds[axieId] };
    }

    /// <summary>
    /// Genes load in a coroutine on the player's AxieController. The caller does not wait for it.
    /// </summary>
    private void GenerateAxieFromGenes(string axieId) {
        StartCoroutine(GetAxiesGenes(axieId, characterPlayerSR.GetComponentInChildren<AxieController>()));
    }

    /// <summary>
    /// Posts a GraphQL query for the given id to the configured endpoint, with a 10 second timeout.
    /// On success it passes newGenes from data.axie to the controller. A request error or an empty
    /// body leaves the controller unchanged. The id is inserted into the query text as it is.
    /// </summary>
    public IEnumerator GetAxiesGenes(string axieId, AxieController axieController) {

        string query = "{ axie (axieId: \"" + axieId + "\") { id, genes, newGenes}}";

        JObject bodyJsonObject = new JObject();
        bodyJsonObject.Add(new JProperty("query", query));

        // The using declaration disposes the request when the coroutine ends.
        using var wr = new UnityWebRequest(GameConfig.getAxieGraphqlEndPoint(), "POST");

        // The body is the JSON object with a single query property, encoded as UTF-8 bytes.
        byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(bodyJsonObject.ToString().ToCharArray());

        wr.uploadHandler = new UploadHandlerRaw(bodyRaw);
        wr.downloadHandler = new DownloadHandlerBuffer();

        wr.SetRequestHeader("Content-Type", "application/json");
        wr.timeout = 10;

        yield return wr.SendWebRequest();
        if (wr.error == null) {
            string json = wr.downloadHandler != null ? wr.downloadHandler.text : null;
            if (!string.IsNullOrEmpty(json)) {
                var genes = (string)JObject.Parse(json)["data"]["axie"]["newGenes"];
                axieController.SetGenes(axieId, genes);
            }
        }
    }

    /// <summary>
    /// Loads the character sprite from imageURI and shows it at 0.4 scale, mirrored on x. The
    /// request is skipped when the character image already loaded successfully.
    /// </summary>
    private void fetchCharacterImage(Character character) {
        if (!GameData.instance.loadingStatus.isCharacterImageLoadingComplete || !GameData.instance.loadingStatus.isCharacterImageLoadedSuccesfully) {
            if (characterImageRequest != null) {
                characterImageRequest.Stop(this);
                characterImageRequest = null;
            }

            characterImageRequest = new WebRequest(this,
            character.imageURI,
             sprite => {
                 GameData.instance.loadingStatus.isCharacterImageLoadingComplete = true;
                 GameData.instance.loadingStatus.isCharacterImageLoadedSuccesfully = true;
                 characterPlayerSR.sprite = sprite;
                 characterPlayerSR.transform.localScale = new Vector3(0.4f, 0.4f, 1);
                 characterPlayerSR.flipX = true;

             },
             (error, result) => {
                 GameData.instance.loadingStatus.isCharacterImageLoadingComplete = true;
                 GameData.instance.loadingStatus.isCharacterImageLoadedSuccesfully = false;
                 print(error + ": " + result);
             });
        }
    }

    /// <summary>
    /// Receives the GameData monster hand list itself while its requests may still be running, so
    /// the list can be empty at the call and fill later.
    /// </summary>
    public static event EventHandler<List<Card>> OnMonsterCardPlay;
    /// <summary>
    /// Raised with the room being set up, after its monster is spawned and its hand requested.
    /// </summary>
    public static event EventHandler<MonsterRoom> OnSetupMonsterRoom;

    /// <summary>
    /// Requests the monster image unless it already loaded. Whether or not it did, it records the
    /// current monster, spawns its skeleton, starts the hand fetch and raises both events, none of
    /// which waits for a request.
    /// </summary>
    private void setupMonsterRoom(MonsterRoom monsterRoom) {
        if (!GameData.instance.loadingStatus.isMonsterImageLoadingComplete || !GameData.instance.loadingStatus.isMonsterImageLoadedSuccessfully) {
            if (monsterImageRequest != null) {
                monsterImageRequest.Stop(this);
                monsterImageRequest = null;
            }

            monsterImageRequest = new WebRequest(this,
            monsterRoom.monster.image.url,
            sprite => {
                characterEnemySR.sprite = sprite;
                characterEnemySR.transform.localScale = new Vector3(0.4f, 0.4f, 1);
                GameData.instance.loadingStatus.isMonsterImageLoadingComplete = true;
                GameData.instance.loadingStatus.isMonsterImageLoadedSuccessfully = true;
            },
            (error, result) => {
                print(error + ": " + result);
                GameData.instance.loadingStatus.isMonsterImageLoadingComplete = true;
                GameData.instance.loadingStatus.isMonsterImageLoadedSuccessfully = false;
            });
        }
        CurrentMonster = monsterRoom.monster;
        SpawnMonster(monsterRoom.monster);
        this.fetchMonsterHandCards(monsterRoom.monsterHand);
        OnMonsterCardPlay?.Invoke(this, GameData.instance.monsterHandCards);
        OnSetupMonsterRoom?.Invoke(this, monsterRoom);
    }

    /// <summary>
    /// Set when a monster room is set up. LeaveDungeon reads it for the killed-by data.
    /// </summary>
    public Monster CurrentMonster { get; private set; }

    /// <summary>
    /// Stops earlier hand requests, clears the monster hand, and fetches each card by id. Cards are
    /// added in the order responses arrive, not in hand order. The hand counts as loaded when its
    /// size equals the current room's hand size: a hand of 3 ids completes on the third response.
    /// One failure marks the hand complete but failed. A null hand sets no flag.
    /// </summary>
    private void fetchMonsterHandCards(List<IDValue> monsterHand) {
        print("fetch monster hand cards");
        if (!GameData.instance.loadingStatus.isMonsterHandLoadingComplete || !GameData.instance.loadingStatus.isMonsterHandLoadedSuccessfully) {
            if (monsterHand != null) {
                if (monsterHandRequests == null) {
                    monsterHandRequests = new List<WebRequest>();
                }
                for (int i = 0; i < monsterHandRequests.Count; i++) {
                    monsterHandRequests[i].Stop(this);
                }
                monsterHandRequests.Clear();
                // Cleared before the requests start, so a retry does not keep cards from an
                // earlier attempt.
                GameData.instance.monsterHandCards.Clear();

                for (int i = 0; i < monsterHand.Count; i++) {
                    print("monsterHand card id" + monsterHand[i].id);
#pragma warning disable CS0618 // Type or member is obsolete
                    monsterHandRequests.Add(new WebRequest(this,
                      (string)null,
                      GameConfig.getCardByIDEndPoint(monsterHand[i].id) + "?" + "populate[nonEquippableModifier][populate]=*&populate[equippableModifier][populate]=*&populate[cardImage][populate]=*&populate[equippedImage][populate]=*",
                      RequestMethod.GET,
                      EncodeMethod.JSON,
                      response => {
                          SanitizeAPIResponse sanitizeAPI = new SanitizeAPIResponse();
                          Card card = Card.fromJSON(sanitizeAPI.sanitizeSingle(response));
                          GameData.instance.monsterHandCards.Add(card);
                          // The count is compared with the current room's hand, which must be the
                          // room whose hand is being fetched.
                          if (GameData.instance.monsterHandCards.Count == GameData.instance.getCurrentRoom().monsterRoom.monsterHand.Count) {
                              GameData.instance.loadingStatus.isMonsterHandLoadingComplete = true;
                              GameData.instance.loadingStatus.isMonsterHandLoadedSuccessfully = true;
                          }
                      },
                      (error, result) => {
                          print(error + ": " + result);
                          GameData.instance.loadingStatus.isMonsterHandLoadingComplete = true;
                          GameData.instance.loadingStatus.isMonsterHandLoadedSuccessfully = false;
                      }));
#pragma warning restore CS0618 // Type or member is obsolete
                }
            }
        }
    }

    /// <summary>
    /// Fetches each trap card with its special abilities populated, after stopping earlier trap
    /// requests and clearing the trap hand. Traps are stored as PlayerCards with no player. The
    /// hand counts as loaded only when every trap has arrived.
    /// </summary>
    private void setupTrapRoom(TrapRoom trapRoom) {
        if (!GameData.instance.loadingStatus.isTrapCardLoadingComplete || !GameData.instance.loadingStatus.isTrapCardLoadingSuccessfully) {
            if (trapRoom.traps != null) {
                if (trapHandRequests == null) {
                    trapHandRequests = new List<WebRequest>();
                }
                for (int i = 0; i < trapHandRequests.Count; i++) {
                    trapHandRequests[i].Stop(this);
                }
                trapHandRequests.Clear();
                GameData.instance.trapHandCards.Clear();
                // A refetch after a failed load starts incomplete, so its responses are taken.
                GameData.instance.loadingStatus.isTrapCardLoadingComplete = false;

                for (int i = 0; i < trapRoom.traps.Count; i++) {
                    trapHandRequests.Add(new WebRequest(this,
                      (string)null,
                     GameConfig.getCardByIDEndPoint(trapRoom.traps[i].id) + "?" + "populate[nonEquippableModifier][populate]=*&populate[equippableModifier][populate]=*&populate[cardImage][populate]=*&populate[equippedImage][populate]=*&populate[specialAbilities][populate]=*",
                      RequestMethod.GET,
                        EncodeMethod.JSON,
                      response => {
                          SanitizeAPIResponse sanitizeAPI = new SanitizeAPIResponse();
                          Card card = Card.fromJSON(sanitizeAPI.sanitizeSingle(response));
                          if (card.specialAbilities == null || card.specialAbilities.Count == 0) {
                              GameData.instance.loadingStatus.isTrapCardLoadingComplete = true;
                              GameData.instance.loadingStatus.isTrapCardLoadingSuccessfully = false;
                          } else {
                              // Once any trap card of this fetch has set the complete flag, later
                              // responses are ignored. A trap card with no special abilities
                              // therefore stops the rest of the trap hand from being added.
                              if (!GameData.instance.loadingStatus.isTrapCardLoadingComplete) {
                                  Card trapCard = Card.fromJSON(sanitizeAPI.sanitizeSingle(response));
                                  // A trap card is wrapped as a PlayerCard with a null second
                                  // argument.
                                  GameData.instance.trapHandCards.Add(PlayerCard.getInstance(trapCard, null));
                                  if (GameData.instance.trapHandCards.Count == GameData.instance.getCurrentRoom().trapRoom.traps.Count) {
                                      GameData.instance.loadingStatus.isTrapCardLoadingComplete = true;
                                      GameData.instance.loadingStatus.isTrapCardLoadingSuccessfully = true;
                                  }
                              }
                          }
                      },
                      (error, result) => {
                          Debug.LogError(error + ": " + result);
                          GameData.instance.loadingStatus.isTrapCardLoadingComplete = true;
                          GameData.instance.loadingStatus.isTrapCardLoadingSuccessfully = false;
                      }));
                }
            }
        }
    }

    /// <summary>
    /// Draws three loots through one LootSelection, each honoring the room's lootOverride, and
    /// merges them into randomLoot. A new System.Random is used on each call. When the merged loot
    /// has no cards, the treasure hand is reported loaded at once, empty.
    /// </summary>
    private void setupTreasureRoom(TreasureRoom treasureRoom) {
        LootSelection lootSelection = new LootSelection(treasureRoom, lootTable, lootMatrix, new System.Random());
        Loot l1 = lootSelection.selectLoot(treasureRoom.lootOverride);
        Loot l2 = lootSelection.selectLoot(treasureRoom.lootOverride);
        Loot l3 = lootSelection.selectLoot(treasureRoom.lootOverride);
        Loot combinedLoot = new Loot();

        combinedLoot.combineLoot(l1);
        combinedLoot.combineLoot(l2);
        combinedLoot.combineLoot(l3);
        treasureRoom.randomLoot = combinedLoot;

        // randomLoot is set before the fetch, because each card response compares its count with
        // randomLoot's cards.
        if (combinedLoot.cards != null && combinedLoot.cards.Count > 0) {
            fetchTreasureLootCards(combinedLoot.cards);
        } else {
            GameData.instance.loadingStatus.isTreasureHandLoadingComplete = true;
            GameData.instance.loadingStatus.isTreasureHandLoadedSuccessfully = true;
        }
    }

    /// <summary>
    /// Works like the monster hand fetch: earlier requests are stopped, the hand is cleared, and
    /// cards are added in arrival order. Here the expected count is the number of cards in the
    /// current room's random loot. With 2 cards, the hand is loaded after the second response. A
    /// single error marks it complete but failed.
    /// </summary>
    private void fetchTreasureLootCards(List<IDValue> treasureHand) {
        if (!GameData.instance.loadingStatus.isTreasureHandLoadingComplete || !GameData.instance.loadingStatus.isTreasureHandLoadedSuccessfully) {
            if (treasureHand != null) {
                if (treasureHandRequests == null) {
                    treasureHandRequests = new List<WebRequest>();
                }
                for (int i = 0; i < treasureHandRequests.Count; i++) {
                    treasureHandRequests[i].Stop(this);
                }
                treasureHandRequests.Clear();
                GameData.instance.treasureHandCards.Clear();

                for (int i = 0; i < treasureHand.Count; i++) {
                    treasureHandRequests.Add(new WebRequest(this,
                      (string)null,
                      GameConfig.getCardByIDEndPoint(treasureHand[i].id) + "?" + "populate[nonEquippableModifier][populate]=*&populate[equippableModifier][populate]=*&populate[cardImage][populate]=*&populate[equippedImage][populate]=*",
                      RequestMethod.GET,
                        EncodeMethod.JSON,
                      response => {
                          print("card resp" + response);
                          SanitizeAPIResponse sanitizeAPI = new SanitizeAPIResponse();
                          Card card = Card.fromJSON(sanitizeAPI.sanitizeSingle(response));
                          GameData.instance.treasureHandCards.Add(card);
                          if (GameData.instance.treasureHandCards.Count == GameData.instance.getCurrentRoom().treasureRoom.randomLoot.cards.Count) {
                              GameData.instance.loadingStatus.isTreasureHandLoadingComplete = true;
                              GameData.instance.loadingStatus.isTreasureHandLoadedSuccessfully = true;
                          }
                      },
                      (error, result) => {
                          print(error + ": " + result);
                          GameData.instance.loadingStatus.isTreasureHandLoadingComplete = true;
                          GameData.instance.loadingStatus.isTreasureHandLoadedSuccessfully = false;
                      }));
                }
            }
        }
    }
}
