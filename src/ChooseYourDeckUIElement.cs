/*
 * Represents one selectable deck in a deck-choice list. Initialize stores the deck and shows its
 * name, and a click on the sibling Button records that deck as the selection. The listener is
 * added in OnEnable and removed in OnDisable, so it is attached once per enable. A click also
 * marks the player's initial hand as loaded and successful, then raises the static OnDeckSelected
 * event with the deck.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[HelpURL("")]
[RequireComponent(typeof(SelectionHighlight))]
public class ChooseYourDeckUiElement : MonoBehaviour
{
    
    [SerializeField] private TMP_Text deckNameText;

    private SelectionHighlight _selectionHighlight;
    private Button _button;
    /// <summary>
    /// One args object is reused for every click, so a handler that keeps it will see its deck
    /// replaced by later clicks.
    /// </summary>
    private OnDeckSelectedEventArgs onDeckSelectedEventArgs = new OnDeckSelectedEventArgs();
    
    public class OnDeckSelectedEventArgs : System.EventArgs
    {
        public Deck deck;
    }

    public static event System.EventHandler<OnDeckSelectedEventArgs> OnDeckSelected;
    
    
    public SelectionHighlight SelectionHighlight
    {
        get
        {
            if (_selectionHighlight == null)
            {
                _selectionHighlight = GetComponent<SelectionHighlight>();
            }

            return _selectionHighlight;
        }
        private set => _selectionHighlight = value;
    }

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
        private set => _button = value;
    }

    public Deck Deck { get; private set; }

    private void OnEnable()
    {
        Button.onClick.AddListener(Button_OnClick);
    }


    private void Button_OnClick()
    {
        onDeckSelectedEventArgs.deck = Deck;
        
        CharacterSelectionManager.Instance.selectedDeck = Deck;
        GameData.instance.loadingStatus.isPlayerInitialHandLoadingComplete = true;
        GameData.instance.loadingStatus.isPlayerInitialHandLoadedSuccessfully = true;
        OnDeckSelected?.Invoke(this,onDeckSelectedEventArgs);
        
        
    }
    

    private void OnDisable()
    {
        Button.onClick.RemoveListener(Button_OnClick);
    }

    public void Initialize(Deck deck)
    {
        Deck = deck;
        deckNameText.text = deck.name;
    }
}
