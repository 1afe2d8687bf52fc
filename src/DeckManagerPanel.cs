/*
 * Runs the deck builder screen: the player's cards appear in a grid with one tile per card type,
 * and each tile counts the copies not yet in the hand. Clicking a tile moves a copy into
 * SelectedCards, which holds at most 10 cards outside burn mode. The side panel shows either the
 * hand or the list of saved decks. Decks are kept by name in two places: GameData.instance.decks,
 * which Load fills from the server and which save and delete send back through MainMenuManager,
 * and deckBuilderSaveData, a dictionary written to a binary file with OdinSerializer. Tile counts
 * are adjusted with AddCardAmountById on each move and recomputed whenever UpdateCardsUi rebuilds
 * the grid; the rebuild also refills the consolidated map that the add handler reads. Burn mode
 * reuses the same hand, draws it as grouped tiles under burnCardsContent and has no 10-card cap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using MS.Serialization;
using MS.Utility;
using MS.UI;
using Sirenix.Utilities;
using DG.Tweening;
using InterTheDungeon;

public class DeckManagerPanel : SingletonBehaviourUI<DeckManagerPanel>
{
    /// <summary>
    /// =============================================================================
    /// ============================== Inspector Variables ==========================
    /// =============================================================================
    /// </summary>
    #region Inspector Variables
    [SerializeField] private Transform cardsContent;
    [SerializeField] private Transform sideContent;
    [SerializeField] private Transform savedDecksContent;
    [SerializeField] private TMP_Text deckCardsAmountText;

    [SerializeField] private InputField searchInputField;
    [SerializeField] private TMP_InputField deckNameTmpInputField;
    [SerializeField] private GameObject saveDeckPopup;
    [SerializeField] private GameObject loadDeckPopup;
    [SerializeField] private GameObject savedDeckElementTemplate;
    [SerializeField] private Toggle selectedToggle;

    [Tooltip("The top left button used to create and save decks")]
    [SerializeField] private Button createDeckButton;
    [SerializeField] private Button saveDeckButton;
    [SerializeField] private Button backSideButton;

    /// <summary>
    /// Prefab templates keyed by card rarity: cardsTemplatesMap serves grid and burn tiles, and
    /// selectedCardsTemplatesMap serves entries in the side list of the hand.
    /// </summary>
    public CardRarityMap cardsTemplatesMap;
    public CardRarityMap selectedCardsTemplatesMap;

    /// <summary>
    /// The hand being built, as individual card instances matched by their id. Editing the list in
    /// place (Add, Remove, Clear) skips the setter, so those callers redraw the side or burn list
    /// themselves.
    /// </summary>
    private List<PlayerCard> _selectedCards = new List<PlayerCard> { };
    public List<PlayerCard> SelectedCards
    {
        get { return _selectedCards; }
        // Only replacing the whole list redraws the side list and count text at once.
        private set
        {
            _selectedCards = value;
            UpdateSelectedCardsUi();
        }
    }

    /// <summary>
    /// Header for the deck being edited; it is shown while a deck is created or loaded and hidden
    /// on the deck list.
    /// </summary>
    [SerializeField] private SavedDeckUiElement selectedDeckUiElement;

    [SerializeField] private Button burnCardsButton;
    [SerializeField] private Transform burnCardsContent;
    [SerializeField] private FxPlayer burnCardsModeOnFx;
    [SerializeField] private FxPlayer burnCardsModeOffFx;
    #endregion  

    /// <summary>
    /// =============================================================================
    /// ============================== Public Variables =============================
    /// =============================================================================
    /// </summary>
    #region Public Variables

    public Dictionary<string, List<PlayerCard>> consolidated = new Dictionary<string, List<PlayerCard>> { };

    #endregion

    /// <summary>
    /// =============================================================================
    /// ============================== Private Variables ============================
    /// =============================================================================
    /// </summary>
    #region Private Variables
    private DOTweenAnimation _loadDeckPopupDotTweenAnimation;
    /// <summary>
    /// Animation that is played when load deck popup opened or closed
    /// </summary>
    private DOTweenAnimation LoadDeckPopupDOTweenAnimation 
    { 
        // Fetched from loadDeckPopup on first read and then cached; assigning null makes the next
        // read fetch it again.
        get 
        { 
            if (_loadDeckPopupDotTweenAnimation == null)
            {
                _loadDeckPopupDotTweenAnimation = loadDeckPopup.GetComponent<DOTweenAnimation>();
            }

            return _loadDeckPopupDotTweenAnimation; 
        }
        set
        {
            _loadDeckPopupDotTweenAnimation = value;
        }
    }
    #endregion

    /// <summary>
    /// =============================================================================
    /// ============================== Public Methods ===============================
    /// =============================================================================
    /// </summary>
    #region Public Methods
    public bool IsBurnCardsMode
    {
        // True between the burn button and the back button; it lifts the 10-card cap and makes
        // card picks redraw the burn list instead of the side list.
        get;
        private set;
    }

    /// <summary>
    /// Load only starts an asynchronous fetch, so until the server answers, or when the fetch fails,
    /// deckBuilderSaveData holds what the save file held, or is the empty store it starts as.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        deckBuilderSaveData = OdinSerializer.Load<DeckBuilderSaveData>(Sirenix.Serialization.DataFormat.Binary, deckDataSaveFileName, null, "Data") ?? deckBuilderSaveData;
        Load();
        // Shows the hand size against the fixed cap of 10 that the card-selected handler enforces.
        deckCardsAmountText.text = SelectedCards.Count.ToString() + "/" + 10.ToString();
        GameData.instance.loadingStatus.isPlayerCardsLoadingComplete = false;
        GameData.instance.loadingStatus.isPlayerCardsLoadingSuccessfully = false;
        MainMenuManager._instance.populateDeckBuilderCards();
    }

    private void OnEnable()
    {
        // Each subscription here has a matching removal in OnDisable, so the handlers are attached
        // only while the panel is enabled.
        DeckBuilderCardUi.OnDeckBuilderCardSelected += DeckBuilderCardUi_OnDeckBuilderCardSelected;
        DeckBuilderSelectedCardUi.OnSelectedCardClick += DeckBuilderSelectedCardUi_OnSelectedCardClick;
        SavedDeckUiElement.OnClicked += SavedDeckUiElement_OnClicked;
        searchInputField.onValueChanged.AddListener(SearchInputField_OnValueChanged);
        selectedToggle.onValueChanged.AddListener(SelectedToggle_OnValueChanged);
        createDeckButton.onClick.AddListener(createDeckButton_OnClick);
        // Removing first keeps this listener from being registered twice on the button.
        saveDeckButton.onClick.RemoveListener(saveDeckButton_OnClick);
        saveDeckButton.onClick.AddListener(saveDeckButton_OnClick);
        deckNameTmpInputField.onEndEdit.AddListener(deckNameInputField_OnEndEdit);
        backSideButton.onClick.AddListener(backSideButton_OnClick);
        burnCardsButton.onClick.AddListener(burnCardsButton_OnClick);

        DeckBuilderCardUi.OnSelectedCardClick += DeckBuilderCardUi_OnSelectedCardClick;
    }

    /// <summary>
    /// Takes the clicked card instance out of the hand, redraws the burn list rather than the side
    /// list, and returns one copy to the grid tile of that card type. List.Remove drops only the
    /// first entry equal to e.playerCard.
    /// </summary>
    private void DeckBuilderCardUi_OnSelectedCardClick(object sender, DeckBuilderCardUi.OnSelectedCardClickEventArgs e)
    {
        SelectedCards.Remove(e.playerCard);
        UpdateSelectedCardsToBurnUi();
        AddCardAmountById(e.playerCard.card.id, 1);
    }

    private void burnCardsButton_OnClick()
    {
        // Burn mode starts from an empty hand: the hand is cleared before the grid is rebuilt, so
        // every owned copy counts as available. The tiles are unlocked last, because UpdateCardsUi
        // ran while the back button was still hidden.
        SFXManager.Singleton.PlayButtonClickSFX();
        ClearBurnCardsContent();
        ClearSideContent();
        SelectedCards.Clear();
        UpdateCardsUi();

        backSideButton.gameObject.SetActive(true);
        IsBurnCardsMode = true;
        burnCardsModeOnFx.Play();
        ToggleCardsInteraction(true);
    }

    private void ClearBurnCardsContent()
    {
        // Destroy takes effect only at the end of the frame, so childCount stays the same and this
        // forward loop reaches every child; the other clear loops rely on the same behaviour.
        for (int i = 0; i < burnCardsContent.childCount; i++)
        {
            Destroy(burnCardsContent.GetChild(i).gameObject);
        }
    }

    private void backSideButton_OnClick()
    {
        // Leaves burn mode or deck editing. The hand stays in SelectedCards, but the grid is
        // locked and the side panel goes back to the deck list.
        SFXManager.Singleton.PlayButtonClickSFX();
        ClearBurnCardsContent();
        burnCardsModeOffFx.Play();
        IsBurnCardsMode = false;
        BackToDeckSelection();
    }

    /// <summary>
    /// Shared by the back button and deck deletion: locks the grid, hides the save button and the
    /// deck header, and redraws the side panel as the list of GameData decks.
    /// </summary>
    private void BackToDeckSelection()
    {
        ToggleCardsInteraction(false);
        ClearSideContent();

        createDeckButton.gameObject.SetActive(true);
        saveDeckButton.gameObject.SetActive(false);
        selectedDeckUiElement.gameObject.SetActive(false);
        UpdateDecksInSideContent();
        backSideButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// A typed name becomes the current deck name as soon as the edit ends, before any save, so the
    /// select toggle and delete act on that name.
    /// </summary>
    private void deckNameInputField_OnEndEdit(string deckName)
    {
        RenameDeck(deckName);
    }

    private void saveDeckButton_OnClick()
    {
        SFXManager.Singleton.PlayButtonClickSFX();
        Save();
    }

    private void createDeckButton_OnClick()
    {
        SFXManager.Singleton.PlayButtonClickSFX();
        // A new deck starts empty and unnamed; the grid counts are rebuilt without a deck loaded
        // before.
        currentLoadedDeckName = string.Empty;
        deckNameTmpInputField.text = string.Empty;
        // Cleared before UpdateCardsUi so the rebuilt grid counts every copy as available; copies
        // from the old hand need no separate return.
        SelectedCards.Clear();
        UpdateCardsUi();
        // UpdateCardsUi ran while the back button may still be hidden, which leaves its tiles
        // locked, so they are unlocked here.
        ToggleCardsInteraction(true);
        ClearSideContent();

        createDeckButton.gameObject.SetActive(false);
        saveDeckButton.gameObject.SetActive(true);
        selectedDeckUiElement.gameObject.SetActive(true);
        deckCardsAmountText.text = "0/10";
        UpdateSelectedCardsUi();

        backSideButton.gameObject.SetActive(true);
    }

    private void SelectedToggle_OnValueChanged(bool isOn)
    {
        // Only a loaded deck can be marked selected, because the flag is stored on the entry keyed
        // by currentLoadedDeckName; a typed name not yet saved has no entry.
        if(currentLoadedDeckName.IsNullOrWhitespace() || !deckBuilderSaveData.savedDecks.ContainsKey(currentLoadedDeckName))
        {
            if (isOn) Singleton<PromptPopup>.Instance.ShowMessage("No deck is loaded so you there is nothing to select!", null, null, null, null, "OK", "");
            // Setting isOn back to false fires this handler again with false, which returns here.
            selectedToggle.isOn = false;
            return;
        } 

        // The flag is kept only in the local store; ConfirmOverwrite copies it onto matching
        // GameData decks when the deck is next overwritten.
        deckBuilderSaveData.savedDecks[currentLoadedDeckName].selected = isOn;
    }

    /// <summary>
    /// Rebuilding the grid filters tiles by the search text again and recomputes every count from
    /// the current hand.
    /// </summary>
    private void SearchInputField_OnValueChanged(string searchText)
    {
        UpdateCardsUi();
    }

    /// <summary>
    /// Swaps the hand for the clicked deck's cards. Copies in the old hand go back to the grid
    /// first, then the new cards are taken off. Example: a tile at 1, with one copy in the old hand
    /// and two in the new deck, goes 1 → 2 → 0.
    /// </summary>
    private void SavedDeckUiElement_OnClicked(object sender, SavedDeckUiElement.OnClickEventArgs e)
    {
        Debug.Log("Loaded new cards from deck " + e.deckName);
        ToggleCardsInteraction(true);
        ClearSideContent();

        saveDeckButton.gameObject.SetActive(true);
        createDeckButton.gameObject.SetActive(false);
        selectedDeckUiElement.gameObject.SetActive(true);
        backSideButton.gameObject.SetActive(true);

        selectedDeckUiElement.UpdateUi(e.deck);
        currentLoadedDeckName = e.deckName;

        foreach (PlayerCard card in SelectedCards)
        {
            AddCardAmountById(card.card.id, 1);
        }
        // Assigning through the setter redraws the side list and count; copying the list means
        // later Add and Remove calls leave e.deckCards unchanged.
        SelectedCards = new List<PlayerCard>(e.deckCards);

        foreach (PlayerCard card in e.deckCards)
        {
            AddCardAmountById(card.card.id, -1);
        }

    }

    /// <summary>
    /// Removing an entry from the side list returns that copy to its grid tile.
    /// </summary>
    private void DeckBuilderSelectedCardUi_OnSelectedCardClick(object sender, DeckBuilderSelectedCardUi.DeckBuilderSelectedCardUiEventArgs e)
    {
        SelectedCards.Remove(e.card);
        UpdateSelectedCardsUi();
        AddCardAmountById(e.card.card.id, 1);
    }

    /// <summary>
    /// Adds a clicked grid card to the hand. If that instance is already in the hand, the first
    /// copy listed in consolidated for it that is not yet in the hand is added instead, and if no
    /// copy is free nothing is added.
    /// </summary>
    private void DeckBuilderCardUi_OnDeckBuilderCardSelected(object sender, DeckBuilderCardUi.DeckBuilderCardUiEventArgs e)
    {
        if (SelectedCards.Count >= 10 && !IsBurnCardsMode)
        {
            Singleton<PromptPopup>.Instance.ShowMessage("This deck is full, you have to remove a card before you can add another one.", null, null, null, null, "OK", "");
            // The tile counted the click before raising it; the refused card goes back to its count.
            ((DeckBuilderCardUi)sender).AddCardAmount(1);
            return;
        }

        bool replace = false;

        // Matching is by instance id, so at most one hand entry equals the clicked card. The loop
        // bound grows when a copy is added, but that copy never matches, because consolidated
        // lists exclude the card they are keyed by.
        for (int a = 0; a < SelectedCards.Count; a++)
        {
            if (SelectedCards[a].id.Equals(e.card.id))
            {
                replace = true;

                // consolidated was filled at the last grid rebuild, so each copy is checked
                // against the current hand. Example: rebuilt with only A1 in the hand,
                // consolidated[A1] is [A2, A3]; the first click adds A2 and the next adds A3.
                List<PlayerCard> others = consolidated[e.card.id];

                if(others != null)
                {
                    if(others.Count > 0)
                    {
                        bool handSwap = false;

                        for (int b = 0; b < others.Count && !handSwap; b++)
                        {
                            PlayerCard pc = others[b];

                            if (!inSelectedHand(pc))
                            {
                                SelectedCards.Add(others[b]);
                                handSwap = true;
                            }
                        }
                    }
                }
            }
        }

        if (!replace)
        {
            SelectedCards.Add(e.card);
        }

        // Burn mode shows the hand as grouped tiles, and normal mode shows it as the numbered side
        // list.
        if (IsBurnCardsMode)
        {
            UpdateSelectedCardsToBurnUi();
        }
        else
        {
            UpdateSelectedCardsUi();
        }
    }

    private void OnDisable()
    {
        DeckBuilderCardUi.OnDeckBuilderCardSelected -= DeckBuilderCardUi_OnDeckBuilderCardSelected;
        DeckBuilderSelectedCardUi.OnSelectedCardClick -= DeckBuilderSelectedCardUi_OnSelectedCardClick;
        SavedDeckUiElement.OnClicked -= SavedDeckUiElement_OnClicked;
        searchInputField.onValueChanged.RemoveListener(SearchInputField_OnValueChanged);
        selectedToggle.onValueChanged.RemoveListener(SelectedToggle_OnValueChanged);
        createDeckButton.onClick.RemoveListener(createDeckButton_OnClick);
        saveDeckButton.onClick.RemoveListener(saveDeckButton_OnClick);
        deckNameTmpInputField.onEndEdit.RemoveListener(deckNameInputField_OnEndEdit);
        backSideButton.onClick.RemoveListener(backSideButton_OnClick);
        burnCardsButton.onClick.RemoveListener(burnCardsButton_OnClick);

        DeckBuilderCardUi.OnSelectedCardClick -= DeckBuilderCardUi_OnSelectedCardClick;
    }

    #endregion

    /// <summary>
    /// =============================================================================
    /// ============================== Private Methods ==============================
    /// =============================================================================
    /// </summary>
    #region Private Methods
    public class DeckCardData
    {
        /// <summary>
        /// Data for one grid or burn tile: a representative card instance and the number of copies
        /// the tile shows.
        /// </summary>
        public PlayerCard playerCard;
        public int amount;

        public DeckCardData(PlayerCard playerCard, int amount)
        {
            this.playerCard = playerCard;
            this.amount = amount;
        }
    }

    /// <summary>
    /// Changes the shown count on every grid tile of the given card type (card.id, not the instance
    /// id). Tiles hidden by the search filter are not in cardsContent and are skipped; the next
    /// UpdateCardsUi recomputes their counts from the hand.
    /// </summary>
    private void AddCardAmountById(string cardId, int amount)
    {
        for (int a = 0; a < cardsContent.childCount; a++)
        {
            DeckBuilderCardUi childCard = cardsContent.GetChild(a).GetComponent<DeckBuilderCardUi>();

            if (childCard != null && childCard.Card.card.id == cardId)
            {
                childCard.AddCardAmount(amount);
            }
        }
    }

    /// <summary>
    /// Expects each child of cardsContent to carry a Button, and replaces the per-tile count check
    /// that UpdateCardsUi applies.
    /// </summary>
    public void ToggleCardsInteraction(bool toggle)
    {
        for (int i = 0; i < cardsContent.childCount; i++)
        {
            cardsContent.GetChild(i).GetComponent<Button>().interactable = toggle;
        }
    }

    /// <summary>
    /// Rebuilds the grid from the player's cards: old tiles are destroyed, consolidated is emptied
    /// and refilled, and a tile is made for each card type whose name passes the search filter.
    /// </summary>
    public void UpdateCardsUi()
    {
        ClearCardsUi();

        // A copy is passed because the consolidate step empties the list it is given.
        List<PlayerCard> allCards = new List<PlayerCard>(Singleton<PlayerStats>.Instance.PlayerCards);
        // Reset first, since ConsolidateAmountOfSameCardTypes fills it with Dictionary.Add, which
        // throws on a key already present.
        consolidated = new Dictionary<string, List<PlayerCard>> { };
        List<DeckCardData> deckCardDataList = ConsolidateAmountOfSameCardTypes(allCards);

        for (int i = 0; i < deckCardDataList.Count; i++)
        {
            if (UtilityMethods.CompareStringChars(searchInputField.text, deckCardDataList[i].playerCard.card.name))
            {
                GameObject cardButton = Instantiate(
                    cardsTemplatesMap.Map[deckCardDataList[i].playerCard.card.rarity],
                    cardsContent.position,
                    cardsContent.rotation,
                    cardsContent
                    );
                cardButton.GetComponent<DeckBuilderCardUi>().UpdateUi(deckCardDataList[i].playerCard, deckCardDataList[i].amount);
                cardButton.SetActive(true);
                // Grid cards take clicks only while a deck is created or loaded or cards are burnt
                // (the back button is shown then), and, as in the tile's own count rule, while their
                // count is at least 1.
                cardButton.GetComponent<Button>().interactable = backSideButton.gameObject.activeSelf && deckCardDataList[i].amount >= 1;
            }
        }
    }

    /// <summary>
    /// Compares instance ids, not card types, and returns false for a null or empty hand.
    /// </summary>
    private bool inSelectedHand(PlayerCard pc)
    {
        bool match = false;

        if (SelectedCards != null)
        {
            if(SelectedCards.Count > 0)
            {
                for (int a = 0; !match && a < SelectedCards.Count; a++)
                {
                    if (SelectedCards[a].id.Equals(pc.id))
                    {
                        match = true;
                    }
                }
            }
        }

        return match;
    }

    /// <summary>
    /// Ensure we only show one of a kind of card in the DeckBuilderCardUi section, regardless of the 
    /// amount of each card we have
    /// </summary>
    private List<DeckCardData> ConsolidateCardList(List<PlayerCard> playerCards)
    {
        // Counts every copy of each card type without regard to the hand. The list passed in is
        // emptied as each type is taken, so callers pass a copy. Example: [A1, B1, A2] gives (A1,
        // 2) and (B1, 1).
        List<DeckCardData> deckCards = new List<DeckCardData> { };

        List<PlayerCard> GetDuplicatesById(PlayerCard pc)
        {
            List < PlayerCard > duplicates = new List<PlayerCard> { };

            foreach (PlayerCard pc1 in playerCards)
            {
                if (pc1.card.id.Equals(pc.card.id))
                {
                    duplicates.Add(pc1);
                }
            }

            return duplicates;
        }

        void RemoveAllCardsById(string id)
        {
            for (int i = playerCards.Count - 1; i >= 0; i--)
            {
                if (playerCards[i].card.id == id)
                {
                    playerCards.RemoveAt(i);
                }
            }
        }

        // Each pass takes the first remaining card as its type's representative and removes all
        // cards of that type, so there is one pass per type.
        while (playerCards.Count > 0)
        {
            List<PlayerCard> duplicates = GetDuplicatesById(playerCards[0]);
            //We dont actually currently need the duplicates, since the amount all the duplicates will be stored in amountOfCard when we create our UI
            DeckCardData deckCardData = new DeckCardData(playerCards[0], duplicates.Count);
            deckCards.Add(deckCardData);

            RemoveAllCardsById(playerCards[0].card.id);
        }

        return deckCards;
    }

    /// <summary>
    /// This is ensure the amount we see in the deck, is the amount excluding the cards currently being used to build said deck
    /// </summary>
    private List<DeckCardData> ConsolidateAmountOfSameCardTypes(List<PlayerCard> playerCards)
    {
        // A type's count is the number of its copies not in the hand. Example: copies A1, A2, A3
        // with A2 in the hand give representative A1 the duplicates [A3] plus 1 for itself, so 2;
        // with A1 in the hand instead, the duplicates are [A2, A3] plus 0, so still 2.
        List<DeckCardData> deckCards = new List<DeckCardData> { };

        List<PlayerCard> GetDuplicatesById(PlayerCard pc)
        {
            List<PlayerCard> duplicates = new List<PlayerCard> { };

            foreach (PlayerCard pc1 in playerCards)
            {
                // Leaves out the representative copy itself and any copy already in the hand; the
                // representative is added back below unless it is in the hand.
                if (pc1.card.id.Equals(pc.card.id) && !pc.id.Equals(pc1.id) && !inSelectedHand(pc1))
                {
                    duplicates.Add(pc1);
                }
            }

            return duplicates;
        }

        void RemoveAllCardsById(string id)
        {
            for (int i = playerCards.Count - 1; i >= 0; i--)
            {
                if (playerCards[i].card.id == id)
                {
                    playerCards.RemoveAt(i);
                }
            }
        }

        while (playerCards.Count > 0)
        {
            List<PlayerCard> duplicates = GetDuplicatesById(playerCards[0]);

            // Keyed by the representative's instance id; the representative is the card
            // UpdateCardsUi gives to the tile.
            consolidated.Add(playerCards[0].id, duplicates);

            DeckCardData deckCardData = new DeckCardData(playerCards[0], (duplicates.Count + (inSelectedHand(playerCards[0]) ? 0 : 1)));
            deckCards.Add(deckCardData);

            RemoveAllCardsById(playerCards[0].card.id);
        }

        return deckCards;
    }


    /// <summary>
    /// Draws the hand under burnCardsContent as one tile per card type with its copy count, each
    /// marked IsSelected. A copy of the hand is grouped because ConsolidateCardList empties its
    /// input.
    /// </summary>
    public void UpdateSelectedCardsToBurnUi()
    {
        ClearBurnCardsContent();

        List<PlayerCard> deckCopyList = new List<PlayerCard>(SelectedCards);
        List<DeckCardData> deckCardDataList = ConsolidateCardList(deckCopyList);

        for (int i = 0; i < deckCardDataList.Count; i++)
        {
            //We need to instantiate a copy of each card in the deck to be displayed below
            DeckBuilderCardUi deckBuilderCardUi = Instantiate(
                cardsTemplatesMap.Map[deckCardDataList[i].playerCard.card.rarity],
                burnCardsContent
                )
                .GetComponent<DeckBuilderCardUi>();

            deckBuilderCardUi.UpdateUi(deckCardDataList[i].playerCard, deckCardDataList[i].amount);
            deckBuilderCardUi.IsSelected = true;
        }
    }

    public void BurnSelectedCards()
    {
        SFXManager.Singleton.PlayButtonClickSFX();
    }

    /// <summary>
    /// Updates the selected cards in the sideContent gameObject
    /// </summary>
    public void UpdateSelectedCardsUi()
    {
        // This also clears the burn list, so burn-mode callers use UpdateSelectedCardsToBurnUi
        // instead.
        ClearBurnCardsContent();
        ClearSideContent();

        for (int i = 0; i < SelectedCards.Count; i++)
        {
            //We need to instantiate a copy of each card in the deck to be displayed below
            GameObject cardUiCopy = Instantiate(selectedCardsTemplatesMap.Map[SelectedCards[i].card.rarity], sideContent.position, sideContent.rotation, sideContent);//Decided to use instantiate here instead of its built in GetCopy method inside CardUi component, because this way we can delete / clear all of the cards in the sideContent
            // Each entry gets its 1-based place in the hand.
            cardUiCopy.GetComponent<DeckBuilderSelectedCardUi>().UpdateUi(SelectedCards[i], i + 1);
            cardUiCopy.SetActive(true);
        }

        deckCardsAmountText.text = SelectedCards.Count.ToString() + "/" + 10.ToString();
    }

    /// <summary>
    /// Gets rid of all cards in the deck
    /// </summary>
    public void ClearCardsUi()
    {
        for (int a = 0; a < cardsContent.childCount; a++)
        {
            Destroy(cardsContent.GetChild(a).gameObject);
        }
    }

    /// <summary>
    /// Gets rid of all cards in the sideContent
    /// </summary>
    public void ClearSideContent()
    {
        for (int a = 0; a < sideContent.childCount; a++)
        {
            Destroy(sideContent.GetChild(a).gameObject);
        }
    }

    /// <summary>
    /// The name the select toggle and delete act on. It is set when a deck is clicked or when the
    /// name field ends an edit, cleared by create and reset, and null before any of these.
    /// </summary>
    private string currentLoadedDeckName;

    /// <summary>
    /// Lists GameData.instance.decks, the server set, so a deck kept only in the local store does
    /// not appear here; OpenLoadDeckPanel lists the local store.
    /// </summary>
    public void UpdateDecksInSideContent()
    {
        ClearSideContent();

        foreach (Deck deck in GameData.instance.decks)
        {
            Instantiate(savedDeckElementTemplate, sideContent).GetComponent<SavedDeckUiElement>().UpdateUi(deck);
        }
    }

    public void RenameDeck(string name)
    {
        currentLoadedDeckName = name;
    }

    public void OpenLoadDeckPanel()
    {
        SFXManager.Singleton.PlayButtonClickSFX();
        loadDeckPopup.SetActive(true);

        for (int a = 0; a < savedDecksContent.childCount; a++)
        {
            Destroy(savedDecksContent.GetChild(a).gameObject);
        }

        // Lists the local store, which after Load holds every server deck plus any entries found
        // only in the file.
        foreach (KeyValuePair<string, Deck> kvp in deckBuilderSaveData.savedDecks)
        {
             Instantiate(savedDeckElementTemplate, savedDecksContent.position, savedDecksContent.rotation, savedDecksContent)
                 .GetComponent<SavedDeckUiElement>()
                 .UpdateUi(kvp.Value);
        }
    }
    [Serializable]
    public class DeckBuilderSaveData
    {
        /// <summary>
        /// Keyed by deck name, so decks that share a name share one entry.
        /// </summary>
        public Dictionary<string, Deck> savedDecks = new Dictionary<string, Deck>();
    }

    private DeckBuilderSaveData deckBuilderSaveData = new DeckBuilderSaveData();
    private const string deckDataSaveFileName = "DeckBuilderSave.data";

    /// <summary>
    /// Requires a non-blank name. A name already in the local store prompts first and runs
    /// ConfirmOverwrite on Yes; a new name goes straight to ConfirmSave.
    /// </summary>
    public void Save()
    {
        if(deckNameTmpInputField.text.IsNullOrWhitespace())
        {
            Singleton<PromptPopup>.Instance.ShowMessage("You have to enter a deck name", null, null, null, null, "Ok", "");
            return;
        }

        if (deckBuilderSaveData.savedDecks.ContainsKey(deckNameTmpInputField.text))
        {
            Singleton<PromptPopup>.Instance.ShowMessage("There is already a saved deck with name " + deckNameTmpInputField.text + "\nDo you want to overwrite?",
                null, ConfirmOverwrite, null, null, "Yes", "No");
        }
        else
        {
            ConfirmSave();
        }
    }

    private void ConfirmOverwrite()
    {
        string name = deckNameTmpInputField.text;

        // A deck kept only in the local file has no GameData deck to overwrite, so it is saved as new.
        if (!GameData.instance.decks.Exists(d => name.Equals(d.name)))
        {
            ConfirmSave();
            return;
        }

        // Every GameData deck with a matching name is overwritten and sent to the server, and each
        // takes a copy of the SelectedCards list and the selected flag the toggle set on the local
        // entry.
        for(int a=0; a<GameData.instance.decks.Count; a++){
            if(name.Equals( GameData.instance.decks[a].name)){
                GameData.instance.decks[a].playerCards = new List<PlayerCard>(SelectedCards);
                GameData.instance.decks[a].selected = deckBuilderSaveData.savedDecks[name].selected;
                // A deck with an empty id is sent with POST and one with an id with PATCH.
                MainMenuManager._instance.saveDeck(GameData.instance.decks[a], string.IsNullOrEmpty(GameData.instance.decks[a].id)? RequestMethod.POST : RequestMethod.PATCH);
                SaveLocalData(GameData.instance.decks[a]);
            }
        }
    }

    private void ConfirmSave()
    {
        // Builds a new deck from the typed name and a copy of the hand and adds it to GameData
        // before sending it, so each save under a new name adds another GameData deck.
        Deck deck = new Deck(null, false, deckNameTmpInputField.text, GameData.instance.getPlayer(), new List<PlayerCard>(SelectedCards));
        GameData.instance.decks.Add(deck);

        MainMenuManager._instance.saveDeck(deck, string.IsNullOrEmpty(deck.id) ? RequestMethod.POST : RequestMethod.PATCH);
        SaveLocalData(deck);
    }

    /// <summary>
    /// Stores the deck under the text in the name field, the same name the callers put on the deck,
    /// then writes the whole store to the file.
    /// </summary>
    private void SaveLocalData(Deck deck)
    {
        deckBuilderSaveData.savedDecks[deckNameTmpInputField.text] = deck;
        OdinSerializer.Save(deckBuilderSaveData, Sirenix.Serialization.DataFormat.Binary, deckDataSaveFileName, null, "Data");
    }

    /// <summary>
    /// The callback replaces GameData.instance.decks with the parsed server list, reloads the store
    /// from the file, lays each server deck over the entry with the same name, and redraws the deck
    /// list.
    /// </summary>
    public void Load()
    {
        MainMenuManager._instance.fetchDecks((string response) => {
            print(response);

            SanitizeAPIResponse sanitizer = new SanitizeAPIResponse();
            sanitizer.sanitizePlural(response);
            GameData.instance.decks = Deck.fromJSONPlural(sanitizer.sanitizePlural(response));

            deckBuilderSaveData = OdinSerializer.Load<DeckBuilderSaveData>(Sirenix.Serialization.DataFormat.Binary, deckDataSaveFileName, null, "Data");
            // Guards against both a missing file and a store whose dictionary deserialized as
            // null.
            if (deckBuilderSaveData == null)
            {
                deckBuilderSaveData = new DeckBuilderSaveData();
            }
            else if (deckBuilderSaveData.savedDecks == null)
            {
                deckBuilderSaveData.savedDecks = new Dictionary<string, Deck>();
            }
            for (int a = 0; a < GameData.instance.decks.Count; a++)
            {
                Deck deck = GameData.instance.decks[a];
                // The server deck replaces a file entry with the same name, and file entries with
                // no server deck remain.
                deckBuilderSaveData.savedDecks[deck.name] = deck;
            }
            UpdateDecksInSideContent();
        });
    }

    /// <summary>
    /// After Yes, deletes every GameData deck with this name on the server and in memory, removes
    /// the local entry, writes the file and returns to the deck list.
    /// </summary>
    public void DeleteSavedDeck(string savedDeckName)
    {
        SFXManager.Singleton.PlayButtonClickSFX();
        Singleton<PromptPopup>.Instance.ShowMessage("Are you sure you want to delete deck: " + savedDeckName + " ?", null, () => 
        {
            //Delete the server deck version
            for (int a = GameData.instance.decks.Count - 1; a >= 0; a--)
            {
                // The loop walks backwards so RemoveAt does not skip the deck after a removed one.
                if (GameData.instance.decks[a].name == savedDeckName)
                {
                    MainMenuManager._instance.deleteDeck(GameData.instance.decks[a]);
                    GameData.instance.decks.RemoveAt(a);
                }
            }

            deckBuilderSaveData.savedDecks.Remove(savedDeckName);

            OdinSerializer.Save(deckBuilderSaveData, Sirenix.Serialization.DataFormat.Binary, deckDataSaveFileName, null, "Data");           
            BackToDeckSelection();
        }, null, null, "Yes", "No");
    }

    /// <summary>
    /// Acts on currentLoadedDeckName, which can be a typed name with no saved deck; in that case
    /// nothing matches, and only the prompt and the file write happen.
    /// </summary>
    public void DeleteSavedDeck()
    {
        if (currentLoadedDeckName.IsNullOrWhitespace())
        {
            Singleton<PromptPopup>.Instance.ShowMessage("Nothing to delete! You have to load a deck first", null, null, null, null, "Ok", "");
        }
        else
        {
            DeleteSavedDeck(currentLoadedDeckName);
        }
    }

    public void ResetAllData()
    {
        SFXManager.Singleton.PlayButtonClickSFX();
        Singleton<PromptPopup>.Instance.ShowMessage("Are you sure you want to delete deck data?", null, () => 
        {
            currentLoadedDeckName = string.Empty;
            // The hand is cleared in place, so the UpdateSelectedCardsUi call below redraws it;
            // UpdateCardsUi runs first so the grid counts every copy again.
            SelectedCards.Clear();
            deckBuilderSaveData.savedDecks.Clear();
            // The server decks are deleted too, as deleting a deck does, so the next load does not bring them back.
            GameData.instance.decks.ForEach(MainMenuManager._instance.deleteDeck);
            GameData.instance.decks.Clear();
            UpdateCardsUi();
            UpdateSelectedCardsUi();
            // The cleared store is written to the save file, as deleting a deck does.
            OdinSerializer.Save(deckBuilderSaveData, Sirenix.Serialization.DataFormat.Binary, deckDataSaveFileName, null, "Data");
        }, null, null, "Yes", "No");
    }

    /// <summary>
    /// Returns to the character selection panel and hides this one.
    /// </summary>
    public void CloseDeckManager()
    {
        SFXManager.Singleton.PlayButtonClickSFX();
        SingletonBehaviourUI<CharacterSelectionPanel>.Show();
        SingletonBehaviourUI<DeckManagerPanel>.Hide();
    }
    #endregion
}
