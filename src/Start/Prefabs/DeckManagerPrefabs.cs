/*
 * Builds the deck manager's prefabs. For each rarity it registers a card tile and a selected-card
 * row under per-rarity paths, then builds a saved-deck row and the panel itself. Register must
 * finish the per-rarity loop before Panel runs, because Panel's two rarity maps look those paths
 * up at once. The saved-deck row is built twice through the same SavedDeckRow helper: once as a
 * registered template, and once as the panel's own selected-deck entry.
 */
using System;
using System.Reflection;
using DG.Tweening;
using MS.Utility;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The deck manager panel and its items: a card tile and a selected-card row per rarity, the saved
/// deck row.
/// </summary>
public static class DeckManagerPrefabs
{
    /// <summary>
    /// Both prefixes end in a dash. The lowercased rarity name is appended both when registering
    /// here and when Prefabs.RarityMap looks the paths up.
    /// </summary>
    const string CardPrefix = "Prefabs/UI/Items/DeckBuilderCard-", SelectedCardPrefix = "Prefabs/UI/Items/DeckBuilderSelectedCard-";

    public static void Register()
    {
        foreach (RarityType rarity in Enum.GetValues<RarityType>())
        {
            CardTile(CardPrefix + rarity.ToString().ToLower());
            SelectedCardRow(SelectedCardPrefix + rarity.ToString().ToLower());
        }
        // The name label is added to the template only; the panel's selected-deck row gets an
        // input field instead.
        SavedDeckUiElement savedDeck = SavedDeckRow(Ui.Prefab("Prefabs/UI/Items/SavedDeckUiElement"));
        Ui.Set(savedDeck, "nameText", Ui.Tmp(savedDeck, "Name"));
        Panel(savedDeck.gameObject);
    }

    /// <summary>A grid tile: name, image, power and cost figures, equip slot icons and the count badge.</summary>
    static void CardTile(string path)
    {
        GameObject root = Ui.Prefab(path);
        root.AddComponent<Image>().sprite = Ui.BlankSprite;
        root.AddComponent<Button>();
        DeckBuilderCardUi card = root.AddComponent<DeckBuilderCardUi>();
        Ui.Set(card, "cardNameText", Ui.Text(card, "Name"));
        Ui.Set(card, "cardImage", Ui.Image(card, "Image"));
        foreach (string figure in new[] { "power", "cost" })
        {
            // The child name is the figure with its first letter raised. So power gives a Power
            // block stored in powerComponents, with its Count label in powerCountText, and cost
            // works the same way.
            GameObject block = Ui.Child(card, char.ToUpper(figure[0]) + figure.Substring(1));
            Ui.Set(card, figure + "Components", block);
            Ui.Set(card, figure + "CountText", Ui.Text(block.transform, "Count"));
        }
        GameObject slots = Ui.Child(card, "Slots");
        Ui.Set(card, "equippableModifierComponents", slots);
        foreach (string slot in new[] { "head", "leftHand", "rightHand", "bothHands", "leftFoot", "rightFoot", "bothFeet", "bag" })
        {
            Image icon = Ui.Image(slots.transform, slot);
            // Every slot icon starts hidden. The field names are the slot plus Modifier, such as
            // leftHandModifier, and Ui.Set throws MissingFieldException if the card class lacks
            // one.
            icon.gameObject.SetActive(false);
            Ui.Set(card, slot + "Modifier", icon.gameObject);
        }
        // The amount label sits inside a Badge child, which itself goes into no field.
        Ui.Set(card, "cardAmountText", Ui.Tmp(Ui.Child(card, "Badge").transform, "Amount"));
    }

    /// <summary>A row of the deck being built: the card's name, then its slot number.</summary>
    static void SelectedCardRow(string path)
    {
        GameObject root = Ui.Prefab(path);
        root.AddComponent<Image>().sprite = Ui.BlankSprite;
        root.AddComponent<Button>();
        DeckBuilderSelectedCardUi row = root.AddComponent<DeckBuilderSelectedCardUi>();
        Ui.Set(row, "nameText", Ui.Text(row, "Name"));
        Ui.Set(row, "indexText", Ui.Text(row, "Index"));
    }

