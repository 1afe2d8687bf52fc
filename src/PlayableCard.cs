/*
 * Shows one PlayerCard as a UI card and plays it in a monster room. Prepare must run first: it
 * stores the card and room type, loads the image through WebRequest unless a preloaded image is
 * used, and fills the equip and combat cost widgets and the tooltip. A click, or a drop on an
 * object tagged "Play Card Area", goes through OnClick. OnClick checks crystals, passes the
 * modifier values to MonsterRoomPanel, spends crystals, lowers battle uses, logs a PlayerAction
 * and raises static events. In trap rooms, a card that is not the player's gets a click listener
 * that moves it into the player's hand.
 */
using System;
using DG.Tweening;
using MS.Tooltip;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PlayableCard : MonoBehaviour, IEndDragHandler
{
    [SerializeField] private GameObject NonEquippableCostComponents;
    [SerializeField] private Text NonEquippableCombatModifierText;
    [SerializeField] private GameObject NonEquippableCombatModifierIcon;
    [SerializeField] private Text NonEquippableCrystalCostText;
    [SerializeField] private GameObject NonEquippableCrystalIcon;
    [SerializeField] private Text NonEquippableCombatUsesLeftText;

    [SerializeField] private Text EquippableCombatModifier;
    [SerializeField] private GameObject EquippableCostComponents;
    [SerializeField] private Text EquippableCrystalCostText;
    [SerializeField] private Image EquippableCrystalCostIcon;

    [SerializeField] private GameObject EquippableModifierComponents;
    [SerializeField] private GameObject HeadModifier;
    [SerializeField] private GameObject LeftHandModifier;
    [SerializeField] private GameObject RightHandModifier;
    [SerializeField] private GameObject BothHandsModifier;
    [SerializeField] private GameObject LeftFootModifier;
    [SerializeField] private GameObject RightFootModifier;
    [SerializeField] private GameObject BothFeetModifier;
    [SerializeField] private GameObject BagModifier;

    /// <summary>
    /// Static, so a subscriber hears every card instance and gets the card as the sender. In
    /// OnClick, OnCrystalSpent is raised before OnCardPlayed, with the same args object.
    /// </summary>
    public static event EventHandler<PlayableCardEventArgs> OnCardPlayed;
    public static event EventHandler<PlayableCardEventArgs> OnCardLost;
    public static event EventHandler<PlayableCardEventArgs> OnCardReplaced;
    public static event EventHandler<PlayableCardEventArgs> OnCrystalSpent;
    
    /// <summary>
    /// Set by Prepare. Almost every member reads _card.card, so they need Prepare to have run
    /// first.
    /// </summary>
    [field: SerializeField] public PlayerCard _card { get; private set; }
    public Sprite CardSprite => CardImage.sprite;
    /// <summary>
    /// Depends on child order: child 0 holds the name Text and child 1 the card Image. Each access
    /// calls GetComponent again.
    /// </summary>
    private Text CardNameTxt => transform.GetChild(0).GetComponent<Text>();
    private Image CardImage => transform.GetChild(1).GetComponent<Image>();
    private Button SelfButton => GetComponent<Button>();

    private Tooltip _tooltip;

    private Tooltip Tooltip
    {
        get
        {
            if (_tooltip == null)
            {
                _tooltip = GetComponent<Tooltip>();
            }
            return _tooltip;
        }
        set { _tooltip = value; }
    }

    public Boolean IsUsed { get; set; }

    private RoomType currentRoomType;
    private Boolean isModifierCard;

    private void OnEnable()
    {
        // Re-enabling the object clears the used mark left by an earlier play.
        IsUsed = false;
    }

    private int totalBattleUses;

    public int BattleUsesLeft
    {
        get
        {
            // A card with no combat modifier reports 1, so the uses check in OnEndDrag does not
            // block it. Otherwise this returns the live battleUses count, which OnClick lowers.
            if (_card.card.nonEquippableModifier == null)
            {
                return 1;
            }
            
            return _card.card.nonEquippableModifier.battleUses;
        }
    }

    /// <summary>
    /// disableButton and isModifier each leave the Button disabled once the image loads.
    /// isPlayerCard makes a finished load report to GameplayPanel.AddCardReady. usePreloadedCard
    /// skips the load and leaves the current sprite as it is.
    /// </summary>
    public void Prepare(PlayerCard card, Boolean disableButton = false, RoomType currentRoom = RoomType.Monster,
        bool usePreloadedCard = false, Boolean isPlayerCard = false, bool isModifier = false, Boolean isUsed = false)
    {
        currentRoomType = currentRoom;
        _card = card;
        isModifierCard = isModifier;
        IsUsed = isUsed;
        // The Button stays non-interactable until the image arrives. With usePreloadedCard set
        // there is no load, so only the trap-room branch at the end makes it interactable again.
        SelfButton.interactable = false;
        CardNameTxt.text = _card.card.name;
        CardImage.gameObject.SetActive(false);
        
        if (!usePreloadedCard)
        {
            // The callback runs after Prepare has returned, and it reads the captured parameters,
            // not the fields.
            new WebRequest(this, _card.card.cardImage.url, (sprite) =>
            {
                if (currentRoom == RoomType.Trap)
                {
                    SelfButton.interactable = true;
                }
                else
                {
                    SelfButton.interactable = true;
                }

                // Enabled only when neither disableButton nor isModifier is set.
                SelfButton.enabled = !disableButton && !isModifier;

                
                CardImage.gameObject.SetActive(true);
                CardImage.sprite = sprite;

                if (isPlayerCard)
                {
                    SingletonBehaviourUI<GameplayPanel>.Instance.AddCardReady();
                }
            });
        }
        
        // Needs a non-empty slot list. Of that list, only the first slot type is shown.
        if (_card.card.equippableModifier != null && _card.card.equippableModifier.equippableSlotTypes != null && 
            _card.card.equippableModifier.equippableSlotTypes.Count > 0)
        {
            // All slot icons are cleared first because a reused widget may still show an earlier
            // card's slot, and the group is shown again after a card without one.
            EquippableModifierComponents.SetActive(true);
            HeadModifier.SetActive(false);
            LeftHandModifier.SetActive(false);
            RightHandModifier.SetActive(false);
            BothHandsModifier.SetActive(false);
            LeftFootModifier.SetActive(false);
            RightFootModifier.SetActive(false);
            BothFeetModifier.SetActive(false);
            BagModifier.SetActive(false);

            var type = _card.card.equippableModifier.equippableSlotTypes[0];

            switch (type)
            {
                case EquippableSlotType.head:
                    HeadModifier.SetActive(true);
                    break;
                case EquippableSlotType.lefthand:
                    LeftHandModifier.SetActive(true);
                    break;
                case EquippableSlotType.righthand:
                    RightHandModifier.SetActive(true);
                    break;
                case EquippableSlotType.bothhands:
                    BothHandsModifier.SetActive(true);
                    break;
                case EquippableSlotType.leftfoot:
                    LeftFootModifier.SetActive(true);
                    break;
                case EquippableSlotType.rightfoot:
                    RightFootModifier.SetActive(true);
                    break;
                case EquippableSlotType.bothfeet:
                    BothFeetModifier.SetActive(true);
                    break;
                case EquippableSlotType.bag:
                    BagModifier.SetActive(true);
                    break;
            }

            int value = _card.card.equippableModifier.value;
            // Printed with an explicit sign: 3 gives "+3", -2 gives "-" followed by 2, which reads
            // "-2", and 0 gives "0".
            EquippableCombatModifier.text = $"<color=blue>{(value > 0 ? "+" + $"{value}" : value < 0 ? "-" + $"{(value * -1)}" : "0")}</color>";

            int cost = 0;
            if (_card.card.equippableModifier.crystalCost != null)
            {
                cost = _card.card.equippableModifier.crystalCost.GetTotalCost();
            }
            EquippableCrystalCostIcon.gameObject.SetActive(cost != 0);
            // A cost of 4 shows "4", a cost of -3 shows "+3", and 0 shows an empty text with the
            // icon hidden.
            EquippableCrystalCostText.text = cost != 0 ? cost > 0 ? $"{cost}" : cost < 0 ? $"+{cost * -1}" : $"0" : "";
        }
        else
        {
            EquippableModifierComponents.SetActive(false);
        }

        // Only a card with at least one battle use shows its combat values and keeps its click.
        // Otherwise the click is disabled, and the equip cost group is shown only when an
        // equippable modifier exists.
        if (_card.card.nonEquippableModifier != null && _card.card.nonEquippableModifier.battleUses > 0)
        {
            int value =  _card.card.nonEquippableModifier.value;
            int opposingValue = _card.card.nonEquippableModifier.opposingValue;
            string result = string.Empty;
            // Shown again on a reused widget that showed a card without battle uses.
            NonEquippableCostComponents.SetActive(true);

            // Zero parts are left out. For value 2 and opposing -1 the text is a blue 2, then "/",
            // then a red -1. For value 0 and opposing 3 it is only a red 3.
            if (Mathf.Abs(value) > 0)
            {
                result += $"<color=blue>{value}</color>";
            }
            

            if (Mathf.Abs(value) > 0 && Mathf.Abs(opposingValue) > 0)
            {
                result += "/";
            }
            
            if (Mathf.Abs(opposingValue) > 0)
            {
                result += $"<color=red>{opposingValue}</color>";
            }
            NonEquippableCombatModifierText.text = result;
            
            int cost = 0;
            if (_card.card.nonEquippableModifier.crystalCost != null)
            {
                cost = _card.card.nonEquippableModifier.crystalCost.GetTotalCost();
            }
            NonEquippableCrystalIcon.gameObject.SetActive(cost != 0);
            NonEquippableCrystalCostText.text = cost != 0 ? cost > 0 ? $"{cost}" : cost < 0 ? $"+{cost * -1}" : $"0" : "";
            totalBattleUses = _card.card.nonEquippableModifier.battleUses;
            // Writes the starting use count into the uses text.
            UpdateCardBattleUses();
        }
        else
        {
            DisableClick();
            NonEquippableCostComponents.SetActive(false);
            EquippableCostComponents.SetActive(_card.card.equippableModifier != null);
        }
        
        // Builds a plain-text tooltip with one line for each fact: flavor text, combat bonus, the
        // opposing value when it is not zero, the crystal costs, and the first equip slot.
        if (Tooltip != null)
        {
            var tip = card.card.flavorText + "\n";

            if (card.card.nonEquippableModifier != null)
            {
                int value = card.card.nonEquippableModifier.value;
                int oppValue = card.card.nonEquippableModifier.opposingValue;
                tip += "Combat Bonus: "+ value + "\n";

                if (oppValue != 0)
                {
                    tip += "Opposing Value: "+oppValue+ "\n";
                }

                if (card.card.nonEquippableModifier.crystalCost != null)
                    {
                    int crystalCost = card.card.nonEquippableModifier.crystalCost.GetTotalCost();
                        tip += "Combat Crystal Cost: " + crystalCost + "\n";
                        

                    }
                }
                if (card.card.equippableModifier != null)
                {
                var value = card.card.equippableModifier.value;
                tip += "Equip Combat Bonus: " + value + "\n";

                if (card.card.equippableModifier.crystalCost != null)
                {
                    int crystalCost = card.card.equippableModifier.crystalCost.GetTotalCost();
                    tip += "Equip Crystal Cost: " + crystalCost + "\n";
                }
            }

            if (card.card.equippableModifier != null &&
                card.card.equippableModifier.equippableSlotTypes != null &&
                card.card.equippableModifier.equippableSlotTypes.Count > 0)
            {
                tip += "Equip Slot: " + card.card.equippableModifier.equippableSlotTypes[0];
            }
            Tooltip.tooltipMessage = tip;
        }

        // A trap-room card that is not the player's becomes a pick the player can click, even when
        // disableButton was set.
        if (currentRoom == RoomType.Trap)
        {
            if (!isPlayerCard)
            {
                SelfButton.enabled = true;
                SelfButton.interactable = true;
                SelfButton.onClick.AddListener(AddTrapRoomCardToPlayerDeck);
            }
        }
    }

    /// <summary>
    /// One args instance is reused for every event this card raises, so a subscriber that keeps it
    /// sees later values.
    /// </summary>
    private PlayableCardEventArgs playableCardEventArgs = new PlayableCardEventArgs();
    public class PlayableCardEventArgs : EventArgs
    {
        public PlayerCard playedCard;
        public int crystalsSpent;
    }
    
    private void AddTrapRoomCardToPlayerDeck()
    {
        // Makes a new PlayerCard for the player from the same card data and adds it to the hand
        // list in GameData.
        PlayerCard playerCard = PlayerCard.getInstance(_card.card, GameData.instance.getPlayer());
        GameData.instance.playerHandCards.Add(playerCard);
        // worldPositionStays false keeps the widget's local layout values under the hand holder.
        transform.SetParent(SingletonBehaviourUI<GameplayPanel>.Instance.PlayerCardsHolder, false);

        SingletonBehaviourUI<GameplayPanel>.Instance.OnTrapRoomMoveComplete();

        Debug.Log("Trap room card added to player hand");
        // Removes the runtime click listeners, so a second click does not add the card again.
        SelfButton.onClick.RemoveAllListeners();
        
    }
    
    private void UpdateCardBattleUses()
    {
        if (_card.card.nonEquippableModifier == null)
        {
            return;
        }
        // Shows the live battleUses value, so it updates after each decrement in OnClick.
        NonEquippableCombatUsesLeftText.text = $"{_card.card.nonEquippableModifier.battleUses}";
    }

    public void DisableClick()
    {
        SelfButton.enabled = false;
    }
    
    public void OnClick()
    {
        // Stops when the card was already played since it was enabled, or when the player's total
        // already beats the monster's. In those cases not even the sound plays.
        if (IsUsed || IsLevelAlreadyWon)
        {
            return;
        }

        SFXManager.Singleton.DrawCardButtonClickSFX();

        // Only monster rooms have any effect. The other room types play the sound and nothing
        // more.
        switch (currentRoomType)
        {
            case RoomType.Monster:
                // Needs enough crystals. With 5 crystals and a cost of 3 the card plays; with 2
                // crystals nothing happens beyond the sound. A card with no combat modifier never
                // plays.
                if (_card.card.nonEquippableModifier != null && GameData.instance.getCharacter().GetTotalCrystals() >=
                    _card.card.nonEquippableModifier.getTotalCrystalCost())
                {
                    int crystalCost = _card.card.nonEquippableModifier != null
                        ? _card.card.nonEquippableModifier.getTotalCrystalCost()
                        : 0;

                    int value = _card.card.nonEquippableModifier.value;
                    int opposingValue = _card.card.nonEquippableModifier.opposingValue;

                    // Passes the card's value and opposing value to the monster room panel.
                    SingletonBehaviourUI<MonsterRoomPanel>.Instance.EquipPlayerCard(value, opposingValue);

                    SingletonBehaviourUI<GameplayPanel>.Instance.RemoveCrystals(crystalCost);
                    SelfButton.interactable = false;
                    // Lowers the use count on the shared card data, so BattleUsesLeft and the uses
                    // text both show it. At 0, OnEndDrag refuses any more plays.
                    _card.card.nonEquippableModifier.battleUses--;
                    UpdateCardBattleUses();

                    var room = GameData.instance.getCurrentRoom();
                    
                    // Logs the play in the current room under the card id, with the crystal cost
                    // of type "All".
                    room.playerActions.Add(new PlayerAction(ActionType.cardPlayed, _card.id, new Crystal(crystalCost, "All")));

                    playableCardEventArgs.playedCard = _card;
                    playableCardEventArgs.crystalsSpent = crystalCost;
                    // Marked as used before the events fire, so handlers already see IsUsed as
                    // true.
                    IsUsed = true;
                    OnCrystalSpent?.Invoke(this, playableCardEventArgs);
                    OnCardPlayed?.Invoke(this, playableCardEventArgs);
                }

                break;
            case RoomType.Quest:
                break;
            case RoomType.Treasure:
                break;
            case RoomType.Trap:
                break;
        }
    }

    private EventSystem _eventSystem;

    private EventSystem EventSystem
    {
        get
        {
            if (_eventSystem == null)
            {
                // Caches EventSystem.current on first use and looks it up again while the cache is
                // null.
                _eventSystem = EventSystem.current;
            }
            return _eventSystem;
        }
        set { _eventSystem = value; }
    }

    private Boolean IsLevelAlreadyWon
    {
        get
        {
            // True only when the player's total is strictly greater. For example, 4 + 3 = 7
            // against 5 + 1 = 6 blocks play, while a tie at 7 still allows it.
            var playerTotalValue = GameData.instance.playerDiceNumber + GameData.instance.PlayerCardValueTotal;
            var monsterTotalValue = GameData.instance.monsterDiceNumber + GameData.instance.monsterCardValueTotal;
            if (playerTotalValue>
                monsterTotalValue)
            {
                return true;
            }

            return false;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // A card with no battle uses left is not played, whatever IsUsed says after a re-enable.
        if (IsUsed || IsLevelAlreadyWon || BattleUsesLeft <= 0)
        {
            return;
        }

        // Checks the objects under the pointer at drop time. Each object tagged "Play Card Area",
        // other than the card itself, calls OnClick. After a successful play, IsUsed makes any
        // later call return early.
        var list = eventData.hovered;
        for (var i = 0; i < list.Count; i++)
        {
            if (list[i] != gameObject && list[i].CompareTag("Play Card Area"))
            {
                OnClick();
            }
        }
    }

    /// <summary>
    /// Returns "-" for a negative value, or, when reverse is set, for a positive one. 0 gives "" in
    /// both modes. For example, (5, true) and (-5, false) both give "-".
    /// </summary>
    internal static string GetSignPrefix(int value, bool reverse)
    {
        if (reverse)
        {
            return value > 0 ? "-" : "";
        }

        return value < 0 ? "-" : "";
    }
}
