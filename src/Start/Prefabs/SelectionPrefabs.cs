/*
 * Builds in code the character selection, go questing and quest room panels along with the tiles
 * they clone, registering tile roots under their Resources paths. Register makes each tile first
 * and hands it to its panel, which stores it as a template. Serialized fields are filled by name
 * through Ui.Set, so a field name that no longer exists throws MissingFieldException. Click
 * handlers go in as persistent listeners, so they are carried over when a tile or popup is copied.
 */
using System;
using MS;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The character selection panel with its character tiles, details popup and deck tiles; the go
/// questing panel with its quest tiles; the quest room panel.
/// </summary>
public static class SelectionPrefabs
{
    public static void Register()
    {
        // Each tile must exist before its panel, because the panel stores it in a field.
        CharacterSelectionPanel(CharacterTile());
        GoQuestingPanel(QuestTile());
        Ui.Text(Prefabs.Panel<QuestRoomPanel>(), "Title", "Quest Room");
    }

    /// <summary>A persistent call with a fixed argument, as the inspector wires one: Instantiate remaps its target.</summary>
    static UnityAction Call<T>(T target, Action<T> staticMethod) where T : UnityEngine.Object
    {
        // Binding target as the first argument of a one-parameter static method leaves a
        // parameterless delegate whose Target is the Unity object itself rather than a closure.
        return (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, staticMethod.Method);
    }

    static void SelectWithDetails(CharacterUiElement tile) => tile.SelectCharacter(true);
    /// <summary>
    /// The popup is the details object, which carries the CharacterUiElement added to it by
    /// CharacterElement.
    /// </summary>
    static void Close(GameObject popup) => popup.GetComponent<CharacterUiElement>().CloseTreePanelClick(popup);

    /// <summary>The stat labels a character element shows; the tile shows the first few.</summary>
    static readonly string[] Stats = { "characterLvl", "gamesCompleted", "roomsCompleted", "gamesWon", "gamesLost", "cardsCollected",
        "cardsLost", "relicsFound", "cosmeticFound", "worldsUnlocked" };

    /// <summary>
    /// stats counts labels from the start of Stats and must not exceed its 10 entries, or indexing
    /// throws.
    /// </summary>
    static CharacterUiElement CharacterElement(GameObject root, int stats)
    {
        CharacterUiElement element = root.AddComponent<CharacterUiElement>();
        element.characterName = Ui.Tmp(element, "Name");
        element.characterSprite = Ui.Image(element, "Image");
        element.levelPrefix = "Lvl. ";
        Transform block = Ui.Child(element, "Stats", typeof(VerticalLayoutGroup)).transform;
        for (int i = 0; i < stats; i++)
        {
            // The label is named with a capital initial ("gamesWon" becomes "GamesWon") and is
            // stored in the element's field of the uncapitalized name.
            Ui.Set(element, Stats[i], Ui.Tmp(block, char.ToUpper(Stats[i][0]) + Stats[i].Substring(1)));
        }
        return element;
    }

    /// <summary>A tile: name, image and stats; a click selects it (with its details) and highlights it in the group.</summary>
    static GameObject CharacterTile()
    {
        GameObject root = Ui.Prefab("Prefabs/UI/Items/CharacterSelectionUiElement");
        root.AddComponent<Image>().sprite = Ui.BlankSprite;
        Highlight(root);
        Button button = root.AddComponent<Button>();
        // With 4 stats the tile shows characterLvl, gamesCompleted, roomsCompleted and gamesWon;
        // the click targets the tile's own element.
        button.onClick.AddPersistentListener(Call(CharacterElement(root, 4), SelectWithDetails));
        return root;
    }

    /// <summary>A SelectionHighlight that shows a "Selected" mark while selected.</summary>
    static void Highlight(GameObject root)
    {
        SelectionHighlight highlight = root.AddComponent<SelectionHighlight>();
        Image mark = Ui.Image(root.transform, "Selected");
        // The mark starts hidden and is shown only while the tile is selected.
        mark.gameObject.SetActive(false);
        Ui.Set(highlight, "highlight", mark.gameObject);
    }

