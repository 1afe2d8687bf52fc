/*
 * Runs the dungeon gameplay screen: it sets up monster, trap, treasure and quest rooms, builds the
 * player's hand and equipped slots, and settles each room through submit, leave and end-of-room
 * popups. A monster battle compares player dice plus card total with monster dice plus monster
 * card total, and a win can be triggered by a played card, by Update once the dice and monster
 * cards are finished, or by the submit button. SetupRoom resets dice, flags and buttons for each
 * room, and SetupPlayerCards rebuilds the hand and starts DrawPlayerCards, which waits for the
 * monster cards first. ProcessSubmission then routes to monster loot, end popups, game over or the
 * next room. Drag-and-drop handlers check and apply card equipping into slot holders, spending
 * crystals or bag capacity, while shared state lives in GameData.instance and static events tell
 * other listeners about wins, losses, knockouts and equips.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Sirenix.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Random = UnityEngine.Random;

public class GameplayPanel : SingletonBehaviourUI<GameplayPanel>
{
    
    /// <summary>
    /// Backs IsPanelReady; it is set by SetupPlayerCards, DrawPlayerCards, AddCardReady and the
    /// quest room setup.
    /// </summary>
    bool _isPanelReady = false;
    [SerializeField]
    GameObject cardsExtraObject;
    [SerializeField]
    TMP_Text cardsExtraText;
    [SerializeField]
    Button rightChevronButton;
    [SerializeField]
    Button leftChevronButton;
    [SerializeField]
    TMP_Text leftChevronText;
    [SerializeField]
    TMP_Text rightChevronText;
    [SerializeField]
    Transform playerCardSpawnPoint;
    [SerializeField]
    GameObject clickToRollMessageObject;

    [SerializeField] private Image treasureImage;
    public Transform monsterCardsContent;
    /// <summary>
    /// Reset by setupCommonRoom and set when ProcessSubmission gets monsterLoot true;
    /// ShowMonsterLoot waits on it, and once it is true ProcessSubmission skips the battle branch.
    /// </summary>
    bool isMonsterLootCollected = false;
    /// <summary>
    /// Cleared per monster room; both AutoWinRoutine and a manual win set it so Update starts at
    /// most one auto win per room.
    /// </summary>
    private bool isAlreadyWon;
    public static event EventHandler<GameplayPanelEventArgs> OnPlayerKilledByMonster;
    public static event EventHandler<GameplayPanelEventArgs> OnMaxKnockdownReached;
    /// <summary>
    /// One instance is reused for every OnPlayerKilledByMonster and OnMaxKnockdownReached raise,
    /// with its monster field overwritten before each one.
    /// </summary>
    GameplayPanelEventArgs gameplayPanelEventArgs = new GameplayPanelEventArgs();
    /// <summary>
    /// GenerateCard appends every card it creates, hand cards and equipped cards alike.
    /// </summary>
    List<PlayableCard> playerPlayableCards = new List<PlayableCard>();
    /// <summary>
    /// Set by the dice animation event and cleared in SetupRoom(MonsterRoom); until it is true,
    /// played cards never submit and Update never auto-wins.
    /// </summary>
    bool isDiceAnimationFinished = false;
    /// <summary>
    /// The eight holders below are one per equipment slot; SetupPlayerCards fills each from the
    /// matching GameData equipped field.
    /// </summary>
    [field: SerializeField] public Transform PlayerCardsHolder { get; private set; }
    [field: SerializeField] public Text CrystalCount { get; private set; }
    [field: SerializeField] public Text TokenCount { get; private set; }
    [field: SerializeField] public Button SubmitButton { get; private set; }
    [field: SerializeField] public Button LeaveButton { get; private set; }
    [field: SerializeField] public Text KnockoutLimit { get; private set; }
    public bool IsPanelReady => _isPanelReady;
    [field: SerializeField] public Transform HeadEquippableHolder { get; private set; }
    [field: SerializeField] public Transform LeftHandEquippableHolder { get; private set; }
    [field: SerializeField] public Transform RightHandEquippableHolder { get; private set; }
    [field: SerializeField] public Transform BothHandEquippableHolder { get; private set; }
    [field: SerializeField] public Transform LeftFootEquippableHolder { get; private set; }
    [field: SerializeField] public Transform RightFootEquippableHolder { get; private set; }
    [field: SerializeField] public Transform BothFeetEquippableHolder { get; private set; }
    [field: SerializeField] public Transform BagEquippableHolder { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        // Set before SetupRoom, which Start would follow and undo.
        ShowRunAwayChevron();
    }

    /// <summary>
    /// Chooses what OnClickLeave reports: true sends LeaveDungeon(false), false sends
    /// LeaveDungeon(true).
    /// </summary>
    bool isRunAwayChevron;

    /// <summary>
    /// The static events are subscribed only while the panel is enabled and removed in OnDisable,
    /// so a hidden panel ignores dice, roll, card and monster-draw events.
    /// </summary>
    void OnEnable()
    {
        DiceSpawner.OnDiceAnimationCompleted += DiceSpawner_OnDiceAnimationCompleted;
        PlayDiceAnimationButton.OnButtonClick += PlayDiceAnimationButton_OnButtonClick;
        PlayableCard.OnCardPlayed += PlayableCard_OnCardPlayed;
        MainMenuManager.OnMonsterCardsPlayCompleted += MainMenuManager_OnMonsterCardsPlayCompleted;
    }

    /// <summary>
    /// Public setter: SetupRoom(MonsterRoom) clears it, the monster-cards event sets it, and
    /// DrawPlayerCards and Update both wait for it.
    /// </summary>
    public bool IsMonsterCardsDrawCompleted { get; set; }

    private void MainMenuManager_OnMonsterCardsPlayCompleted(object sender, MainMenuManager.OnMonsterCardsPlayCompletedEventArgs e)
    {
        IsMonsterCardsDrawCompleted = true;
    }

    /// <summary>
    /// Only its count matters; each AddCardReady call adds one entry, and SetupPlayerCards clears
    /// it.
    /// </summary>
    List<bool> isCardReady;
    public List<PlayerCard> playerCardsToDraw;
    /// <summary>
    /// True while DrawPlayerCards is spawning the hand, which keeps Update from auto-winning
    /// mid-draw.
    /// </summary>
    bool isDrawingPlayerCards = false;
    private bool battleWonSFXReset;
    /// <summary>
    /// Button interactability saved by OnCardMoved at drag start and restored by OnCardAdded for
    /// cards that are not used.
    /// </summary>
    bool lastCardState;

    /// <summary>
    /// After each played card, a strictly higher player total submits at once; e.g. dice 4 + cards
    /// 3 = 7 against monster 5 + 1 = 6 submits as a win. Equal totals, such as 6 against 6, submit
    /// only once every hand card is used, and ProcessSubmission then takes the loss branch in a
    /// monster room.
    /// </summary>
    private void PlayableCard_OnCardPlayed(object sender, PlayableCard.PlayableCardEventArgs e)
    {
        //This is to avoid the submit button from triggering too early
        if (!isDiceAnimationFinished)
            return;
        Debug.Log("Card Played: " + e.playedCard.id);

        //Checks whether the player has won the battle
        //if total of player is more than moster the player wins
        if (GameData.instance.playerDiceNumber + GameData.instance.PlayerCardValueTotal >
            GameData.instance.monsterDiceNumber + GameData.instance.monsterCardValueTotal)
            OnClickSubmit();
        //Checks whether the player has used all of its cards
        else if (AreAllPlayerCardsUsed())
            OnClickSubmit();
    }

    /// <summary>
    /// Hiding the roll prompt satisfies one of Update's auto-win conditions.
    /// </summary>
    private void PlayDiceAnimationButton_OnButtonClick(object sender, PlayDiceAnimationButton.OnButtonClickEventArgs e)
    {
        clickToRollMessageObject.SetActive(false);
    }

    private void DiceSpawner_OnDiceAnimationCompleted(object sender, DiceSpawner.OnDiceAnimationCompletedEventArgs e)
    {
        isDiceAnimationFinished = true;
    }


    /// <summary>
    /// isAlreadyWon is set before the 2-second wait because Update runs every frame and would
    /// otherwise start a new routine on each of them. After submitting, the routine also presses
    /// the popup's submit itself.
    /// </summary>
    IEnumerator AutoWinRoutine()
    {
        Debug.Log("Auto win started");
        isAlreadyWon = true;
        SingletonBehaviourUI<MonsterRoomPanel>.instance.PulsePlayerDiceNumber();
        yield return new WaitForSeconds(2f);
        OnClickSubmit();
        Singleton<MessagePopup>.Instance.SubmitOnClick();
    }


    void OnDisable()
    {
        DiceSpawner.OnDiceAnimationCompleted -= DiceSpawner_OnDiceAnimationCompleted;
        PlayDiceAnimationButton.OnButtonClick -= PlayDiceAnimationButton_OnButtonClick;
        PlayableCard.OnCardPlayed -= PlayableCard_OnCardPlayed;
        MainMenuManager.OnMonsterCardsPlayCompleted -= MainMenuManager_OnMonsterCardsPlayCompleted;
    }

    void Start()
    {
        // The leave button stays hidden until a room setup shows it.
        LeaveButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Auto win needs all of these: prompt hidden (dice rolled), dice animation done, hand not
    /// drawing, monster cards drawn, player total strictly above monster total, and no win already
    /// started.
    /// </summary>
    void Update()
    {
        if (!clickToRollMessageObject.activeInHierarchy &&
            isDiceAnimationFinished &&
            !isDrawingPlayerCards &&
            IsMonsterCardsDrawCompleted &&
            GameData.instance.playerDiceNumber + GameData.instance.PlayerCardValueTotal
            >
            GameData.instance.monsterDiceNumber + GameData.instance.monsterCardValueTotal &&
            !isAlreadyWon)
        {
            Debug.Log("Auto win from update");
            StartCoroutine(AutoWinRoutine());
        }
    }

    /// <summary>
    /// Returns false at the first card not marked used; a holder with no PlayableCard children
    /// counts as all used and returns true.
    /// </summary>
    bool AreAllPlayerCardsUsed()
    {
        foreach (var card in PlayerCardsHolder.GetComponentsInChildren<PlayableCard>())
        {
            if (!card.IsUsed)
                return false;

            if (card.BattleUsesLeft > 0 && !card.IsUsed)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Shared start for every room: all four room panels are hidden and the counters refreshed,
    /// then each SetupRoom overload shows its own panel and hides or disables the buttons it does
    /// not use.
    /// </summary>
    void setupCommonRoom()
    {
        SingletonBehaviourUI<MonsterRoomPanel>.Hide();
        SingletonBehaviourUI<TrapRoomPanel>.Hide();
        SingletonBehaviourUI<TreasureRoomPanel>.Hide();
        SingletonBehaviourUI<QuestRoomPanel>.Hide();
        isMonsterLootCollected = false;

        SubmitButton.gameObject.SetActive(true);
        LeaveButton.gameObject.SetActive(true);
        KnockoutLimit.gameObject.SetActive(true);

        SetKnockoutCounter();
        SetCrystals(GameData.instance.getCharacter().GetTotalCrystals());
        SetTokens(GameData.instance.getCharacter().GetTotalTokens());
    }

    /// <summary>
    /// Rolls both dice up front, before any animation plays. The int Random.Range excludes its
    /// upper bound, so the player gets 1 to 6 and the monster gets minValue to maxValue inclusive;
    /// e.g. min 2 and max 8 gives 2 to 8.
    /// </summary>
    public void SetupRoom(MonsterRoom room)
    {
        setupCommonRoom();
        clickToRollMessageObject.SetActive(true);


        GameData.instance.playerDiceNumber = Random.Range(1, 7);
        GameData.instance.monsterDiceNumber = Random.Range(room.monster.dice.minValue, room.monster.dice.maxValue + 1);

        LeaveButton.interactable = false;
        SubmitButton.interactable = true;
        // Each monster room starts its dice, monster cards and auto win afresh, as the first does.
        isAlreadyWon = false;
        isDiceAnimationFinished = false;
        IsMonsterCardsDrawCompleted = false;
        // The button reads "Evaluate" for the battle; collecting monster loot relabels it
        // "Submit".
        SubmitButton.transform.GetChild(0).GetComponent<Text>().text = "Evaluate";
        SingletonBehaviourUI<MonsterRoomPanel>.Show().PrepareRoom(GameData.instance.playerDiceNumber, GameData.instance.monsterDiceNumber,
            room);
        ShowRunAwayChevron();
    }

    /// <summary>
    /// Submit, leave and the right chevron stay hidden until OnTrapRoomMoveComplete runs after
    /// ReplaceCard or DiscardCard. A room with null or no traps returns early, without the trap
    /// panel and with the left chevron left as it was.
    /// </summary>
    public void SetupRoom(TrapRoom room)
    {
        setupCommonRoom();
        clickToRollMessageObject.SetActive(false);
        SubmitButton.interactable = false;
        SubmitButton.gameObject.SetActive(false);
        LeaveButton.interactable = false;
        LeaveButton.gameObject.SetActive(false);
        rightChevronButton.gameObject.SetActive(false);

        if (room.traps == null || room.traps.Count <= 0) return;

        SingletonBehaviourUI<TrapRoomPanel>.Show().PrepareTrap(GameData.instance.trapHandCards);
        // Sets the run-away state directly, with shorter text than ShowRunAwayChevron and without
        // touching treasureImage.
        leftChevronText.text = "Run Away";
        isRunAwayChevron = true;
    }

    public void SetupRoom(TreasureRoom room)
    {
        setupCommonRoom();
        clickToRollMessageObject.SetActive(false);
        // The three merged loot picks drawn when the room was set up (MainMenuManager.setupTreasureRoom).
        SingletonBehaviourUI<TreasureRoomPanel>.Show().PrepareLoot(room.randomLoot);
        SubmitButton.interactable = false;
        SubmitButton.gameObject.SetActive(false);
        LeaveButton.interactable = false;
        LeaveButton.gameObject.SetActive(false);
        rightChevronButton.gameObject.SetActive(true);
        ShowLeaveChevron();
    }

    /// <summary>
    /// No dice, buttons or card draw here; the panel is marked ready right away.
    /// </summary>
    public void SetupRoom(QuestRoom room)
    {
        setupCommonRoom();
        SingletonBehaviourUI<QuestRoomPanel>.Show();
        _isPanelReady = true;
    }

    /// <summary>
    /// Leave mode: the left chevron keeps the treasure and OnClickLeave will call
    /// LeaveDungeon(true).
    /// </summary>
    void ShowLeaveChevron()
    {
        
        leftChevronText.text = "Leave \n (Keep Treasure)";
        treasureImage.gameObject.SetActive(true);
        isRunAwayChevron = false;

    }

    /// <summary>
    /// Run-away mode: the treasure image is hidden and OnClickLeave will call LeaveDungeon(false).
    /// </summary>
    void ShowRunAwayChevron()
    {
        leftChevronText.text = "Run Away \n (You Lose)";
        treasureImage.gameObject.SetActive(false);
        isRunAwayChevron = true;
    }

    /// <summary>
    /// The "0" format prints a whole number with no decimals, e.g. 12 as "12" and -3 as "-3".
    /// </summary>
    public void SetCrystals(int value)
    {
        CrystalCount.text = value.ToString("0");
    }

    public void SetTokens(int value)
    {
        TokenCount.text = value.ToString("0");
    }

    public void SetKnockoutCounter()
    {
        KnockoutLimit.text = string.Format("{0}/{1}", GameData.instance.getCurrentDungeon().knockoutCounter, GameData.instance.getCurrentDungeon().knockoutLimit);
    }

    /// <summary>
    /// The counter's parent holds a change label at child index 1, showing the sign opposite to the
    /// value: 3 shows "-3", -2 shows "+2", 0 shows "0". The label is switched off before the update
    /// and back on after it, so it is re-enabled on each call.
    /// </summary>
    public void RemoveCrystals(int value)
    {
        CrystalCount.gameObject.transform.parent.GetChild(1).gameObject.SetActive(false);
        CrystalCount.gameObject.transform.parent.GetChild(1).GetComponent<Text>().text =
            value > 0 ? "-" + value.ToString() : value < 0 ? "+" + (value * -1).ToString() : "0";

        GameData.instance.getCharacter().UseCrystals(value);
        SetCrystals(GameData.instance.getCharacter().GetTotalCrystals());
        CrystalCount.gameObject.transform.parent.GetChild(1).gameObject.SetActive(true);
    }

    /// <summary>
    /// Same as RemoveCrystals but for tokens, with the change label at child index 2 of the
    /// counter's parent.
    /// </summary>
    public void RemoveTokens(int value)
    {
        TokenCount.gameObject.transform.parent.GetChild(2).gameObject.SetActive(false);
        TokenCount.gameObject.transform.parent.GetChild(2).GetComponent<Text>().text =
            value > 0 ? "-" + value.ToString() : value < 0 ? "+" + (value * -1).ToString() : "0";

        GameData.instance.getCharacter().UseTokens(value);
        SetTokens(GameData.instance.getCharacter().GetTotalTokens());
        TokenCount.gameObject.transform.parent.GetChild(2).gameObject.SetActive(true);
    }

    /// <summary>
    /// The hand list keeps its order: the index is read before Remove, so the new card goes into
    /// the same slot; e.g. hand [A, B, C] with B replaced by X becomes [A, X, C]. toReplace's card
    /// must already be in playerHandCards, since an index of -1 makes Insert throw.
    /// </summary>
    public void ReplaceCard(PlayableCard toReplace, PlayableCard replaceWith)
    {
        int toReplaceIndex = GameData.instance.playerHandCards.IndexOf(toReplace._card);
        GameData.instance.playerHandCards.Remove(toReplace._card);
        GameData.instance.playerHandCards.Insert(toReplaceIndex, replaceWith._card);

        // The sibling index is read before Destroy so the new card lands where the old one sat.
        var indexOnHierarchy = toReplace.transform.GetSiblingIndex();

        Destroy(toReplace.gameObject);
        replaceWith.transform.SetParent(PlayerCardsHolder);
        replaceWith.transform.SetSiblingIndex(indexOnHierarchy);

        // After one trap move every hand card loses its click, so only one replace or discard
        // happens per trap.
        for (int i = PlayerCardsHolder.childCount - 1; i >= 0; i--)
        {
            var card = PlayerCardsHolder.GetChild(i).GetComponent<PlayableCard>();
            if (card != null)
            {
                card.DisableClick();
            }
        }

        SingletonBehaviourUI<TrapRoomPanel>.Instance.selectedCard = null;
        OnTrapRoomMoveComplete();
    }

    /// <summary>
    /// Every child of PlayerCardsHolder is expected to carry a PlayableCard here, as the loop calls
    /// DisableClick without a null check. Unity runs Destroy at the end of the frame, so the
    /// discarded card is still a child during this loop.
    /// </summary>
    public void DiscardCard(PlayableCard toDiscard)
    {
        GameData.instance.playerHandCards.Remove(toDiscard._card);
        Destroy(toDiscard.gameObject);

        for (int i = PlayerCardsHolder.childCount - 1; i >= 0; i--)
        {
            var card = PlayerCardsHolder.GetChild(i).GetComponent<PlayableCard>();
            card.DisableClick();
        }

        OnTrapRoomMoveComplete();
    }

    /// <summary>
    /// Ends a trap move: both buttons and the right chevron come back, and the left chevron
    /// switches to keep-treasure leave mode.
    /// </summary>
    public void OnTrapRoomMoveComplete()
    {
        SubmitButton.gameObject.SetActive(true);
        LeaveButton.gameObject.SetActive(true);
        SubmitButton.interactable = true;
        LeaveButton.interactable = true;
        ToggleRightCheveron(true);
        ShowLeaveChevron();
        SingletonBehaviourUI<TrapRoomPanel>.Instance.HeadingText.text = "Go To Next Room";
    }

    /// <summary>
    /// The panel becomes ready on the call that makes the count equal the hand size; e.g. with four
    /// hand cards that is the fourth call. A fifth call would not match again.
    /// </summary>
    public void AddCardReady()
    {
        if (isCardReady == null)
            isCardReady = new List<bool>();

        isCardReady.Add(true);
        if (isCardReady.Count == GameData.instance.playerHandCards.Count)
        {
            _isPanelReady = true;
        }
    }

    /// <summary>
    /// The input list is copied, so later changes to the caller's list do not change the draw. Old
    /// children are destroyed through Unity's deferred Destroy, and each non-null equipped card is
    /// built as a used modifier into its slot holder before the hand draw starts.
    /// </summary>
    public void SetupPlayerCards(List<PlayerCard> cards)
    {
        playerCardsToDraw = new List<PlayerCard>(cards);
        if (isCardReady == null)
            isCardReady = new List<bool>();

        _isPanelReady = false;
        isCardReady.Clear();
        PlayerCardsHolder.gameObject.SetActive(true);
        int childCount = PlayerCardsHolder.childCount;
        print("PlayerCardsHolder.childCount: " + childCount);
        for (int i = childCount - 1; i >= 0; i--)
        {
            Destroy(PlayerCardsHolder.GetChild(i).gameObject);
        }


        // Readiness is set here, before the hand is drawn; DrawPlayerCards sets it again when it
        // finishes.
        _isPanelReady = true;

        if (GameData.instance.headCardEquipped != null)
            GenerateCard(GameData.instance.headCardEquipped, HeadEquippableHolder, false, true, true);

        if (GameData.instance.leftHandCardEquipped != null)
            GenerateCard(GameData.instance.leftHandCardEquipped, LeftHandEquippableHolder, false, true, true);

        if (GameData.instance.rightHandEquipped != null)
            GenerateCard(GameData.instance.rightHandEquipped, RightHandEquippableHolder, false, true, true);

        if (GameData.instance.bothHandEquipped != null)
            GenerateCard(GameData.instance.bothHandEquipped, BothHandEquippableHolder, false, true, true);

        if (GameData.instance.leftFootEquipped != null)
            GenerateCard(GameData.instance.leftFootEquipped, LeftFootEquippableHolder, false, true, true);

        if (GameData.instance.rightFootEquipped != null)
            GenerateCard(GameData.instance.rightFootEquipped, RightFootEquippableHolder, false, true, true);

        if (GameData.instance.bothFeetEquipped != null)
            GenerateCard(GameData.instance.bothFeetEquipped, BothFeetEquippableHolder, false, true, true);

        if (GameData.instance.bagEquipped != null)
            GenerateCard(GameData.instance.bagEquipped, BagEquippableHolder, false, true, true);
        
       
        StartCoroutine(DrawPlayerCards(playerCardsToDraw));
    }

    /// <summary>
    /// Polls one frame at a time until the monster cards are drawn, since yielding a non-null value
    /// waits a frame, then pauses 1 second and spawns the cards 0.1 seconds apart. One
    /// WaitForSeconds instance is reused for every gap.
    /// </summary>
    IEnumerator DrawPlayerCards(List<PlayerCard> cards)
    {
        isDrawingPlayerCards = true;

        while (!IsMonsterCardsDrawCompleted)
        {
            yield return true;
        }

        yield return new WaitForSeconds(1f);

        Debug.Log("Drawing player cards started");
        Debug.Log("Drawing player cards: " + cards.Count);
        WaitForSeconds wait_betweenCardsDraw = new WaitForSeconds(0.1f);

        //Generate cards in the normal flow if they are 5 or less
        if (cards.Count <= 5)
        {
            Debug.Log("Player cards are less then 5 cards");
            for (int i = 0; i < cards.Count; i++)
            {
                // This path passes isPlayedCard as true; the random path below passes false.
                GenerateCard(cards[i], PlayerCardsHolder, true);
                yield return wait_betweenCardsDraw;
            }
        }

        //If they are more than 5 show 5 random and show the count of the rest
        else
        {
            Debug.Log("Player cards are more then 5 cards");
            List<PlayerCard> cardPool = new List<PlayerCard>(cards);
            // Picks five different cards without repeats; e.g. with 8 cards, five are spawned and
            // the extra counter shows 3. The int Random.Range upper bound is exclusive, so each
            // index stays inside the shrinking pool.
            for (int i = 0; i < 5; i++)
            {
                int cardPickIndex = Random.Range(0, cardPool.Count);
                GenerateCard(cardPool[cardPickIndex], PlayerCardsHolder, false);
                cardPool.RemoveAt(cardPickIndex);
                yield return wait_betweenCardsDraw;
            }

            cardsExtraObject.SetActive(true);
            cardsExtraText.text = cardPool.Count.ToString();
        }

        _isPanelReady = true;
        isDrawingPlayerCards = false;
        Debug.Log("Drawing player cards completed");
    }

    public void GenerateCard(PlayerCard card, Transform parent, bool isPlayedCard, bool isModifier = false,
        bool isUsed = false)
    {
        print("card rarity: " + card.card.rarity);
        print("card: " + card.toJSON());
        // The frame prefab is chosen by rarity name in lower case, e.g. rarity Rare loads
        // "Prefabs/UI/Items/Card-Frame-rare". A rarity with no matching prefab makes
        // Resources.Load return null, and Instantiate then fails.
        var rarityPrefab = Resources.Load<GameObject>("Prefabs/UI/Items/Card-Frame-" + card.card.rarity.ToString().ToLower());
        var cardGO = Instantiate(rarityPrefab, playerCardSpawnPoint.position, playerCardSpawnPoint.rotation, parent);
        var playableCard = cardGO.GetComponent<PlayableCard>();
        playableCard.Prepare(card, false, GameData.instance.loadingStatus.roomType, false, isPlayedCard, isModifier, isUsed);
        playerPlayableCards.Add(playableCard);

        // A modifier card is moved to the front of its holder and every other child is hidden, so
        // the slot shows only this card.
        if (isModifier)
        {
            cardGO.transform.SetAsFirstSibling();
            for (int i = 1; i < parent.childCount; i++)
            {
                parent.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    public static event EventHandler OnPlayerWon;
    public static event EventHandler OnPlayerLost;

    /// <summary>
    /// Ignored while a popup is open. In a monster room before loot is collected, the first call
    /// settles the battle, and the call with monsterLoot true finishes loot collection. Every other
    /// room, and a monster room after loot, goes through the knockout check and then the end
    /// popups.
    /// </summary>
    public void ProcessSubmission(bool monsterLoot = false)
    {
        if (Singleton<MessagePopup>.Instance.IsMessageShown)
            return;

        if (GameData.instance.loadingStatus.roomType == RoomType.Monster && !isMonsterLootCollected)
        {
            if (!monsterLoot)
            {
                // Only a strictly higher total wins; a tie goes to the loss branch.
                if (GameData.instance.playerDiceNumber + GameData.instance.PlayerCardValueTotal >
                    GameData.instance.monsterDiceNumber + GameData.instance.monsterCardValueTotal)
                {
                    Debug.Log("Player Won");
                    // Keeps Update from starting an auto win for a room already won.
                    isAlreadyWon = true;
                    monsterCardsContent.gameObject.SetActive(false);
                    StartCoroutine(ShowEndPopupsOnWin(true));
                    
                }
                else
                {
                    Debug.Log("Player Lost");
                    monsterCardsContent.gameObject.SetActive(false);
                    gameplayPanelEventArgs.monster = GameData.instance.getCurrentRoom().monsterRoom.monster;
                    OnPlayerKilledByMonster?.Invoke(this, gameplayPanelEventArgs);
                    OnPlayerLost?.Invoke(this, EventArgs.Empty);
                    // Game over is requested with a 3-second argument after both loss events are
                    // raised.
                    MainMenuManager._instance.GameOver(3f);

                }
            }
            else
            {
                // Finishes loot collection: this flag releases ShowMonsterLoot's wait, and the
                // hand, buttons and knockout counter hidden there are shown again.
                isMonsterLootCollected = true;
                PlayerCardsHolder.gameObject.SetActive(true);
                SubmitButton.gameObject.SetActive(true);
                LeaveButton.gameObject.SetActive(true);
                KnockoutLimit.gameObject.SetActive(true);
                LeaveButton.interactable = true;
                SubmitButton.interactable = true;
                SubmitButton.transform.GetChild(0).GetComponent<Text>().text = "Submit";
            }
        }
        else
        {
            // The run ends when the counter has reached the limit; e.g. 3 of 3 ends it, while 2 of
            // 3 goes on to the end popups.
            if (GameData.instance.getCurrentDungeon().knockoutCounter >=
                GameData.instance.getCurrentDungeon().knockoutLimit)
            {
                SingletonBehaviourUI<MessagePanel>.Show().ShowMessage("You Lost due to knockout limit reached");
                gameplayPanelEventArgs.monster = GameData.instance.getCurrentRoom().monsterRoom.monster;
                OnMaxKnockdownReached?.Invoke(this, gameplayPanelEventArgs);
                SingletonBehaviourUI<GameplayPanel>.Hide();
                MainMenuManager._instance.GameOver(3f);
               
                return;
            }

            // No loot is offered here, and ShowEndPopupsOnWin is told not to wait for any.
            StartCoroutine(ShowEndPopupsOnWin());
        }
    }

    /// <summary>
    /// In monster rooms this raises OnPlayerLost and shows a message for 2 seconds, then runs the
    /// end popups with loading of the next room turned on.
    /// </summary>
    IEnumerator ShowEndPopupsOnLose()
    {
        if(GameData.instance.loadingStatus.roomType == RoomType.Monster)
        {
            OnPlayerLost?.Invoke(this, EventArgs.Empty);
            yield return new WaitForSeconds(1f);
            SingletonBehaviourUI<MessagePanel>.Show()
                .ShowMessage("You Lose...\nLoading Next Room");
            yield return new WaitForSeconds(2f);
            SingletonBehaviourUI<MessagePanel>.Hide();
        }
        yield return ShowEndPopups(true);
    }

    /// <summary>
    /// In a win it does not load the next room; ShowEndPopups leaves the right chevron shown
    /// instead. With showMonsterLoot it waits until the loot is collected.
    /// </summary>
    IEnumerator ShowEndPopupsOnWin(bool showMonsterLoot = false)
    {
        if (GameData.instance.loadingStatus.roomType == RoomType.Monster)
        {
            OnPlayerWon?.Invoke(this, EventArgs.Empty);
            yield return new WaitForSeconds(1f);
            
            if (showMonsterLoot)
            {
                yield return ShowMonsterLoot();
            }

            SingletonBehaviourUI<MessagePanel>.Hide();
        
        }

        yield return ShowEndPopups(false);
    }

    /// <summary>
    /// Holds battleWonSFXReset true for 2 seconds, then clears it.
    /// </summary>
    private IEnumerator Co_ResetBattleWonSFX()
    {
        battleWonSFXReset = true;
        yield return new WaitForSeconds(2f);
        battleWonSFXReset = false;
    }

    /// <summary>
    /// Popups are skipped entirely while one is already open. In a quest, the first two adjacent
    /// decisions name the popup buttons; e.g. [North, South] gives "North"/"South" and [North]
    /// alone gives "North"/"Leave". Each ShowAndWaitForUserAction is yielded, so the next step
    /// waits for the player.
    /// </summary>
    IEnumerator ShowEndPopups(bool loadNextRoomOnFinish)
    {
        if (Singleton<MessagePopup>.Instance.IsMessageShown)
            yield break;

        LeaveButton.gameObject.SetActive(true);
        DecisionPoint decisionPoint = GameData.instance.currentDecisionPoint;
        string submitButtonLabel = "Submit";
        string leaveButtonLabel = "leave";

        if (decisionPoint.adjacentDecisions != null && GameData.instance.playingQuest)
        {
                submitButtonLabel = decisionPoint.adjacentDecisions.Count > 0 ? decisionPoint.adjacentDecisions[0].name : "Submit";
                leaveButtonLabel = decisionPoint.adjacentDecisions.Count > 1 ? decisionPoint.adjacentDecisions[1].name : "Leave" ;
        }
        else
        {
            submitButtonLabel = "Submit";
            leaveButtonLabel =  "Leave";
        }

        // The resolution popup has one page, titled with the current decision point, with the
        // media url empty when there is no media.
        if (GameData.instance.currentDecisionPoint.resolutionFlavorText != null)
        {
            string URL = decisionPoint.resolutionFlavorTextMedia != null ? decisionPoint.resolutionFlavorTextMedia.url : string.Empty;
            MessagePopup.PopupContent[] content = new MessagePopup.PopupContent[]
            {
                new MessagePopup.PopupContent
                {
                    title =  decisionPoint.name,
                    message = decisionPoint.resolutionFlavorText,
                    url = URL
                }
            };

            yield return Singleton<MessagePopup>.Instance.ShowAndWaitForUserAction(content, "OK", "Leave");
        }

        // The hint popup has one page per adjacent decision, each using that decision's name and
        // hint but the current point's hint media url.
        if (GameData.instance.playingQuest && decisionPoint.hintFlavorText != null && decisionPoint.adjacentDecisions != null)
        {
            MessagePopup.PopupContent[] content = new MessagePopup.PopupContent[GameData.instance.currentDecisionPoint.adjacentDecisions.Count];
            for (int i = 0; i < content.Length; i++)
            {
                if (GameData.instance.currentDecisionPoint.adjacentDecisions != null)
                {
                    var nextDecisionPoint = GameData.instance.currentDecisionPoint.adjacentDecisions[i];
                    string URL = decisionPoint.hintFlavorTextMedia != null ? decisionPoint.hintFlavorTextMedia.url : string.Empty;
                    content[i] = new MessagePopup.PopupContent
                    {
                        title = nextDecisionPoint.name,
                        message = nextDecisionPoint.hintFlavorText,
                        url = URL
                    };
                }
            }

            yield return Singleton<MessagePopup>.Instance.ShowAndWaitForUserAction(content, submitButtonLabel, leaveButtonLabel);
        }

        // Both buttons are hidden after the popups; only when asked does the next room load right
        // away, otherwise the right chevron is left for the player.
        LeaveButton.gameObject.SetActive(false);
        SubmitButton.gameObject.SetActive(false);
        if (loadNextRoomOnFinish)
        {
            LoadNextRoom();
        }

        ShowLeaveChevron();
        rightChevronButton.gameObject.SetActive(true);

    }


    /// <summary>
    /// In a quest, a missing decision point or one with no adjacent decisions ends the dungeon with
    /// LeaveDungeon(true); the null check comes first so the list is not read on a null point.
    /// Every other case loads the next room with no delay.
    /// </summary>
    public void LoadNextRoom()
    {
        if (GameData.instance.playingQuest)
        {
            if (GameData.instance.currentDecisionPoint == null ||
                GameData.instance.currentDecisionPoint.adjacentDecisions.IsNullOrEmpty())
                MainMenuManager._instance.LeaveDungeon(true);
            else
                MainMenuManager._instance.LoadNextRoom(0f);
        }
        else
        {
            MainMenuManager._instance.LoadNextRoom(0f);
        }
    }

    /// <summary>
    /// Hides the hand, buttons and knockout counter, draws loot three times with the room's
    /// override and merges the three into one Loot for the monster panel. It then waits frame by
    /// frame until ProcessSubmission(true) marks the loot collected.
    /// </summary>
    IEnumerator ShowMonsterLoot()
    {
        PlayerCardsHolder.gameObject.SetActive(false);
        SubmitButton.gameObject.SetActive(false);
        LeaveButton.gameObject.SetActive(false);
        KnockoutLimit.gameObject.SetActive(false);
       
        LootSelection lootSelection = new LootSelection(GameData.instance.getCurrentRoom().monsterRoom,
            MainMenuManager._instance.lootTable, MainMenuManager._instance.lootMatrix, new System.Random());

        Loot loot1 = lootSelection.selectLoot(GameData.instance.getCurrentRoom().monsterRoom.lootOverride);
        Loot loot2 = lootSelection.selectLoot(GameData.instance.getCurrentRoom().monsterRoom.lootOverride);
        Loot loot3 = lootSelection.selectLoot(GameData.instance.getCurrentRoom().monsterRoom.lootOverride);

        Loot result = new Loot();
        result.combineLoot(loot1);
        result.combineLoot(loot2);
        result.combineLoot(loot3);

        if (SingletonBehaviourUI<MonsterRoomPanel>.instance != null)
            SingletonBehaviourUI<MonsterRoomPanel>.instance.PrepareLoot(result);

        while (!isMonsterLootCollected)
        {
            yield return null;
        }
    }

    public void ToggleRightCheveron(bool toggle)
    {
        rightChevronButton.gameObject.SetActive(toggle);
    }

    /// <summary>
    /// Also reached from the played-card and auto-win paths, not only from the button.
    /// </summary>
    public void OnClickSubmit()
    {
        Debug.Log("OnClickSubmit");
        ProcessSubmission();
    }

    /// <summary>
    /// Blocked while a popup is open; the panel hides itself before leaving.
    /// </summary>
    public void OnClickLeave()
    {
        if (Singleton<MessagePopup>.Instance.IsMessageShown)
            return;

        SingletonBehaviourUI<GameplayPanel>.Hide();
        if (isRunAwayChevron)
        {
            MainMenuManager._instance.LeaveDungeon(false);
        }
        else
        {
            MainMenuManager._instance.LeaveDungeon(true);
        }
    }

    /// <summary>
    /// Decides whether a drop into another list is accepted. isValid starts false and only the
    /// success paths below set it true. A card needs at least one slot type and the target needs an
    /// EquippableModifierHolder before anything else is checked.
    /// </summary>
    public void OnCardDropped(ReorderableList.ReorderableListEventStruct data)
    {
        if (data.FromList != data.ToList)
        {
            PlayableCard playableCard = data.DroppedObject.GetComponent<PlayableCard>();
            EquippableModifierHolder modifierHolder = data.ToList.GetComponent<EquippableModifierHolder>();
            data.DroppedObject.GetComponent<ReorderableListElement>().isValid = false;

            if (playableCard != null &&
                playableCard._card.card.equippableModifier != null &&
                playableCard._card.card.equippableModifier.equippableSlotTypes != null &&
                playableCard._card.card.equippableModifier.equippableSlotTypes.Count > 0 &&
                modifierHolder != null
            )
            {
                // An equipped bag with room accepts any such card and gives up one unit of
                // capacity; e.g. capacity 2 becomes 1, and at 0 the drop falls through to the slot
                // checks.
                if (modifierHolder.currentSlotType == EquippableSlotType.bag && GameData.instance.bagEquipped != null &&
                    GameData.instance.bagEquipped.card.equippableModifier.capacity > 0)
                {
                    data.DroppedObject.GetComponent<ReorderableListElement>().isValid = true;
                    GameData.instance.bagEquipped.card.equippableModifier.capacity -= 1;
                    return;
                }

                // Cards with no battle uses left are never accepted into a slot.
                if (playableCard.BattleUsesLeft <= 0)
                    return;


                foreach (EquippableSlotType item in playableCard._card.card.equippableModifier.equippableSlotTypes)
                {
                    if (item == modifierHolder.currentSlotType)
                    {
                        if (playableCard._card.card.equippableModifier != null &&
                            playableCard._card.card.equippableModifier.crystalCost != null)
                        {
                            // A matching slot with a crystal cost needs enough crystals and at
                            // least one dungeon use; e.g. cost 3 with 5 crystals and 1 use is
                            // accepted and takes away 3 crystals, while cost 6 with 5 crystals is
                            // refused. With no crystal cost, the match alone is accepted.
                            if (playableCard._card.card.equippableModifier.crystalCost.GetTotalCost() <=
                                GameData.instance.getCharacter().GetTotalCrystals())
                            {
                                if (playableCard._card.card.equippableModifier.dungeonUses > 0)
                                {
                                    data.DroppedObject.GetComponent<ReorderableListElement>().isValid = true;
                                    RemoveCrystals(playableCard._card.card.equippableModifier.crystalCost.GetTotalCost());
                                }
                                else
                                {
                                    Debug.Log("No dungeon uses to equip the card");
                                }
                            }
                            else
                            {
                                Debug.Log("Not enough crystals to equip the card");
                            }
                        }
                        else
                        {
                            data.DroppedObject.GetComponent<ReorderableListElement>().isValid = true;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Remembers whether the card was clickable and blocks clicks while it is dragged; OnCardAdded
    /// restores it.
    /// </summary>
    public void OnCardMoved(ReorderableList.ReorderableListEventStruct data)
    {
        lastCardState = data.SourceObject.GetComponent<Button>().interactable;
        data.SourceObject.GetComponent<Button>().interactable = false;
    }
    
    public static event EventHandler<CardEquippedEventArgs> OnCardEquipped;
    
    CardEquippedEventArgs cardEquippedEventArgs = new CardEquippedEventArgs();
    /// <summary>
    /// Used cards stay unclickable after a drop, and others get back their state from before the
    /// drag. A move into another list with a modifier holder then either stores the card in the bag
    /// or equips it in the first slot type that matches, provided it has battle uses left.
    /// </summary>
    public void OnCardAdded(ReorderableList.ReorderableListEventStruct data)
    {
        if (data.SourceObject.GetComponent<PlayableCard>().IsUsed)
        {
            data.SourceObject.GetComponent<Button>().interactable= false;
        }
        else
        {
            data.SourceObject.GetComponent<Button>().interactable=lastCardState;
        }
        if (data.FromList != data.ToList)
        {
            EquippableModifierHolder modifierHolder = data.ToList.GetComponent<EquippableModifierHolder>();
            PlayableCard playableCard = data.DroppedObject.GetComponent<PlayableCard>();
            if (modifierHolder == null || playableCard._card.card.equippableModifier == null)
                return;
            // A card put into an equipped bag, whatever its slot, is hidden at the end of the bag
            // and leaves the hand, without being equipped.
            if (modifierHolder.currentSlotType == EquippableSlotType.bag &&
                GameData.instance.bagEquipped != null)
            {
                data.DroppedObject.transform.SetAsLastSibling();
                data.DroppedObject.SetActive(false);
                GameData.instance.playerHandCards.Remove(playableCard._card);
                return;
            }
            foreach (var item in playableCard._card.card.equippableModifier.equippableSlotTypes)
            {
                if (modifierHolder.currentSlotType == item && playableCard.BattleUsesLeft > 0)
                {

                    // Equipping makes the card inert: listeners removed, raycasts off, the button
                    // disabled, and the card moved to the front with the slot's other children
                    // hidden.
                    data.DroppedObject.GetComponent<Button>()
                        .onClick.RemoveAllListeners();
                    data.DroppedObject.GetComponent<Image>().raycastTarget = false;
                    data.DroppedObject.transform.SetAsFirstSibling();
                    for (int i = 1; i < data.DroppedObject.transform.parent.childCount; i++)
                    {
                        data.DroppedObject.transform.parent.GetChild(i).gameObject.SetActive(false);
                    }

                    playableCard.GetComponent<Button>().enabled = false;
                    // The equip is recorded in GameData, the card leaves the hand list and is
                    // marked used, so AreAllPlayerCardsUsed counts it.
                    GameData.instance.SetEquippedCard(item, playableCard._card);
                    GameData.instance.playerHandCards.Remove(playableCard._card);
                    playableCard.IsUsed = true;

                    // The args instance is shared across raises, with its fields overwritten
                    // before each OnCardEquipped.
                    cardEquippedEventArgs.playableCard = playableCard;
                    cardEquippedEventArgs.equippedSlot = item;
                    OnCardEquipped?.Invoke(this, cardEquippedEventArgs);
                    Debug.Log("Card Equipped");
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Carries the monster of the current room for the kill and knockout events.
    /// </summary>
    public class GameplayPanelEventArgs : EventArgs
    {
        public Monster monster;
    }

    /// <summary>
    /// Carries the equipped card and the slot it went into.
    /// </summary>
    public class CardEquippedEventArgs : EventArgs
    {
        public PlayableCard playableCard;
        public EquippableSlotType equippedSlot;
    }
}
