/*
 * These xUnit tests drive the game through a GameSession by text commands ("click" a screen path,
 * "wait" seconds), read the visible screen with Look(), and check the records the game posted to
 * the servers' collections. Each test builds and disposes its own session. Of picks one player's
 * records from a collection, and Counts snapshots the sizes of five collections so a relaunch can
 * be shown to post nothing new. Staying signed in across Relaunch rests on the "subject" kept in
 * PlayerPrefs.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>Sign in, automatic sign-in, the main menu and log out (J1, J2, J3).</summary>
public class SignInTests
{
    /// <summary>
    /// Login is a whole command, while Menu is a path prefix ending in a slash, so Menu + button
    /// names one menu button and DoesNotContain(Menu) means no main-menu element is shown.
    /// </summary>
    const string Login = "click LoginPanel(Clone)/Login", Menu = "MainMenuPanel(Clone)/";

    /// <summary>
    /// Records without a player object or id give null, which never equals a real player id.
    /// </summary>
    static JObject[] Of(GameSession game, string collection, string playerId) =>
        game.Servers.Collection(collection).OfType<JObject>().Where(e => (string)e["player"]?["id"] == playerId).ToArray();

    /// <summary>
    /// The collection order is fixed so two snapshots compare element by element.
    /// </summary>
    static int[] Counts(GameSession game) =>
        new[] { "user-profiles", "players", "player-cards", "decks", "player-stats" }.Select(c => game.Servers.Collection(c).Count).ToArray();

    [Fact]
    public void TheFirstLaunchCreatesThePlayerWithItsStarterDeckAndTheNextLaunchReusesIt()
    {
        using GameSession game = new GameSession();
        game.Do(Login);
        Assert.Contains(Menu + "Logout", game.Look());

        string subject = PlayerPrefs.GetString("subject");
        Assert.Single(game.Servers.Collection("user-profiles"), p => (string)p["keycloaksubject"] == subject);
        string playerId = (string)Assert.Single(game.Servers.Collection("players"), p => (string)p["subject"] == subject)["id"];
        JObject[] cards = Of(game, "player-cards", playerId);
        // Card ids are sorted as strings, so "12" comes before "2"; the repeated "2" means two
        // records of the same card.
        Assert.Equal(new[] { "12", "2", "2", "5" }, cards.Select(c => (string)c["card"]["id"]).OrderBy(id => id));
        JObject deck = Assert.Single(Of(game, "decks", playerId));
        Assert.Equal("initial hand", (string)deck["name"]);
        Assert.True((bool)deck["selected"]);
        // The deck must hold exactly this player's card records, compared by record id rather than
        // card id.
        Assert.Equal(cards.Select(c => (string)c["id"]).OrderBy(id => id), deck["playerCards"].Select(c => (string)c["id"]).OrderBy(id => id));
        Assert.Single(Of(game, "player-stats", playerId));

        // Counts taken before the relaunch; equal counts afterwards show automatic sign-in reused
        // the player and posted nothing.
        int[] stored = Counts(game);
        game.Relaunch();
        string menu = game.Look();
        Assert.Contains(Menu + "Logout", menu);
        Assert.DoesNotContain("LoginPanel", menu);
        Assert.Equal(playerId, PlayerStats.Instance.getPlayer().id);
        Assert.Equal(stored, Counts(game));
    }

    [Fact]
    public void LogOutReturnsToTheLoginPanelAndTheNextLaunchAsksToSignIn()
    {
        using GameSession game = new GameSession();
        game.Do(Login);
        game.Do("click " + Menu + "Logout");
        // After logging out, the stored sign-in must be gone too, so the relaunch below shows the
        // login panel again.
        Assert.Contains("LoginPanel(Clone)/Login", game.Look());
        Assert.DoesNotContain(Menu, game.Look());
        game.Relaunch();
        Assert.Contains("LoginPanel(Clone)/Login", game.Look());
        Assert.DoesNotContain(Menu, game.Look());
    }

    [Fact]
    public void ASecondSignInInOneSessionPostsOnlyItsOwnStarterDeck()
    {
        using GameSession game = new GameSession();
        game.Do(Login);
        string first = PlayerStats.Instance.getPlayer().id;
        game.Do("click " + Menu + "Logout");
        game.Do(Login);
        string second = PlayerStats.Instance.getPlayer().id;
        // The second sign-in makes a new player, and its deck must list only its own card records,
        // not the first player's.
        Assert.NotEqual(first, second);
        Assert.Single(Of(game, "decks", first));
        JObject deck = Assert.Single(Of(game, "decks", second));
        Assert.Equal(Of(game, "player-cards", second).Select(c => (string)c["id"]).OrderBy(id => id), deck["playerCards"].Select(c => (string)c["id"]).OrderBy(id => id));
    }

    /// <summary>
    /// The quest flow's way back: confirm the popup, run away from gameplay, then leave the
    /// game-over panel.
    /// </summary>
    const string Popup = "MessagePopup/Popup/Container/ButtonsPoint/Buttons/Submit", RunAway = "GameplayPanel(Clone)/LeftChevron", Leave = "GameOverPanel(Clone)/Leave";

    /// <summary>Each step of the way back is a button on the screen shown, or a wait.</summary>
    [Theory]
    [InlineData("OnClickEnterDungeon", "CharacterSelectionPanel(Clone)/MainMenu")]
    [InlineData("OnClickEnterCharacterSelection", "CharacterSelectionPanel(Clone)/MainMenu")]
    [InlineData("OnClickOpenDeckManager", "DeckManagerPanel(Clone)/CloseDeckManager", "CharacterSelectionPanel(Clone)/MainMenu")]
    [InlineData("OnClickGoQuesting", "GoQuestingPanel(Clone)/ToMainMenu")]
    [InlineData("OnClickCreateQuest", "CreateQuestPanel(Clone)/ToMainMenu")]
    [InlineData("OnClickEnterLeaderboard", "LeaderboardPanel(Clone)/ToMainMenu")]
    [InlineData("OnClickStartQuest", Popup, RunAway, "wait 5", Leave, "wait 3")]
    [InlineData("OnClickStartWithQuestRoom", Popup, RunAway, "wait 5", Leave, "wait 3")]
    public void EachMainMenuButtonOpensItsScreenAndTheMenuComesBack(string button, params string[] wayBack)
    {
        using GameSession game = new GameSession();
        game.Do(Login);
        game.Do("click " + Menu + button);
        Assert.DoesNotContain(Menu, game.Look());
        foreach (string step in wayBack)
        {
            // Waits are passed straight to the game; every other step must be on screen before it
            // is clicked.
            if (step.StartsWith("wait ")) { game.Do(step); continue; }
            // The " [" that follows a path in Look's output makes this match that exact element
            // and not a longer path starting with it.
            Assert.Contains(step + " [", game.Look());
            game.Do("click " + step);
        }
        Assert.Contains(Menu + button, game.Look());
    }

    [Fact]
    public void TheStarterDeckIsPostedOnlyOnceAllFourCardsExist()
    {
        using GameSession game = new GameSession();
        // Removing one card from the server before signing in makes one card fail to load.
        Run.Api("DELETE", "cards/12");
        game.Do(Login);
        game.Do("wait 5");
        Assert.Contains("MessagePanel(Clone)/Message [Text] Failed to load card.", game.Look());
        string playerId = PlayerStats.Instance.getPlayer().id;
        // All four player-card records are still posted, but no deck is, since the deck waits for
        // every card.
        Assert.Equal(4, Of(game, "player-cards", playerId).Length);
        Assert.Empty(Of(game, "decks", playerId));
    }

    [Fact]
    public void AnExistingProfileIsNotSavedAgainAndGetsItsPlayer()
    {
        using GameSession game = new GameSession();
        // The profile exists before launch, and the stored subject makes the relaunch sign in as
        // it.
        Run.Api("POST", "user-profiles", "{\"keycloaksubject\":\"known-subject\"}");
        int profiles = game.Servers.Collection("user-profiles").Count;
        PlayerPrefs.SetString("subject", "known-subject");
        game.Relaunch();
        Assert.Contains(Menu + "Logout", game.Look());
        // An unchanged profile count shows the known profile was not posted again, yet a player
        // and deck are still made for it.
        Assert.Equal(profiles, game.Servers.Collection("user-profiles").Count);
        string playerId = (string)Assert.Single(game.Servers.Collection("players"), p => (string)p["subject"] == "known-subject")["id"];
        Assert.Single(Of(game, "decks", playerId));
    }
}
