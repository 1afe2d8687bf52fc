/*
 * Fills a card view's widgets from a Card: the name text, an image downloaded from a URL, an
 * equip-slot marker, the power and crystal-cost labels, and a tooltip summary. UpdateUi is the
 * entry point. It stores the card in Card and then works through each section in turn, skipping
 * most widgets whose references are left unassigned. On monster cards the card's own power value
 * is coloured red instead of blue. The image is hidden first and shown again only when the
 * download callback delivers a sprite. OnEnable plays the spawn effect each time the view is
 * enabled.
 */
using MS.Utility;
using UnityEngine;
using UnityEngine.UI;

public class CardUiBase : MonoBehaviour
{
    public Text cardNameText;

    public Image cardImage;

    public GameObject powerComponents;
    public Text powerCountText;

    public GameObject costComponents;
    public Text costCountText;
    public GameObject crystalImage;

    public GameObject equippableModifierComponents;
    public GameObject headModifier;
    public GameObject leftHandModifier;
    public GameObject rightHandModifier;
    public GameObject bothHandsModifier;
    public GameObject leftFootModifier;
    public GameObject rightFootModifier;
    public GameObject bothFeetModifier;
    public GameObject bagModifier;
    

    /// <summary>
    /// Played from OnEnable, so the effect runs every time the card view is re-enabled, not only
    /// when it is first created.
    /// </summary>
    [SerializeField] private FxPlayer spawnFx;
    
    private MS.Tooltip.Tooltip _tooltip;
    
    /// <summary>
    /// Looked up lazily and cached once found; while no tooltip is attached, UpdateUi skips the
    /// whole tooltip section.
    /// </summary>
    public MS.Tooltip.Tooltip Tooltip
    {
        get
        {
            if (_tooltip == null)
            {
                _tooltip = GetComponent<MS.Tooltip.Tooltip>();
            }

            return _tooltip;
        }
        private set => _tooltip = value;
    }

    
    protected virtual void OnEnable()
    {
        spawnFx.Play();
    }

    /// <summary>
    /// Holds the card last passed to UpdateUi; a null argument leaves it unchanged.
    /// </summary>
    public Card Card {get; private set; }

