/*
 * Drives the character selection screen, where the player picks a character and a deck before
 * entering a dungeon or quest. A rebuild clears both lists and then runs a coroutine. The
 * coroutine adds one UI element per character, either from the stored list or from a fetch
 * callback. It then waits for the player data to load, requests the decks and builds the deck
 * list. Selection events from the character and deck elements update `IsCharacterSelected`, and
 * the enter button appears only once both a character and a deck are chosen.
 */
using Newtonsoft.Json;
using Sirenix.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CharacterSelectionPanel : SingletonBehaviourUI<CharacterSelectionPanel>
{
    [SerializeField] Transform content;
    [SerializeField] GameObject characterSelectionUiElement;
    [SerializeField] Dropdown filterDropdown;
    [SerializeField] Dropdown sortDropdown;
    [SerializeField] GameObject detailPopup;
    [SerializeField] CanvasGroup characterSelectionPanelCanvasGroup;
    [SerializeField] GameObject chooseDeckTemplate;
    [SerializeField] Transform chooseDeckContent;
    [SerializeField] Button enterDungeonButton;
    [SerializeField] Button backButton;
    [SerializeField] Button mainMenuButton;

    [SerializeField] HighlightGroupManager chooseDeckHighlightGroupManager;
    [SerializeField] HighlightGroupManager characterSelectionGroupManager;

    /// <summary>
    /// Shared with `PlayerStats`, so sorting or clearing here changes the list every other user of
    /// `PlayerStats.Instance` sees.
    /// </summary>
    public List<CharacterData> Characters => PlayerStats.Instance.Characters;

    private MS.CharacterUiElement _detailPopupCharacterUiElement;
    private MS.CharacterUiElement DetailPopupCharacterUiElement
    {
        // Looks up the popup's component on first access and reuses it afterwards.
        get
        {
            if (_detailPopupCharacterUiElement == null)
            {
                _detailPopupCharacterUiElement = detailPopup.GetComponent<MS.CharacterUiElement>();
            }

            return _detailPopupCharacterUiElement;
        }
        set => _detailPopupCharacterUiElement = value;
    }

    protected override void Awake()
    {
        base.Awake();

        // Built once in Awake from a fresh fetch; later rebuilds come from the sort and filter
        // dropdowns.
        Characters.Clear();
        UpdateUi();
    }

    /// <summary>
    /// The handlers hooked up here, including the static events, are removed again in `OnDisable`,
    /// so re-enabling the panel does not stack duplicate handlers.
    /// </summary>
    void OnEnable()
    {
        sortDropdown.onValueChanged.AddListener(SortDropdown_OnValueChanged);
        filterDropdown.onValueChanged.AddListener(FilterDropdown_OnValueChanged);
        MS.CharacterUiElement.OnCharacterSelected += CharacterUiElement_OnCharacterSelected;
        MS.CharacterUiElement.OnCharacterSelectionConfirmed += CharacterUiElement_OnCharacterSelectionConfirmed;
        ChooseYourDeckUiElement.OnDeckSelected += ChooseYourDeckUiElement_OnDeckSelected;

        chooseDeckHighlightGroupManager.OnHighlightSelectionChanged += ChooseYourDeckHighlightGroupManager_OnHighlightSelectionChanged;

        enterDungeonButton.onClick.AddListener(enterDungeonButton_OnClick);

        backButton.onClick.AddListener(backButton_OnClick);
    }

    private void backButton_OnClick()
    {
        SingletonBehaviourUI<GoQuestingPanel>.Show();
        SingletonBehaviourUI<CharacterSelectionPanel>.Hide();
    }

    private void enterDungeonButton_OnClick()
    {
        SFXManager.Singleton.PlayButtonClickSFX();
        // An empty or whitespace quest id means no quest is pending, so a plain dungeon starts
        // instead.
        if (MainMenuManager._instance.questIdToStart.IsNullOrWhitespace())
        {
            MainMenuManager._instance.StartDungeon();
        }
        else
        {
            MainMenuManager._instance.StartQuest();
        }

        SingletonBehaviourUI<CharacterSelectionPanel>.Hide();
    }

    private void ChooseYourDeckHighlightGroupManager_OnHighlightSelectionChanged(object sender, HighlightGroupManager.EventArgs args)
    {
        UpdateEnterDungeonButtonActiveState();
    }

    public bool IsCharacterSelected { get; private set; }

    private void ChooseYourDeckUiElement_OnDeckSelected(object sender, ChooseYourDeckUiElement.OnDeckSelectedEventArgs e)
    {
        UpdateEnterDungeonButtonActiveState();
    }

    private void CharacterUiElement_OnCharacterSelectionConfirmed(object sender, MS.CharacterUiElement.OnCharacterSelectionConfirmedEventArgs e)
    {
        IsCharacterSelected = true;

        UpdateEnterDungeonButtonActiveState();
    }

    private void CharacterUiElement_OnCharacterSelected(object sender, MS.CharacterUiElement.CharacterUiElementEventArgs e)
    {
        detailPopup.SetActive(e.showCharacterDetails);
        // Filled from the manager's current selection, not from the event arguments.
        DetailPopupCharacterUiElement.Initialize(CharacterSelectionManager.Instance.SelectedCharacter);

        IsCharacterSelected = true;

        UpdateEnterDungeonButtonActiveState();
    }

    private void SortDropdown_OnValueChanged(int index)
    {
        // Index 0 and any other value leave the order untouched; both sorts are ascending.
        switch (index)
        {
            case 1:
                Characters.Sort((x, y) => x.characterName.CompareTo(y.characterName));
                break;
            case 2:
                Characters.Sort((x, y) => x.characterLevel.CompareTo(y.characterLevel));
                break;
        }

        // The list is already filled, so the rebuild re-adds elements in the new order and does
        // not fetch again.
        UpdateUi();
    }

    private void FilterDropdown_OnValueChanged(int index)
    {
        UpdateUi();
    }

    void OnDisable()
    {
        sortDropdown.onValueChanged.RemoveListener(SortDropdown_OnValueChanged);
        filterDropdown.onValueChanged.RemoveListener(FilterDropdown_OnValueChanged);
        MS.CharacterUiElement.OnCharacterSelected -= CharacterUiElement_OnCharacterSelected;
        MS.CharacterUiElement.OnCharacterSelectionConfirmed -= CharacterUiElement_OnCharacterSelectionConfirmed;
        ChooseYourDeckUiElement.OnDeckSelected -= ChooseYourDeckUiElement_OnDeckSelected;

        chooseDeckHighlightGroupManager.OnHighlightSelectionChanged -= ChooseYourDeckHighlightGroupManager_OnHighlightSelectionChanged;

        enterDungeonButton.onClick.RemoveListener(enterDungeonButton_OnClick);
        backButton.onClick.RemoveListener(backButton_OnClick);
    }

    bool BackToGoQuesting => MainMenuManager._instance.StartedFromGoQuesting;

    bool isUpdating;
    public void UpdateUi()
    {
        // Calls made while a rebuild is still running are dropped, not queued.
        if (isUpdating)
        {
            return;
        }

        ClearUi();
        ClearDeckContent();
        StartCoroutine(UpdateUiRoutine());
    }

    public void ClearUi()
    {
        // `Destroy` runs at the end of the frame, so `childCount` does not shrink during the loop
        // and every child is visited.
        for (int i = 0; i < content.childCount; i++)
        {
            Destroy(content.GetChild(i).gameObject);
        }
    }

    public void ClearDeckContent()
    {
        for (int i = 0; i < chooseDeckContent.childCount; i++)
        {
            // The template is a child of the same container and must survive, because each rebuild
            // clones it.
            if(chooseDeckTemplate != chooseDeckContent.GetChild(i).gameObject)
            {
                Destroy(chooseDeckContent.GetChild(i).gameObject);
            }
        }
    }

    public void UpdateChooseDeckContent()
    {
        for (int i = 0; i < GameData.instance.decks.Count; i++)
        {
            GameObject chooseDeckUiElement = Instantiate(chooseDeckTemplate, chooseDeckContent);
            // Clones start out inactive when the template is inactive, so each one is switched on.
            chooseDeckUiElement.SetActive(true);
            chooseDeckUiElement.GetComponent<ChooseYourDeckUiElement>().Initialize(GameData.instance.decks[i]);
        }

        if (chooseDeckHighlightGroupManager != null)
        {
            // Registers the new deck elements with the highlight group, so that its
            // `HasBeenSelected` reflects the player's choice.
            chooseDeckHighlightGroupManager?.AddChildren();
        }

        if (chooseDeckContent == null)
        {
            return;
        }
        // Recomputes the layout in the same frame, so the new elements are sized and placed before
        // the next draw.
        LayoutRebuilder.ForceRebuildLayoutImmediate(chooseDeckContent as RectTransform );
        Debug.Log("Choose Deck content updated");
    }

    public void OpenDeckManager()
    {
        SFXManager.Singleton.PlayButtonClickSFX();
        SingletonBehaviourUI<DeckManagerPanel>.Show();
    }

    void UpdateEnterDungeonButtonActiveState()
    {
        // Enter is visible only when both hold, for example a confirmed character with no deck
        // highlighted keeps it hidden.
        enterDungeonButton.gameObject.SetActive((IsCharacterSelected) && (chooseDeckHighlightGroupManager != null) && (chooseDeckHighlightGroupManager.HasBeenSelected));
    }

    IEnumerator UpdateUiRoutine()
    {
        isUpdating = true;
        // A rebuild shows the characters already fetched, in the list's (sorted) order. Else, with a
        // linked wallet the owned characters are fetched; otherwise one fixed id is loaded as a demo
        // character.
        if (Characters.Count > 0)
        {
            // Rebuilds from the stored list; the fetch branches below return each character
            // through the same callback.
            Characters.ForEach(instantiateCharacterSelection);
        }
        else if (string.IsNullOrEmpty(GameData.instance.userProfile.roninWalletAddress) == false)
        {
            CharacterSelectionManager.Instance?.fetchOwnedAxies(instantiateCharacterSelection);
        }
        else
        {
            IDValue value = new IDValue();
            value.id = "10260885";
            CharacterSelectionManager.Instance.fetchAxieImage(value, instantiateCharacterSelection);
        }

        // Deck loading waits until the initial hand has loaded or an existing user is being
        // loaded.
        yield return new WaitUntil(() => GameData.instance.loadingStatus.isPlayerInitialHandLoadedSuccessfully || GameData.instance.loadExistingUser);

        MainMenuManager._instance.fetchDecks((response) =>
        {
            print(response);
            SanitizeAPIResponse sanitizer = new SanitizeAPIResponse();
            // The raw response is cleaned up before `Deck.fromJSONPlural` parses it, and the
            // result replaces `GameData.instance.decks` entirely.
            string responseStr = sanitizer.sanitizePlural(response);
            GameData.instance.decks = Deck.fromJSONPlural(responseStr);
            PlayerStats.Instance.UpdateData();
            // The deck list was already cleared in `UpdateUi`, so this adds the fresh set without
            // duplicating it.
            UpdateChooseDeckContent();
        });

        yield return null;

        // Cleared one frame after the deck request is issued, whether or not its callback has run
        // by then.
        isUpdating = false;
    }

    /// <summary>
    /// Called once for each character, so the button toggling below repeats each time with the same
    /// result.
    /// </summary>
    public void instantiateCharacterSelection(CharacterData character)
    {
        GameObject charUiElement = Instantiate(characterSelectionUiElement, content);
        MS.CharacterUiElement charUi = charUiElement.GetComponent<MS.CharacterUiElement>();
        if (charUi != null)
        {
            charUi.Initialize(character);
        }
        characterSelectionGroupManager?.AddChildren();

        // Exactly one of the two navigation buttons shows, depending on whether the screen was
        // reached from the questing panel.
        backButton.gameObject.SetActive(BackToGoQuesting);
        mainMenuButton.gameObject.SetActive(!BackToGoQuesting);
    }

    public void ToMainMenu()
    {
        SFXManager.Singleton.PlayButtonClickSFX();
        SingletonBehaviourUI<MainMenuPanel>.Show();
        SingletonBehaviourUI<CharacterSelectionPanel>.Hide();
    }
}
