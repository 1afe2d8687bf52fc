/*
 * Shows a single trap card and labels what the player must do with it. PrepareTrap clears the card
 * holder, builds a card frame chosen by rarity from Resources for the first trap card, and makes
 * that frame the selected card. It then sets the heading from the card's first special ability.
 * The holder and the heading are found by child index the first time they are used and then
 * cached. Only the replaceCard ability raises OnCardCollected, with the trap card as the payload.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TrapRoomPanel : SingletonBehaviourUI<TrapRoomPanel>
{
    #region Event Args
    /// <summary>
    /// One args instance is reused for every raise, so the next trap overwrites collectedCard.
    /// </summary>
    OnCardCollectedEventArgs onCardCollectedEventArgs = new OnCardCollectedEventArgs();

    public class OnCardCollectedEventArgs : EventArgs
    {
        public PlayerCard collectedCard;
    }

    public static event EventHandler<OnCardCollectedEventArgs> OnCardCollected;
    #endregion
    
    Transform _trapCardHolder;
    
    public Transform TrapCardHolder
    {
        get
        {
            if (_trapCardHolder == null)
            {
                // Takes the first child of the panel's first child and caches it after the first
                // lookup.
                _trapCardHolder = transform.GetChild(0).GetChild(0);
            }
            return _trapCardHolder;
        }
    }
    
    Text _headingTxt;

    public Text HeadingText
    {
        get
        {
            if (_headingTxt == null)
            {
                // Takes the panel's second child, which must carry a Text component.
                _headingTxt = transform.GetChild(1).GetComponent<Text>();
            }
            return _headingTxt;
        }
    }

    public List<PlayableCard> generatedCards { get; private set; }

    public PlayableCard selectedCard { get; set; }

    public void PrepareTrap(List<PlayerCard> trapCards)
    {
        // Destroy takes effect at the end of the frame, so the old cards are still children while
        // the new frame is added below.
        for (int i = TrapCardHolder.childCount - 1; i >= 0; i--)
        {
            Destroy(TrapCardHolder.GetChild(i).gameObject);
        }
        if (generatedCards == null) generatedCards = new List<PlayableCard>();
        generatedCards.Clear();

        // Only trapCards[0] is used, so an empty list throws here. The prefab name ends with the
        // lower-cased rarity, so a rarity named Rare would load Prefabs/UI/Items/Card-Frame-rare.
        GameObject frame = Instantiate(Resources.Load("Prefabs/UI/Items/Card-Frame-" + trapCards[0].card.rarity.ToString().ToLower()), TrapCardHolder) as GameObject;
        frame.GetComponent<PlayableCard>().Prepare(trapCards[0], false, RoomType.Trap);
        generatedCards.Add(frame.GetComponent<PlayableCard>());
        selectedCard = generatedCards[0];

        // Reads the first special ability, so a trap card without one throws. The divide, drawCard
        // and multiply abilities leave the heading as it was.
        switch (trapCards[0].card.specialAbilities[0].type)
        {
            case SpecialAbilityTypes.discardCard:
                HeadingText.text = "Select a card to discard";
                break;
            case SpecialAbilityTypes.knockoutModifier:
                HeadingText.text = "Trap Room - Select card to move next";
                break;
            case SpecialAbilityTypes.lootPercentModifier:
                HeadingText.text = "Trap Room - Select card to move next";
                break;
            case SpecialAbilityTypes.replaceCard:
                {
                    HeadingText.text = "Select a card to replace";
                    onCardCollectedEventArgs.collectedCard = selectedCard._card;
                    OnCardCollected?.Invoke(this, onCardCollectedEventArgs);
                    break;
                }
            case SpecialAbilityTypes.divide:
            case SpecialAbilityTypes.drawCard:
            case SpecialAbilityTypes.multiply:
                break;

        }
    }
}
