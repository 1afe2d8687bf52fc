/*
 * Shows one player card in the deck builder and lets the player pick copies of it by clicking.
 * UpdateUi fills the name, image, equip-slot marker, battle bonus, crystal cost, tooltip and copy
 * count from a PlayerCard. Each pointer-down on an interactable card plays a sound and takes one
 * from Amount. It then raises one of two static events, chosen by IsSelected, and refreshes the
 * count label and button state. UpdateUi has to run before any click so that Card is set. Every
 * instance shares the two static events, and each instance reuses its own event-args objects.
 */
using MS.Tooltip;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DeckBuilderCardUi : MonoBehaviour, IPointerDownHandler
{
    [SerializeField]
    private Text cardNameText;
    [SerializeField]
    private Image cardImage;

    [SerializeField]
    private GameObject powerComponents;
    [SerializeField]
    private Text powerCountText;

    [SerializeField]
    private GameObject costComponents;
    [SerializeField]
    private Text costCountText;

    /// <summary>
    /// Parent of the slot markers below. It is hidden when the card has no equip slot types.
    /// </summary>
    [SerializeField]
    private GameObject equippableModifierComponents;
    /// <summary>
    /// UpdateUi only switches slot markers on and never switches them off, so at most the marker
    /// for the first slot type is turned on by one call.
    /// </summary>
    [SerializeField]
    private GameObject headModifier;
    [SerializeField]
    private GameObject leftHandModifier;
    [SerializeField]
    private GameObject rightHandModifier;
    [SerializeField]
    private GameObject bothHandsModifier;
    [SerializeField]
    private GameObject leftFootModifier;
    [SerializeField]
    private GameObject rightFootModifier;
    [SerializeField]
    private GameObject bothFeetModifier;
    [SerializeField]
    private GameObject bagModifier;

    [SerializeField]
    private TMP_Text cardAmountText;
    /// <summary>
    /// Static, so one subscription hears clicks from every card. It is raised when a card with
    /// IsSelected false is clicked.
    /// </summary>
    public static event EventHandler<DeckBuilderCardUiEventArgs> OnDeckBuilderCardSelected;
    private Button _button;
    /// <summary>
    /// Taken lazily from the same GameObject. The click guard and UpdateAmountGraphic both read it.
    /// </summary>
    public Button Button
    {
        get
        {
            if (_button == null)
            {
                _button = GetComponent<Button>();
            }
            return _button;
        }
        private set
        {
            _button = value;
        }
    }
    public PlayerCard Card { get; private set; }
    /// <summary>
    /// Decides which static event a click raises. Nothing in this class sets it.
    /// </summary>
    public bool IsSelected { get; set; }
    public class DeckBuilderCardUiEventArgs : EventArgs
    {
        public PlayerCard card;
    }
    /// <summary>
    /// The same args object is refilled on each click, so a handler that stores it will see it
    /// change later.
    /// </summary>
    DeckBuilderCardUiEventArgs deckBuilderCardUiEventArgs = new DeckBuilderCardUiEventArgs();

    Tooltip _tooltip;
    /// <summary>
    /// Taken lazily from the same GameObject. When there is none, UpdateUi skips building tooltip
    /// text.
    /// </summary>
    public Tooltip Tooltip
    {
        get
        {
            if (_tooltip == null)
            {
                _tooltip = GetComponent<Tooltip>();
            }
            return _tooltip;
        }
        private set
        {
            _tooltip = value;
        }
    }
    /// <summary>
    /// Copies still available to pick. UpdateUi, the Add/Decrease/Set methods and each click change
    /// it.
    /// </summary>
    public int Amount { get; private set; }

    /// <summary>
    /// Fills every view part from the card in turn. Optional references are null-checked, while
    /// card.card is read without a check from the image step onward.
    /// </summary>
    public void UpdateUi(PlayerCard card, int amountOfCards = 0)
    {
        Debug.Log("Card id: " + card.id + " amount is " + amountOfCards);

        this.Card = card;
        this.Amount = amountOfCards;

        if(cardAmountText != null)
        {
            cardAmountText.text = amountOfCards.ToString();
            // The label is visible only for two or more copies. For example, 1 hides it and 3
            // shows "3".
            cardAmountText.gameObject.SetActive(amountOfCards > 1 ? true : false);
        }

        if (card != null)
        {
            cardNameText.text = card.card.name;
        }

        if(cardImage != null)
        {
            // The image stays hidden until the request callback hands back a sprite.
            cardImage.gameObject.SetActive(false);
            new WebRequest(this,card.card.cardImage.url, (sprite) =>
            {
                cardImage.gameObject.SetActive(true);
                cardImage.sprite = sprite;
            }, null);
        }

        // Gives the sign prefix for a number, and reverse flips it for costs. For example, (3,
        // false) gives "+", (3, true) gives "-", (-2, true) gives "+" and 0 gives "".
        string GetSymbol(int value, bool reverse)
        {
            if(reverse)
            {
                if(value > 0)
                {
                    return "-";
                }
                else if(value < 0)
                {
                    return "+";
                }
                else
                {
                    return "";
                }
            }
            else
            {
                if (value > 0)
                {
                    return "+";
                }
                else if (value < 0)
                {
                    return "-";
                }
                else
                {
                    return "";
                }
            }    
        }

        if (card.card.equippableModifier != null && card.card.equippableModifier.equippableSlotTypes != null 
            && card.card.equippableModifier.equippableSlotTypes.Count > 0)
        {
            // Only the first listed slot type picks a marker. The tooltip uses the same entry.
            var slotType = card.card.equippableModifier.equippableSlotTypes[0];

            switch (slotType)
            {
                case EquippableSlotType.head:
                    if (headModifier != null)
                    {
                        headModifier.SetActive(true);
                    }
                    break;

                case EquippableSlotType.lefthand:
                    if (leftHandModifier != null)
                    {
                        leftHandModifier.SetActive(true);
                    }
                    break;                                   

                case EquippableSlotType.righthand:
                    if (rightHandModifier != null)
                    {
                        rightHandModifier.SetActive(true);
                    }
                    break;

                case EquippableSlotType.bothhands:
                    if (bothHandsModifier != null)
                    {
                        bothHandsModifier.SetActive(true);
                    }
                    break;

                case EquippableSlotType.leftfoot:
                    if (leftFootModifier != null)
                    {
                        leftFootModifier.SetActive(true);
                    }
                    break;

                case EquippableSlotType.rightfoot:
                    if (rightFootModifier != null)
                    {
                        rightFootModifier.SetActive(true);
                    }
                    break;

                case EquippableSlotType.bothfeet:
                    if (bothFeetModifier != null)
                    {
                        bothFeetModifier.SetActive(true);
                    }
                    break;
                case EquippableSlotType.bag:
                    if (bagModifier != null)
                    {
                        bagModifier.SetActive(true);
                    }
                    break;
            }
        }
        else
        {
            if(equippableModifierComponents != null)
            {
                equippableModifierComponents.SetActive(false);
            }
        }

        // Battle bonus and cost are filled in only when the non-equippable modifier has at least
        // one battle use left.
        if (card.card.nonEquippableModifier != null && card.card.nonEquippableModifier.battleUses > 0)
        {
            int value = card.card.nonEquippableModifier.value;
            if (powerCountText != null)
            {
                int opponentValue = card.card.nonEquippableModifier.opposingValue;

                string battlebonusText = string.Empty;

                // Each side of "bonus/opposing" appears only when non-zero. For example value 3
                // and opposing -2 give a blue "+3", then "/", then a red "-2".
                if (Mathf.Abs(value) > 0)
                {
                    battlebonusText += "<color=blue>" + GetSymbol(value, false) + Mathf.Abs(value) + "</color>";
                }

                if (Mathf.Abs(value) > 0 && Mathf.Abs(opponentValue) > 0)
                {
                    battlebonusText += "/";
                }

                if (Mathf.Abs(opponentValue) > 0)
                {
                    battlebonusText += "<color=red>" + GetSymbol(opponentValue, false) + Mathf.Abs(opponentValue) + "</color>";
                }

                powerCountText.text = battlebonusText;
            }

            // Stays 0 when there is no crystal cost, and then shows as "0".
            int totalCost = 0;
            if (card.card.nonEquippableModifier.crystalCost != null && card != null)
            {
                
                totalCost = card.card.nonEquippableModifier.crystalCost.GetTotalCost();
            }

            if(costCountText != null)
            {
                // Cost is shown with its sign reversed. A total of 4 shows "-4", -4 shows "+4" and
                // 0 shows "0".
                costCountText.text = totalCost > 0 ? "-" + totalCost : totalCost < 0 ? "+" + (totalCost * -1) : "0";
            }


        }
        else
        {
            // In this branch the power group is hidden and the cost group is kept only for
            // equippable cards. costCountText is not written here.
            if(powerComponents != null)
            {
                powerComponents.SetActive(false);
            }

            if(costComponents != null)
            {
                costComponents.SetActive(card.card.equippableModifier != null ? true : false);
            }  
        }
      
        if (Tooltip != null)
        {
            // The tooltip starts with the flavour text and adds one line per value of each
            // modifier that exists. Cost lines use reversed signs like the card face.
            string tooltip = card.card.flavorText + "\n";

            if (card.card.nonEquippableModifier != null)
            {
                int value = card.card.nonEquippableModifier.value;

                tooltip += "Combat Bonus: " + GetSymbol(value, false) + Mathf.Abs(value) + "\n";

                if (card.card.nonEquippableModifier.crystalCost != null)
                {
                    int totalCost = card.card.nonEquippableModifier.crystalCost.GetTotalCost();
                    // For example, a total cost of 2 gives "Combat Crystal Cost: -2" and a total
                    // cost of -1 gives "+1".
                    tooltip += "Combat Crystal Cost: " + GetSymbol(totalCost, true) + Mathf.Abs(totalCost) + "\n";                   
                }                
            }

            if (card.card.equippableModifier != null)
            {
                int value = card.card.equippableModifier.value;
                tooltip += "Equip Combat Bonus: " + GetSymbol(value, false) + Mathf.Abs(value) + "\n";

                if (card.card.equippableModifier.crystalCost != null)
                {
                    int totalCost = card.card.equippableModifier.crystalCost.GetTotalCost();
                    tooltip += "Equip Crystal Cost: " + GetSymbol(totalCost, true) + Mathf.Abs(totalCost) + "\n";
                }
            }

            if (card.card.equippableModifier != null && card.card.equippableModifier.equippableSlotTypes != null
                && card.card.equippableModifier.equippableSlotTypes.Count > 0)
            {
                // The slot is written as the enum member name, with no trailing newline.
                tooltip += "Equip Slot: " + card.card.equippableModifier.equippableSlotTypes[0];
            }
            Tooltip.tooltipMessage = tooltip;
        }       
    }

    /// <summary>
    /// Add, Decrease and Set all change Amount and then refresh the label and the button. Amount
    /// has no lower bound, and any value below 1 disables the button.
    /// </summary>
    public void AddCardAmount(int amount)
    {
        Amount += amount;
        UpdateAmountGraphic();
    }

    public void DecreaseCardAmount(int amount)
    {
        Amount -= amount;
        UpdateAmountGraphic();
    }

    public void SetCardAmount(int amount)
    {
        Amount = amount;
        UpdateAmountGraphic();
    }

    /// <summary>
    /// Static, raised when a card with IsSelected true is clicked.
    /// </summary>
    public static event EventHandler<OnSelectedCardClickEventArgs> OnSelectedCardClick;
    public class OnSelectedCardClickEventArgs : EventArgs
    {
        public PlayerCard playerCard;
    }
    OnSelectedCardClickEventArgs onSelectedCardClickEventArgs = new OnSelectedCardClickEventArgs();
    /// <summary>
    /// Clicks are ignored while the button is not interactable, which happens once Amount has
    /// dropped below 1. Amount goes down before the event fires, so handlers read the new count.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        if(Button.interactable == false)
        {
            return;
        }

        SFXManager.Singleton.DrawCardButtonClickSFX();
        Amount--;
        if (IsSelected)
        {
            onSelectedCardClickEventArgs.playerCard = this.Card;
            OnSelectedCardClick?.Invoke(this, onSelectedCardClickEventArgs);
        }
        else
        {
            deckBuilderCardUiEventArgs.card = this.Card;
            OnDeckBuilderCardSelected?.Invoke(this, deckBuilderCardUiEventArgs);
        }

        UpdateAmountGraphic();
    }

    private void UpdateAmountGraphic()
    {
        cardAmountText.text = Amount.ToString();
        // For example, a click at Amount 1 leaves 0, which disables the button, so the guard above
        // drops later clicks.
        Button.interactable = Amount >= 1 ? true : false;
    }
}