    /// <summary>
    /// Shared by the registered template and the panel's SelectedDeck child, so both carry the same
    /// Image, Button and SavedDeckUiElement.
    /// </summary>
    static SavedDeckUiElement SavedDeckRow(GameObject root)
    {
        root.AddComponent<Image>().sprite = Ui.BlankSprite;
        root.AddComponent<Button>();
        return root.AddComponent<SavedDeckUiElement>();
    }

    static void Panel(GameObject savedDeckTemplate)
    {
        DeckManagerPanel panel = Prefabs.Panel<DeckManagerPanel>();
        InputField search = Ui.Child(panel, "Search", typeof(Image), typeof(InputField)).GetComponent<InputField>();
        Ui.Set(panel, "searchInputField", search);
        Ui.Set(panel, "cardsContent", Ui.Child(panel, "Cards").transform);
        // These buttons take their labels from their names, so the first reads Create Deck, but
        // they get no listener here.
        Ui.Set(panel, "createDeckButton", Ui.Button(panel, "CreateDeck"));
        Ui.Set(panel, "burnCardsButton", Ui.Button(panel, "BurnCards"));
        Ui.Set(panel, "saveDeckButton", Inactive(Ui.Button(panel, "SaveDeck")));
        Ui.Set(panel, "backSideButton", Inactive(Ui.Button(panel, "Back")));

        // The deck being edited: its name field is the one Save reads.
        SavedDeckUiElement selectedDeck = SavedDeckRow(Ui.Child(panel, "SelectedDeck"));
        // One TMP_InputField is stored in two places, on the row and on the panel, so both read
        // the same text.
        TMP_InputField deckName = Ui.Child(selectedDeck, "Name", typeof(Image), typeof(TMP_InputField)).GetComponent<TMP_InputField>();
        Ui.Set(selectedDeck, "nameInputField", deckName);
        Ui.Set(panel, "deckNameTmpInputField", deckName);
        Ui.Set(panel, "selectedDeckUiElement", Inactive(selectedDeck));
        Ui.Set(panel, "selectedToggle", Ui.Child(panel, "Selected", typeof(Toggle)).GetComponent<Toggle>());
        Ui.Set(panel, "deckCardsAmountText", Ui.Tmp(panel, "DeckCardsAmount"));
        Ui.Set(panel, "sideContent", Ui.Child(panel, "Side", typeof(VerticalLayoutGroup)).transform);

        // The burn row, shown while burn mode is on.
        GameObject burn = Ui.Child(panel, "Burn");
        Ui.Set(panel, "burnCardsContent", Ui.Child(burn.transform, "Cards", typeof(HorizontalLayoutGroup)).transform);
        // The BurnSelectedCards button is placed inside the burn row, so it hides and shows with
        // it.
        Ui.Handlers(burn.transform, panel, "BurnSelectedCards");
        burn.SetActive(false);
        foreach (bool on in new[] { true, false })
        {
            // burnCardsModeOnFx shows the burn row and burnCardsModeOffFx hides it. Both are
            // non-public fields that must already hold an FxPlayer with an objectsActivator.
            FxPlayer fx = (FxPlayer)typeof(DeckManagerPanel).GetField(on ? "burnCardsModeOnFx" : "burnCardsModeOffFx", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(panel);
            fx.objectsActivator.objectsActivation = new[] { new ObjectsContainer { objects = new[] { burn }, state = on } };
        }

        GameObject loadDeck = Ui.Child(panel, "LoadDeckPopup", typeof(Image), typeof(DOTweenAnimation));
        Ui.Set(panel, "loadDeckPopup", loadDeck);
        Ui.Set(panel, "savedDecksContent", Ui.Child(loadDeck.transform, "Decks", typeof(VerticalLayoutGroup)).transform);
        // The load-deck popup starts hidden, and its saved-deck list uses the registered template
        // passed in.
        loadDeck.SetActive(false);
        Ui.Set(panel, "savedDeckElementTemplate", savedDeckTemplate);
        Ui.Handlers(panel, panel, "OpenLoadDeckPanel", "DeleteSavedDeck", "ResetAllData", "CloseDeckManager");

        // These lookups are why the rarity loop in Register must come first.
        panel.cardsTemplatesMap = Prefabs.RarityMap(CardPrefix);
        panel.selectedCardsTemplatesMap = Prefabs.RarityMap(SelectedCardPrefix);
    }

    static T Inactive<T>(T component) where T : Component
    {
        // Returns the component so that a call can be wrapped inline inside Ui.Set.
        component.gameObject.SetActive(false);
        return component;
    }
}
