/*
 * Drives the monster room panel in two views: a dice view and a loot view. PrepareRoom shows the
 * dice view, records both rolls and raises the roll events. EquipPlayerCard and
 * AddMonsterCardValue add card values to counters in GameData.instance and redraw the player or
 * monster total line; a non-zero opposing value is passed on to the other side. PrepareLoot
 * switches to the loot view and fills up to three LootSelectionUi slots, with each card fetched by
 * a web request. ClaimLoot dispatches on the slot's loot type, and every claim and SkipLoot hide
 * the panel and call ProcessSubmission(true).
 */
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class MonsterRoomPanel : SingletonBehaviourUI<MonsterRoomPanel>
{
    /// <summary>
    /// Slots are filled in order through lootIndex, which stops at 3, so this array needs at least
    /// three entries once three or more loot items arrive.
    /// </summary>
    [SerializeField] private LootSelectionUi[] lootUis;
    [SerializeField] private MS.Utility.FxPlayer pulsePlayerNumberFx;

    #region Event Args
    /// <summary>
    /// One args instance is reused for every OnPlayerDiceRoll raise, so handlers must read
    /// playerDiceRollValue during the call; the next roll overwrites it.
    /// </summary>
    MonsterRoomPanelEventArgs monsterRoomPanelEventArgs = new MonsterRoomPanelEventArgs();

    public class MonsterRoomPanelEventArgs : EventArgs
    {
        public int playerDiceRollValue;
    }

    public static event EventHandler<MonsterRoomPanelEventArgs> OnPlayerDiceRoll;

    /// <summary>
    /// One args instance is reused for every OnLootCardCollected raise, and the next claim
    /// overwrites collectedCard.
    /// </summary>
    OnLootCardCollectedEventArgs onLootCardCollectedEventArgs = new OnLootCardCollectedEventArgs();
    
    public class OnLootCardCollectedEventArgs : EventArgs
    {
        public PlayerCard collectedCard;
    }

    public static event EventHandler<OnLootCardCollectedEventArgs> OnLootCardCollected;
    #endregion
    
    [field: SerializeField] public GameObject DicePanel { get; private set; }
    /// <summary>
    /// Child 0 holds the TMP_Text with the player's running total. Child 1 holds a legacy Text that
    /// shows the last added value; it is turned off, rewritten and turned on again each time a
    /// value is added.
    /// </summary>
    [field: SerializeField] public Transform PlayerDiceContent { get; private set; }
    /// <summary>
    /// Same child layout as PlayerDiceContent: child 0 is the monster total and child 1 is the last
    /// added monster value.
    /// </summary>
    [field: SerializeField] public Transform MonsterDiceContent { get; private set; }

    [field: SerializeField] public GameObject LootPanel { get; private set; }
    private Loot currentLoot;

    /// <summary>
    /// PrepareLoot only checks this for null, to decide whether to stop running coroutines; it
    /// holds the last card request issued.
    /// </summary>
    WebRequest monsterLootCardRequest;
    /// <summary>
    /// Shared by all card responses; each response callback overwrites it before passing it to a
    /// slot.
    /// </summary>
    Card lootCard;
    /// <summary>
    /// Next free slot in lootUis. PrepareLoot resets it, and the card callbacks, the crystal loop
    /// and the token loop each advance it.
    /// </summary>
    int lootIndex;

    protected override void Awake()
    {
        base.Awake();
        
        // The added-value labels stay hidden until a card value is first added.
        PlayerDiceContent.GetChild(1).gameObject.SetActive(false);
        MonsterDiceContent.GetChild(1).gameObject.SetActive(false);
        DicePanel.SetActive(true);
        LootPanel.SetActive(false);
    }

    private void OnEnable()
    {
        // Redraws the player total whenever GameplayPanel reports an equipped card. OnDisable
        // removes the handler, so the panel does not react while it is disabled.
        GameplayPanel.OnCardEquipped += GameplayPanel_OnCardEquipped;
    }

    private void GameplayPanel_OnCardEquipped(object sender, GameplayPanel.CardEquippedEventArgs e)
    {
        UpdatePlayerValues();
    }

    private void OnDisable()
    {
        GameplayPanel.OnCardEquipped -= GameplayPanel_OnCardEquipped;
    }

    /// <summary>
    /// Listeners to OnPlayerDiceRoll run before MonsterDiceRollValue is updated and before the
    /// dice-number events fire, so during that call they still see the previous monster roll. The
    /// monster die's maximum comes from room.monster.dice.maxValue.
    /// </summary>
    public void PrepareRoom(int playerDiceNumber, int monsterDiceNumber, MonsterRoom room)
    {
        DicePanel.SetActive(true);
        LootPanel.SetActive(false);

        PlayerDiceRollValue = playerDiceNumber;
        
        monsterRoomPanelEventArgs.playerDiceRollValue = playerDiceNumber;
        OnPlayerDiceRoll?.Invoke(this, monsterRoomPanelEventArgs);

        MonsterDiceRollValue = monsterDiceNumber;
        SetPlayerDiceNumber(playerDiceNumber);
        SetMonsterDiceNumber(room.monster.dice.maxValue, monsterDiceNumber);
    }

    public int PlayerDiceRollValue { get; private set; }

    public static event EventHandler<int[]> OnPlayerDiceNumberSet;
    private void SetPlayerDiceNumber(int value)
    {
        // The roll made when the room was set up (1 to 6) is the one shown, on a six-sided die.
        int maxValue = 6;
        // Stored in GameData, so UpdatePlayerValues and PulsePlayerDiceNumber later read the same
        // roll.
        GameData.instance.playerDiceNumber = value;
        // Event payload is {max, rolled}, for example {6, 2}.
        int[] eventValues = new int[] {maxValue, value };
        // For example, a card total of 3 and a roll of 2 give the text "+3 = 5", with 5 in the
        // larger blue style.
        int total = GameData.instance.PlayerCardValueTotal + GameData.instance.playerDiceNumber;
        PlayerDiceContent.GetChild(0).GetComponent<TMP_Text>().text = "+" +
            GameData.instance.PlayerCardValueTotal +
            " = <size=100><color=#0088E5>" +
            total +
            "</size>";

        OnPlayerDiceNumberSet?.Invoke(this, eventValues);
    }

    /// <summary>
    /// Builds the same total as UpdatePlayerValues but wraps it in an incr tag instead of closing
    /// the size tag, then plays pulsePlayerNumberFx.
    /// </summary>
    public void PulsePlayerDiceNumber()
    {
        int total = GameData.instance.PlayerCardValueTotal + GameData.instance.playerDiceNumber;
        PlayerDiceContent.GetChild(0).GetComponent<TMP_Text>().text = "+" +
            GameData.instance.PlayerCardValueTotal +
            " = <incr><size=100><color=#0088E5>" +
            total +
            "</incr>";

        pulsePlayerNumberFx.Play();
    }

    /// <summary>
    /// Adds value to playerUsedCardsTotalValue and redraws the player line from GameData. A
    /// non-zero opposingValue is passed to AddMonsterCardValue with no opposing value of its own,
    /// so the exchange stops after one step.
    /// </summary>
    public void EquipPlayerCard(int value, int opposingValue)
    {
        Debug.Log("Equipped card value: " + value);

        PlayerDiceContent.GetChild(1).gameObject.SetActive(false);
        // Signed label: 4 shows "+4", -3 becomes "-" plus 3, giving "-3", and 0 shows "0".
        PlayerDiceContent.GetChild(1).GetComponent<UnityEngine.UI.Text>().text =
            value > 0 ?
            "+" + value :
            value < 0 ?
            "-" + (value * -1) :
            "0";

        GameData.instance.playerUsedCardsTotalValue += value;

        UpdatePlayerValues();
        PlayerDiceContent.GetChild(1).gameObject.SetActive(true);

        if (opposingValue != 0) AddMonsterCardValue(0, opposingValue, 0);
    }

    /// <summary>
    /// Redraws only the player total line. It reads the counters from GameData, so it must run
    /// after they change.
    /// </summary>
    private void UpdatePlayerValues()
    {
        int total = GameData.instance.PlayerCardValueTotal + GameData.instance.playerDiceNumber;
        PlayerDiceContent.GetChild(0).GetComponent<TMP_Text>().text = "+" +
                    GameData.instance.PlayerCardValueTotal +
                    " = <size=100><color=#0088E5>" +
                    total +
                    "</size>";
    }

    /// <summary>
    /// A single cached wait, reused each time DelayedUpdatePlayerValues runs; that coroutine
    /// redraws the player total half a second after it starts.
    /// </summary>
    WaitForSeconds wait_half_second = new WaitForSeconds(0.5f);
    IEnumerator DelayedUpdatePlayerValues()
    {
        yield return wait_half_second;
        UpdatePlayerValues();
    }

    public static event EventHandler<int[]> OnMonsterDiceNumberSet;
    public int MonsterDiceRollValue { get; private set; }

    /// <summary>
    /// The monster text is reset to "+0" here; the roll itself is only forwarded as the payload
    /// {maxValue, value} of OnMonsterDiceNumberSet.
    /// </summary>
    private void SetMonsterDiceNumber(int maxValue, int value)
    {
        MonsterDiceContent.GetChild(0).GetComponent<TMP_Text>().text = 0.ToString("+0");

        int[] eventValues = new int[] {maxValue, value};
        OnMonsterDiceNumberSet?.Invoke(this, eventValues);
    }

    private void SetMonsterHandNumber()
    {
        // The "0+" format puts the sign after the number. For example, a roll of 5 with a card
        // total of 4 shows "9 = 4+", with 9 in the larger red style, and a card total of -2 shows
        // "-2+".
        int total = MonsterDiceRollValue + GameData.instance.monsterCardValueTotal;
        MonsterDiceContent.GetChild(0).GetComponent<TMP_Text>().text =
            "<size=100>" +
            "<color=#B30000>" +
            total +
            "</size></color>" +
            " = " +
            GameData.instance.monsterCardValueTotal.ToString("0+");
    }

    /// <summary>
    /// Adds value to monsterCardValueTotal, redraws the monster line and shows the value signed on
    /// child 1. A non-zero opposingValue is then applied to the player side.
    /// </summary>
    public void AddMonsterCardValue(int maxValue, int value, int opposingValue)
    {
        MonsterDiceContent.GetChild(1).gameObject.SetActive(false);
        MonsterDiceContent.GetChild(1).GetComponent<UnityEngine.UI.Text>().text =
            value > 0 ?
            "+" + value :
            value < 0 ?
            "-" + (value * -1) :
            "0";

        GameData.instance.monsterCardValueTotal += value;
        SetMonsterHandNumber();
        MonsterDiceContent.GetChild(1).gameObject.SetActive(true);

        if (opposingValue != 0) AddMonsterOpposingValueToPlayer(opposingValue);
    }


    /// <summary>
    /// Uses the same signed label as the player side, but also adds to playerUsedCardsTotalValue.
    /// For example, opposingValue -2 shows "-2" and lowers that counter by 2.
    /// </summary>
    public void AddMonsterOpposingValueToPlayer(int opposingValue)
    {
        PlayerDiceContent.GetChild(1).gameObject.SetActive(false);
        PlayerDiceContent.GetChild(1).GetComponent<UnityEngine.UI.Text>().text =
            opposingValue > 0 ?
            "+" + opposingValue :
            opposingValue < 0 ?
            "-" + (opposingValue * -1) :
            "0";

        GameData.instance.playerUsedCardsTotalValue += opposingValue;

        UpdatePlayerValues();
        PlayerDiceContent.GetChild(1).gameObject.SetActive(true);
    }

    /// <summary>
    /// Starts loading loot; each shown slot increments lootIndex from the first slot, and only the
    /// first three loot items (cards, then crystals, then tokens) get a slot.
    /// </summary>
    public void PrepareLoot(Loot loot)
    {
        currentLoot = loot;
        lootIndex = 0;
        // Every earlier card request runs as a coroutine of this panel, so all of them are stopped
        // here, not only the most recent one.
        if (monsterLootCardRequest != null)
        {
            StopAllCoroutines();
        }

        // Each card takes a slot only when its response callback runs, so card slots follow the
        // order in which the responses arrive.
        if (loot.cards != null && loot.cards.Count > 0)
        {
            for (int i = 0; i < loot.cards.Count; i++)
            {
                monsterLootCardRequest = new WebRequest(this,
                    null,
                    GameConfig.getCardByIDEndPoint(loot.cards[i].id) +
                    "?populate[nonEquippableModifier][populate]=*&" +
                    "populate[equippableModifier][populate]=*&" +
                    "populate[cardImage][populate]=*&" +
                    "populate[equippedImage][populate]=*", RequestMethod.GET, EncodeMethod.JSON,
                    (response) =>
                    {
                        SanitizeAPIResponse sanitize = new SanitizeAPIResponse();
                        lootCard = Card.fromJSON(sanitize.sanitizeSingle(response));
                        // A response that arrives after all three slots are taken is dropped, but
                        // it still hides the message panel.
                        if (lootIndex < 3)
                        {
                            lootUis[lootIndex].Initialize(lootCard, null, null, LootType.card, RoomType.Monster);
                            lootIndex++;
                        }

                        // Clears the retry message left by an earlier failed attempt.
                        MessagePanel.Hide();
                    },
                    (err, type) =>
                    {
                        MessagePanel.Show().ShowMessage("Failed to load loot. Trying again...");
                        // On failure the whole loot is prepared again from the first slot: the
                        // other requests are stopped and every request is issued again.
                        PrepareLoot(loot);
                    });
            }
        }
        if (loot.crystals != null && loot.crystals.Count > 0)
        {
            int crystalSum = 0;
            for (int i = 0; i < loot.crystals.Count; i++)
            {
                crystalSum += loot.crystals[i].amount;
                // Slots are shared across loot kinds. With no cards, one crystal and three tokens,
                // the crystal takes slot 0, the tokens take slots 1 and 2, and the third token
                // gets no slot.
                if (lootIndex < 3)
                {
                    lootUis[lootIndex].Initialize(null, loot.crystals[i], null, LootType.crystal, RoomType.Monster);
                    lootIndex++;
                }
            }
        }
        if (loot.tokens != null && loot.tokens.Count > 0)
        {
            int tokenSum = 0;
            for (int i = 0; i < loot.tokens.Count; i++)
            {
                tokenSum += loot.tokens[i].amount;
                if (lootIndex < 3)
                {
                    lootUis[lootIndex].Initialize(null, null, loot.tokens[i], LootType.token, RoomType.Monster);
                    lootIndex++;
                }
            }
        }

        // The loot view appears at once, before any card response arrives; card slots fill in as
        // their responses come back.
        DicePanel.SetActive(false);
        LootPanel.SetActive(true);
    }

    /// <summary>
    /// index is the lootUis slot that was chosen, and the LootType set by Initialize picks the
    /// claim method. A type outside the three cases only plays the click sound.
    /// </summary>
    public void ClaimLoot(int index)
    {
        SFXManager.Singleton.PlayButtonClickSFX();
        switch (lootUis[index].LootType)
        {
            case LootType.card:
                ClaimCard(index);
                break;
            case LootType.crystal:
                ClaimCrystals(index);
                break;
            case LootType.token:
                ClaimTokens(index);
                break;
        }

    }

    /// <summary>
    /// Reuses the PlayerCard already held by the slot's card object and moves that same object into
    /// the gameplay hand holder. Passing false to SetParent keeps its local position, rotation and
    /// scale.
    /// </summary>
    public void ClaimCard(int index)
    {
        Card card = lootUis[index].Card;
        PlayerCard playerCard = lootUis[index].CardObject.GetComponent<PlayableCard>()._card;
        GameData.instance.playerHandCards.Add(playerCard);
        lootUis[index].CardObject.transform.SetParent(GameplayPanel.Instance.PlayerCardsHolder,false);

        onLootCardCollectedEventArgs.collectedCard = playerCard;
        // Listeners run before the panel hides and before the submission is processed.
        OnLootCardCollected?.Invoke(this, onLootCardCollectedEventArgs);

        MonsterRoomPanel.Hide();
        GameplayPanel.Instance.ProcessSubmission(true);

        PlayerCardMessageSend.sendMessage(playerCard, true, false);
    }

    public void ClaimCrystals(int index)
    {
        int crystals = lootUis[index].Crystal.amount;
        // The amount is passed negated, so a crystal amount of 5 reaches RemoveCrystals as -5.
        GameplayPanel.Instance.RemoveCrystals(-crystals);
        MonsterRoomPanel.Hide();
        GameplayPanel.Instance.ProcessSubmission(true);
    }

    public void ClaimTokens(int index)
    {
        int tokens = lootUis[index].Token.amount;
        // The amount is passed negated, as for crystals.
        GameplayPanel.Instance.RemoveTokens(-tokens);
        MonsterRoomPanel.Hide();
        GameplayPanel.Instance.ProcessSubmission(true);
    }

    /// <summary>
    /// Leaves without a reward by the same hide-then-submit path the claims use.
    /// </summary>
    public void SkipLoot()
    {
        MonsterRoomPanel.Hide();
        GameplayPanel.Instance.ProcessSubmission(true);
    }
}