    static void CharacterSelectionPanel(GameObject characterTile)
    {
        CharacterSelectionPanel panel = Prefabs.Panel<CharacterSelectionPanel>();
        Ui.Set(panel, "characterSelectionPanelCanvasGroup", panel.gameObject.AddComponent<CanvasGroup>());
        Ui.Set(panel, "filterDropdown", Dropdown(panel, "Filter", "All", "Owned"));
        Ui.Set(panel, "sortDropdown", Dropdown(panel, "Sort", "Unsorted", "Name", "Level"));

        // One container serves as the content parent and as the group manager that highlights one
        // tile at a time.
        GameObject characters = Ui.Child(panel, "Characters", typeof(VerticalLayoutGroup), typeof(HighlightGroupManager));
        Ui.Set(panel, "content", characters.transform);
        Ui.Set(panel, "characterSelectionGroupManager", characters.GetComponent<HighlightGroupManager>());
        Ui.Set(panel, "characterSelectionUiElement", characterTile);

        // The details of the selected character: Confirm makes it the run's character and closes them.
        GameObject details = Ui.Child(panel, "Details", typeof(Image));
        CharacterUiElement detail = CharacterElement(details, Stats.Length);
        // Confirm gets two persistent listeners: the confirm handler from Ui.Button, then Close
        // added after it.
        Ui.Button(details.transform, "Confirm", detail.ConfirmSelectedCharacter).onClick.AddPersistentListener(Call(details, Close));
        Ui.Button(details.transform, "Close", Call(details, Close));
        // The details popup starts hidden.
        details.SetActive(false);
        Ui.Set(panel, "detailPopup", details);

        // The deck tiles are cloned from the inactive template inside their own container.
        GameObject decks = Ui.Child(panel, "Decks", typeof(VerticalLayoutGroup), typeof(HighlightGroupManager));
        Ui.Set(panel, "chooseDeckContent", decks.transform);
        Ui.Set(panel, "chooseDeckHighlightGroupManager", decks.GetComponent<HighlightGroupManager>());
        GameObject deckTile = Ui.Child(decks.transform, "DeckTile", typeof(Image));
        Highlight(deckTile);
        deckTile.AddComponent<Button>();
        Ui.Set(deckTile.AddComponent<ChooseYourDeckUiElement>(), "deckNameText", Ui.Tmp(deckTile.transform, "Name"));
        // The template is kept inactive, so it never shows as a deck itself.
        deckTile.SetActive(false);
        Ui.Set(panel, "chooseDeckTemplate", deckTile);

        // Ui.Handlers binds the method by name, so CreateDelegate throws if the panel has no such
        // method.
        Ui.Handlers(panel, panel, "OpenDeckManager");
        Button enter = Ui.Button(panel, "Enter");
        // Enter and Back get no listener here and start hidden.
        enter.gameObject.SetActive(false);
        Ui.Set(panel, "enterDungeonButton", enter);
        Button back = Ui.Button(panel, "Back");
        back.gameObject.SetActive(false);
        Ui.Set(panel, "backButton", back);
        Ui.Set(panel, "mainMenuButton", Ui.Button(panel, "MainMenu", panel.ToMainMenu));
    }

    static Dropdown Dropdown(Component parent, string name, params string[] options)
    {
        Dropdown dropdown = Ui.Child(parent, name, typeof(Image), typeof(Dropdown)).GetComponent<Dropdown>();
        // Options keep their order, so index 0 is "All" or "Unsorted".
        foreach (string option in options) dropdown.options.Add(new Dropdown.OptionData(option));
        return dropdown;
    }

    /// <summary>A quest tile: title, image, likes and downloads; a click chooses the quest.</summary>
    static GameObject QuestTile()
    {
        GameObject root = Ui.Prefab("Prefabs/UI/Items/GoQuestingQuestTile");
        root.AddComponent<Image>().sprite = Ui.BlankSprite;
        Button button = root.AddComponent<Button>();
        GoQuestingQuestTile tile = root.AddComponent<GoQuestingQuestTile>();
        // The listener is the tile component's OnClick, so it targets the component on the tile
        // itself.
        button.onClick.AddPersistentListener(tile.OnClick);
        Ui.Set(tile, "titleText", Ui.Tmp(tile, "Title"));
        Ui.Set(tile, "image", Ui.Image(tile, "Image"));
        Transform stats = Ui.Child(tile, "Stats", typeof(HorizontalLayoutGroup)).transform;
        Ui.Set(tile, "likesAmountText", Ui.Tmp(stats, "Likes"));
        Ui.Set(tile, "downloadsAmountText", Ui.Tmp(stats, "Downloads"));
        return root;
    }

    static void GoQuestingPanel(GameObject questTile)
    {
        GoQuestingPanel panel = Prefabs.Panel<GoQuestingPanel>();
        Ui.Set(panel, "goQuestingTileTemplate", questTile);
        Ui.Set(panel, "popularContent", Ui.Child(panel, "Popular", typeof(HorizontalLayoutGroup)).transform);
        Ui.Set(panel, "recommendedForYouContent", Ui.Child(panel, "RecommendedForYou", typeof(HorizontalLayoutGroup)).transform);
        // Labels come from Ui.Words: "OnClickGoQuesting" becomes "Go Questing", and "ToMainMenu"
        // becomes "To Main Menu".
        Ui.Handlers(panel, panel, "OnClickGoQuesting", "Submit", "ToMainMenu");
    }
}
