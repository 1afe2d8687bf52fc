/*
 * A list entry for one saved Deck. UpdateUi stores the deck, its card list and its name, and
 * writes the name into whichever of the input field and the text label are assigned. A click
 * raises the static OnClicked event with those three values.
 */
using System;
using System.Collections.Generic;
using MS.UI;
using TMPro;
using UnityEngine;

public class SavedDeckUiElement : Base_ButtonUi
{
    [SerializeField] private TMP_InputField nameInputField;
    [SerializeField] private TMP_Text nameText;

    public List<PlayerCard> Cards { get; private set; }
    public string DeckName { get; private set; }
    public Deck Deck { get; private set; }


    /// <summary>
    /// One args instance is reused for every click, so a subscriber that keeps it sees later
    /// values.
    /// </summary>
    private OnClickEventArgs onClickEventArgs = new OnClickEventArgs();
    public static event EventHandler<OnClickEventArgs> OnClicked;
    public class OnClickEventArgs : EventArgs
    {
        public string deckName;
        public List<PlayerCard> deckCards;
        public Deck deck;
    }
    
    protected override void OnClick()
    {
        onClickEventArgs.deckCards = Cards;
        onClickEventArgs.deckName = DeckName;
        onClickEventArgs.deck = Deck;
        OnClicked?.Invoke(this, onClickEventArgs);
    }

    public void UpdateUi(Deck deck)
    {
        Deck = deck;
        Cards = deck.playerCards;
        DeckName = deck.name;
        if (nameInputField != null) nameInputField.text = DeckName;
        if (nameText != null) nameText.text = DeckName;
    }
}
