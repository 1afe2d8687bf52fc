/*
 * Shows one row of the selected-cards list with the card name and its position. A click routed
 * through the base class's OnClick raises a static event that carries the card from the last
 * UpdateUi call.
 */
using System;
using TMPro;
using MS.UI;
using UnityEngine;
using UnityEngine.UI;

public class DeckBuilderSelectedCardUi : Base_ButtonUi
{
    [SerializeField]
    private Text nameText;
    [SerializeField]
    private Text indexText;

    public static event EventHandler<DeckBuilderSelectedCardUiEventArgs> OnSelectedCardClick;
    public PlayerCard Card { get; private set; } 
    public class DeckBuilderSelectedCardUiEventArgs : EventArgs
    {
        public PlayerCard card;
    }
    /// <summary>
    /// Reused for every click on this row, so handlers that keep it see later values.
    /// </summary>
    DeckBuilderSelectedCardUiEventArgs deckBuilderSelectedCardUiEventArgs = new DeckBuilderSelectedCardUiEventArgs();
    protected override void OnClick()
    {
        deckBuilderSelectedCardUiEventArgs.card = this.Card;

        OnSelectedCardClick?.Invoke(this, deckBuilderSelectedCardUiEventArgs);
    }

    /// <summary>
    /// Index is shown as given. Card and card.card must not be null.
    /// </summary>
    public void UpdateUi(PlayerCard card, int index)
    {
        this.Card = card;
        nameText.text = card.card.name;
        indexText.text = index.ToString();
    }
}