    public void UpdateUi(Card card, bool isMonsterCard = false)
    {
        // A null card logs an error and returns before anything, including Card, is changed.
        if (card == null)
        {
            Debug.LogError("Card was null, this should never happen");
            return;
        }

            Card = card;
            
        if (card != null)
        {
            cardNameText.text = card.name;
        }

        if (cardImage != null)
        {
            // Hidden before any request starts, so the previous card's sprite is not left on
            // screen while a new one loads or when this card has no image URL.
            cardImage.gameObject.SetActive(false);

            if (card.cardImage != null && !string.IsNullOrWhiteSpace(card.cardImage.url))
            {
                Debug.Log("Image downloading");
                // The lambda passed here shows the image and assigns the sprite when the request
                // calls it back with the download.
                new WebRequest(this, card.cardImage.url, (sprite) =>
                {
                    cardImage.gameObject.SetActive(true);
                    cardImage.sprite = sprite;
                    
                    Debug.Log("Image downloading completed");
                }, null);
            }
        }

        //Combat UI

        if (card.equippableModifier != null && card.equippableModifier.equippableSlotTypes != null && card.equippableModifier.equippableSlotTypes.Count > 0)
        {
            // Only the first slot type is shown. Slot markers are only switched on here, never
            // off; the group is switched back on after a card without one.
            if (equippableModifierComponents != null)
                equippableModifierComponents.SetActive(true);
            // Example: slot types [bothhands, bag] switch on only bothHandsModifier.
            EquippableSlotType slotType = card.equippableModifier.equippableSlotTypes[0];
            switch (slotType)
            {
                case EquippableSlotType.head:
                    if (headModifier != null)
                        headModifier.SetActive(true);
                    break;
                case EquippableSlotType.lefthand:
                    if (leftHandModifier != null)
                        leftHandModifier.SetActive(true);
                    break;
                case EquippableSlotType.righthand:
                    if (rightHandModifier != null)
                        rightHandModifier.SetActive(true);
                    break;
                case EquippableSlotType.bothhands:
                    if (bothHandsModifier != null)
                        bothHandsModifier.SetActive(true);
                    break;
                case EquippableSlotType.leftfoot:
                    if (leftFootModifier != null)
                        leftFootModifier.SetActive(true);
                    break;
                case EquippableSlotType.rightfoot:
                    if (rightFootModifier != null)
                        rightFootModifier.SetActive(true);
                    break;
                case EquippableSlotType.bothfeet:
                    if (bothFeetModifier != null)
                        bothFeetModifier.SetActive(true);
                    break;
                case EquippableSlotType.bag:
                    if (bagModifier != null)
                        bagModifier.SetActive(true);
                    break;
            }
        }
        else
        {
            if (equippableModifierComponents != null)
                equippableModifierComponents.SetActive(false);
        }

        // Power and cost labels appear only for a non-equippable modifier with at least one battle
        // use. Otherwise power is hidden, and the cost group follows whether the card has an
        // equippable modifier.
        if (card.nonEquippableModifier != null && card.nonEquippableModifier.battleUses > 0)
        {
            int value = card.nonEquippableModifier.value;

            // The card's own value is red on monster cards and blue otherwise; the opposing value
            // below is always red.
            string colorizeCls() => isMonsterCard ? "<color=red>" : "<color=blue>";

            if (powerComponents != null)
                powerComponents.SetActive(true);

            if (powerCountText != null)
            {
                int opposingValue = card.nonEquippableModifier.opposingValue;
                string powerText = string.Empty;

                // Mathf.Abs(x) > 0 holds exactly when x is non-zero. Example: value 3 and
                // opposingValue -2 on a player card give
                // "<color=blue>3</color>/<color=red>-2</color>"; with value 0, both the first part
                // and the slash are dropped.
                if (Mathf.Abs(value) > 0)
                {
                    powerText += colorizeCls() + value + "</color>";
                }

                if (Mathf.Abs(value) > 0 && Mathf.Abs(opposingValue) > 0)
                {
                    powerText += "/";
                }

                if (Mathf.Abs(opposingValue) > 0)
                {
                    powerText += "<color=red>" + opposingValue + "</color>";
                }

                powerCountText.text = powerText;
            }

            // Stays 0 when there is no crystal cost object, which hides the count and the crystal
            // icon below.
            var crystalCost = 0;
            if (card?.nonEquippableModifier?.crystalCost != null)
            {
                crystalCost = card.nonEquippableModifier.crystalCost.GetTotalCost();
            }
            
            if (costCountText != null)
            {
                // Negative totals are shown as their magnitude, for example -3 becomes "3"; the
                // icon and the count are then made visible only when the total is above zero.
                costCountText.text = crystalCost > 0 ? crystalCost.ToString() : crystalCost < 0 ? (crystalCost * -1).ToString():"0";

                crystalImage.gameObject.SetActive(crystalCost > 0);
                    costCountText.gameObject.SetActive(crystalCost > 0);
            }
        }
        else
        {
            if (powerComponents != null)
                powerComponents.SetActive(false);
          
            // The cost group is toggled only in this branch; when the power branch runs,
            // costComponents keeps whatever state it had before.
            if (costComponents != null)
                costComponents.SetActive(card.equippableModifier != null);
        }


        if (Tooltip != null)
        {
            // The text is rebuilt from scratch on every call: flavour text, then combat values,
            // then equip values and slot. Each part ends in a newline except the slot line.
            var tooltipMessage = card.flavorText + "\n";
            
            //Combat Ui
            if (card.nonEquippableModifier != null)
            {
                var value = card.nonEquippableModifier.value;
                var opposingValue = card.nonEquippableModifier.opposingValue;
                tooltipMessage += ("Combat Bonus: " + value + "\n");

                // The opposing value is listed only when it is non-zero, while the combat bonus is
                // listed even when it is zero.
                if (opposingValue != 0)
                {
                    tooltipMessage += ("Opposing Value: " + opposingValue + "\n");
                }

                if (card.nonEquippableModifier.crystalCost != null)
                {
                    var totalCost = card.nonEquippableModifier.crystalCost.GetTotalCost();
                    tooltipMessage += ("Combat Crystal Cost: " + totalCost + "\n");
                }
            }
            
            //Combat for Equippable, i.e. weapons/armors
            if (card.equippableModifier != null)
            {
                var value = card.equippableModifier.value;
                tooltipMessage += ("Equip Combat Bonus: " + value + "\n");
                
                if (card.equippableModifier.crystalCost != null)
                {
                    tooltipMessage += ("Equip Crystal Cost: " + card.equippableModifier.crystalCost.GetTotalCost() + "\n");
                }
            }

            // As with the slot marker, only the first slot type is named, by the enum member's
            // name.
            if (card.equippableModifier != null && card.equippableModifier.equippableSlotTypes != null && card.equippableModifier.equippableSlotTypes.Count > 0)
            {
                tooltipMessage += "Equip Slot: " + card.equippableModifier.equippableSlotTypes[0];
            }

            Tooltip.tooltipMessage = tooltipMessage;
        }                        

        Debug.Log("Card Ui Update completed");
    }
}
