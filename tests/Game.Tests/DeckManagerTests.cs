/*
 * Drives the deck manager through a scripted game session as a player would. Each test signs in,
 * opens the panel through Open and then issues "click" and "type" commands, reading the screen
 * back as text with Look. The outcome is checked in three places: the screen text, the test
 * server's "decks" collection and the local save read back with OdinSerializer. Some tests seed
 * the server or the local save through Open's setup callback before the panel opens, or take the
 * server down, to cover conflicts and offline saving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using MS.Serialization;
using Newtonsoft.Json.Linq;
using Sirenix.Serialization;
using Xunit;

/// <summary>The deck manager as a player uses it from the main menu (J6).</summary>
public class DeckManagerTests
{
    /// <summary>
    /// Panel prefixes every path inside the deck manager, and Confirm presses the confirm button of
    /// the prompt popup.
    /// </summary>
    const string Panel = "DeckManagerPanel(Clone)/", Confirm = "click /Prompt Popup(Clone)/Popup/Confirm";

    /// <summary>Signs a new player in and opens the deck manager, after the setup has run with the player's id.</summary>
    static GameSession Open(Action<GameSession, string> setup = null)
    {
        // If any step below throws, the session is disposed before the exception goes on, so a
        // failed login or setup does not leave it running.
        GameSession game = new GameSession();
        try
        {
            game.Do("click LoginPanel(Clone)/Login");
            // The setup runs after login, when the player id exists, and before the panel opens,
            // so the panel loads whatever the setup seeded.
            setup?.Invoke(game, GameData.instance.getPlayer().id);
            game.Do("click MainMenuPanel(Clone)/OnClickOpenDeckManager");
            return game;
        }
        catch
        {
            game.Dispose();
            throw;
        }
    }

    /// <summary>The path of the grid tile (or of the deck row, under Side) that shows the card or deck name.</summary>
    static string Tile(GameSession game, string name, string under = "Cards")
    {
        // Looks for a screen line of the form "path [Image, Button…] name". The path must be the
        // panel path plus under, then one more segment with no slash or space. "[^]]*" admits
        // button states such as "(disabled)", and "\r?$" tolerates CRLF line ends. Group 1, the
        // path, is what click commands take.
        Match tile = Regex.Match(game.Look(), "^(" + Regex.Escape(Panel + under) + "/[^/ ]+) \\[Image, Button[^]]*\\] " + Regex.Escape(name) + "\r?$", RegexOptions.Multiline);
        Assert.True(tile.Success, name + " is not shown under " + under);
        return tile.Groups[1].Value;
    }

    static void Post(string collection, object data) => Run.Api("POST", collection, JObject.FromObject(data).ToString());

    static List<JObject> ServerDecks(GameSession game, string name) => game.Servers.Collection("decks").OfType<JObject>().Where(d => (string)d["name"] == name).ToList();

    /// <summary>
    /// A null load result, or null saved data, becomes an empty dictionary, so tests can check for
    /// no decks without special cases.
    /// </summary>
    static Dictionary<string, Deck> LocalDecks() =>
        OdinSerializer.Load<DeckManagerPanel.DeckBuilderSaveData>(DataFormat.Binary, "DeckBuilderSave.data", null, "Data")?.savedDecks ?? new Dictionary<string, Deck>();

    /// <summary>
    /// Names are sorted so that card order in a deck does not affect the comparisons.
    /// </summary>
    static string[] CardNames(Deck deck) => deck.playerCards.Select(c => c.card.name).OrderBy(n => n).ToArray();

    [Fact]
    public void ADeckIsBuiltSavedOverwrittenLoadedAndDeleted()
    {
        using GameSession game = Open();
        string look = game.Look();
        Assert.Contains("Gladius", look);
        Assert.Contains("Wooden Shield", look);
        string dagger = Tile(game, "Throwing Dagger");
        // The new player starts with two throwing daggers, and the badge shows that count.
        Assert.Contains(dagger + "/Badge/Amount [Text] 2", look);

        game.Do("click " + Panel + "CreateDeck");
        game.Do("click " + dagger);

        // The search keeps the cards whose names hold its letters in order; the count leaves out the
        // dagger in the deck (one left: no badge), and the card found is added.
        game.Do("type " + Panel + "Search tdg");
        look = game.Look();
        dagger = Tile(game, "Throwing Dagger");
        Assert.DoesNotContain(dagger + "/Badge", look);
        Assert.DoesNotContain("Gladius", look);
        Assert.DoesNotContain("Wooden Shield", look);
        // The second click moves the last free dagger into the deck, so its grid tile then shows
        // as disabled.
        game.Do("click " + dagger);
        game.Do("type " + Panel + "Search");
        Assert.Contains(" [Image, Button (disabled)] Throwing Dagger", game.Look());
        game.Do("click " + Tile(game, "Gladius"));
        Assert.Contains(Panel + "DeckCardsAmount [Text] 3/10", game.Look());
        game.Do("type " + Panel + "SelectedDeck/Name Raid");
        game.Do("click " + Panel + "SaveDeck");
        JObject posted = Assert.Single(ServerDecks(game, "Raid"));
        Assert.Equal(3, ((JArray)posted["playerCards"]).Count);
        // Saving writes the deck both to the server and to the local save file.
        Assert.Equal(new[] { "Gladius", "Throwing Dagger", "Throwing Dagger" }, CardNames(LocalDecks()["Raid"]));

        // Taking a dagger out and saving under the same name asks, then updates the same server deck.
        game.Do("click " + Tile(game, "Throwing Dagger", "Side"));
        game.Do("click " + Panel + "SaveDeck");
        Assert.Contains("There is already a saved deck with name Raid", game.Look());
        game.Do(Confirm);
        JObject patched = Assert.Single(ServerDecks(game, "Raid"));
        // The server deck keeps its id, which shows the overwrite updated the old record instead
        // of posting a new one.
        Assert.Equal((string)posted["id"], (string)patched["id"]);
        Assert.Equal(new[] { "Gladius", "Throwing Dagger" }, patched["playerCards"].Select(c => (string)c["card"]["name"]).OrderBy(n => n));
        Assert.Equal(new[] { "Gladius", "Throwing Dagger" }, CardNames(LocalDecks()["Raid"]));

        // Back in the deck list, the saved deck loads into the editor.
        game.Do("click " + Panel + "Back");
        game.Do("click " + Tile(game, "Raid", "Side"));
        look = game.Look();
        Assert.Contains(Panel + "SelectedDeck/Name [Image, InputField] Raid", look);
        Assert.Contains(Panel + "DeckCardsAmount [Text] 2/10", look);
        Tile(game, "Gladius", "Side");

        game.Do("click " + Panel + "DeleteSavedDeck");
        Assert.Contains("Are you sure you want to delete deck: Raid ?", game.Look());
        game.Do(Confirm);
        Assert.Empty(ServerDecks(game, "Raid"));
        Assert.False(LocalDecks().ContainsKey("Raid"));
        Assert.DoesNotContain("] Raid", game.Look());
    }

    [Fact]
    public void TheSelectedToggleMarksOnlyASavedDeckAndGoesOutWithItsSave()
    {
        using GameSession game = Open();
        game.Do("click " + Panel + "CreateDeck");
        game.Do("type " + Panel + "SelectedDeck/Name Raid");
        // Without a loaded saved deck, the toggle refuses and stays off; the confirm only closes
        // the notice.
        game.Do("click " + Panel + "Selected");
        string look = game.Look();
        Assert.Contains("No deck is loaded", look);
        Assert.Contains(Panel + "Selected [Toggle] off", look);
        game.Do(Confirm);

        game.Do("click " + Panel + "SaveDeck");
        game.Do("click " + Panel + "Back");
        game.Do("click " + Tile(game, "Raid", "Side"));
        game.Do("click " + Panel + "Selected");
        // Turning the toggle on marks the deck, and the save writes the flag to both stores after
        // the overwrite prompt.
        game.Do("click " + Panel + "SaveDeck");
        game.Do(Confirm);
        Assert.True((bool)Assert.Single(ServerDecks(game, "Raid"))["selected"]);
        Assert.True(LocalDecks()["Raid"].selected);
    }

    [Fact]
    public void CreateAfterALoadStartsAnEmptyDeck()
    {
        using GameSession game = Open();
        game.Do("click " + Tile(game, "initial hand", "Side"));
        game.Do("click " + Panel + "Back");
        game.Do("click " + Panel + "CreateDeck");
        // After CreateDeck the editor holds a new unsaved deck, so delete has nothing to remove
        // and the loaded deck's cards are gone.
        game.Do("click " + Panel + "DeleteSavedDeck");
        string look = game.Look();
        Assert.Contains("Nothing to delete!", look);
        Assert.Contains(Panel + "DeckCardsAmount [Text] 0/10", look);
        Assert.DoesNotContain("initial hand", look);
        Assert.Contains(Tile(game, "Throwing Dagger") + "/Badge/Amount [Text] 2", look);
    }

    [Fact]
    public void ASavedDeckKeepsItsCardsWhileTheNextDeckIsBuilt()
    {
        using GameSession game = Open();
        game.Do("click " + Panel + "CreateDeck");
        game.Do("click " + Tile(game, "Gladius"));
        game.Do("type " + Panel + "SelectedDeck/Name Raid");
        game.Do("click " + Panel + "SaveDeck");
        game.Do("click " + Panel + "Back");
        game.Do("click " + Panel + "CreateDeck");
        game.Do("click " + Tile(game, "Wooden Shield"));
        game.Do("type " + Panel + "SelectedDeck/Name Duel");
        game.Do("click " + Panel + "SaveDeck");
        // The first deck's saved cards must not change when the next deck is edited.
        Assert.Equal(new[] { "Gladius" }, CardNames(LocalDecks()["Raid"]));
        Assert.Equal(new[] { "Wooden Shield" }, CardNames(LocalDecks()["Duel"]));
    }

    [Fact]
    public void ADeckIsSavedHereWhenTheServerIsDown()
    {
        using GameSession game = Open((session, _) =>
        {
            OdinSerializer.Save(new DeckManagerPanel.DeckBuilderSaveData { savedDecks = { ["Old"] = new Deck(null, false, "Old", null, new List<PlayerCard>()) } }, DataFormat.Binary, "DeckBuilderSave.data", null, "Data");
            // The setup writes an "Old" deck to the local file and then shuts the servers down, so
            // saving must fall back to the local store and keep the existing entry.
            session.Servers.Dispose();
        });
        game.Do("click " + Panel + "CreateDeck");
        game.Do("type " + Panel + "SelectedDeck/Name Raid");
        game.Do("click " + Panel + "SaveDeck");
        Assert.Equal(new[] { "Old", "Raid" }, LocalDecks().Keys.OrderBy(n => n));
    }

    [Fact]
    public void ResetClearsTheSavedDecksHereAndOnTheServer()
    {
        using GameSession game = Open();
        game.Do("click " + Panel + "CreateDeck");
        game.Do("type " + Panel + "SelectedDeck/Name Raid");
        game.Do("click " + Panel + "SaveDeck");
        game.Do("click " + Panel + "ResetAllData");
        game.Do(Confirm);
        // Only decks whose player id matches this player are checked, so decks of other players do
        // not affect the assertion.
        Assert.DoesNotContain(game.Servers.Collection("decks"), d => (string)d["player"]?["id"] == GameData.instance.getPlayer().id);
        Assert.Empty(LocalDecks());
    }

    [Fact]
    public void ADeckHoldsAtMostTenCards()
    {
        using GameSession game = Open((_, player) =>
        {
            // Nine more cards of id 2 give eleven throwing daggers, so one remains in the grid
            // after ten are added.
            for (int i = 0; i < 9; i++) Post("player-cards", new { card = 2, player = player });
        });
        game.Do("click " + Panel + "CreateDeck");
        for (int i = 0; i < 10; i++) game.Do("click " + Tile(game, "Throwing Dagger"));
        string shield = Tile(game, "Wooden Shield");
        game.Do("click " + shield);
        string look = game.Look();
        Assert.Contains("This deck is full", look);
        Assert.Contains(Panel + "DeckCardsAmount [Text] 10/10", look);
        // Only the text after the first Side entry, the deck list, is checked, since the shield
        // still appears in the grid above it.
        Assert.DoesNotContain("] Wooden Shield", look.Split(Panel + "Side/", 2)[1]);
        // The refused card stays in the grid, still to be picked once a place is free.
        Assert.Contains(shield + " [Image, Button] Wooden Shield", look);
    }

    [Fact]
    public void ADeckWithoutANameIsNotSaved()
    {
        using GameSession game = Open();
        int decks = game.Servers.Collection("decks").Count;
        game.Do("click " + Panel + "CreateDeck");
        game.Do("click " + Tile(game, "Gladius"));
        game.Do("click " + Panel + "SaveDeck");
        Assert.Contains("You have to enter a deck name", game.Look());
        // The server's deck count is taken before and after, so a refused save must leave the
        // collection the same size.
        Assert.Equal(decks, game.Servers.Collection("decks").Count);
        Assert.Empty(LocalDecks());
    }

    [Fact]
    public void ServerDecksReplaceLocalDecksOfTheSameName()
    {
        using GameSession game = Open((session, player) =>
        {
            // Only this player's cards are taken, so the seeded decks point at cards the player
            // owns.
            List<JToken> cards = session.Servers.Collection("player-cards").Where(c => (string)c["player"]?["id"] == player).ToList();
            PlayerCard gladius = PlayerCard.fromJSON(cards.First(c => (string)c["card"]["id"] == "5").ToString());
            OdinSerializer.Save(new DeckManagerPanel.DeckBuilderSaveData
            {
                savedDecks = { ["Raid"] = new Deck(null, false, "Raid", null, new List<PlayerCard> { gladius }), ["Old"] = new Deck(null, false, "Old", null, new List<PlayerCard> { gladius }) }
            }, DataFormat.Binary, "DeckBuilderSave.data", null, "Data");
            List<string> daggers = cards.Where(c => (string)c["card"]["id"] == "2").Select(c => (string)c["id"]).ToList();
            // The server's Raid holds the two daggers, while the local Raid holds a Gladius, so
            // the loaded contents show which copy won.
            Post("decks", new { name = "Raid", selected = false, player = player, playerCards = daggers });
        });
        game.Do("click " + Panel + "OpenLoadDeckPanel");
        game.Do("click " + Tile(game, "Raid", "LoadDeckPopup/Decks"));
        Assert.Contains(Panel + "DeckCardsAmount [Text] 2/10", game.Look());
        Tile(game, "Throwing Dagger", "Side");
        // A deck kept only here goes to the server when it is overwritten.
        game.Do("click " + Tile(game, "Old", "LoadDeckPopup/Decks"));
        game.Do("click " + Panel + "SaveDeck");
        game.Do(Confirm);
        // "Old" existed only in the local file, and overwriting it creates exactly one server
        // deck.
        Assert.Single(ServerDecks(game, "Old"));
    }

    [Fact]
    public void DeletingADeckDeletesEveryDeckOfThatName()
    {
        using GameSession game = Open((_, player) =>
        {
            Post("decks", new { name = "Twin", selected = false, player = player, playerCards = new int[0] });
            // Two server decks share the name "Twin", and a single delete must remove both.
            Post("decks", new { name = "Twin", selected = false, player = player, playerCards = new int[0] });
        });
        game.Do("click " + Tile(game, "Twin", "Side"));
        game.Do("click " + Panel + "DeleteSavedDeck");
        game.Do(Confirm);
        Assert.Empty(ServerDecks(game, "Twin"));
    }
}
