/*
 * Drives the character selection screen through a GameSession as a player would. Do sends a click
 * or a dropdown choice aimed at an object's path, and Look returns the screen as text: each line
 * gives an object's path, its components in brackets and its text. A second sibling of the same
 * name carries a #2 suffix. The tests check the character tiles, the deck list and the details
 * after each step. The first test also checks the character and hand the run receives in GameData.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>Choosing the character and the deck for a run on the character selection screen.</summary>
public class CharacterSelectionTests
{
    /// <summary>
    /// Look prints paths from the panel's clone downward, so every expected line starts with this
    /// prefix; Tile is the first character tile and Tile plus #2 is the second.
    /// </summary>
    const string Panel = "CharacterSelectionPanel(Clone)/";
    const string Tile = Panel + "Characters/CharacterSelectionUiElement(Clone)";

    [Fact]
    public void TheOwnedCharacterAndAChosenDeckStartTheRun()
    {
        using GameSession game = Run.DemoPlayer();
        Run.Api("POST", "decks", "{\"name\":\"Potion run\",\"selected\":false,\"player\":1,\"playerCards\":[5,3]}");
        game.Do("click OnClickEnterDungeon");
        string screen = game.Look();
        // A tile is added as its character's image arrives, so the two come in either order.
        string[] tiles = screen.Split('\n').Where(line => line.StartsWith(Tile) && line.Contains(" [Image, Button] ")).ToArray();
        Assert.Equal(new[] { "1001", "1002" }, tiles.Select(line => line.Split("] ")[1]).OrderBy(name => name));
        // The first space ends the path, so this keeps the path of whichever tile shows 1002 so it
        // can be clicked below.
        string chosen = tiles.Single(line => line.EndsWith(" 1002")).Split(' ')[0];
        Assert.Contains(Panel + "Decks/DeckTile(Clone)#2 [Image, Button] Potion run", screen);
        // The trailing space matches only an object named exactly Enter, so the run cannot be
        // entered before a character and a deck are confirmed.
        Assert.DoesNotContain(Panel + "Enter ", screen);
        Assert.All(UnityEngine.Object.FindObjectsOfType<MS.CharacterUiElement>(), tile => Assert.NotSame(Ui.BlankSprite, tile.characterSprite.sprite));

        game.Do("click " + chosen);
        Assert.Contains(Panel + "Details/Name [Text] 1002", game.Look());
        game.Do("click " + Panel + "Details/Confirm");
        game.Do("click " + Panel + "Decks/DeckTile(Clone)#2");
        screen = game.Look();
        Assert.DoesNotContain(Panel + "Details", screen);
        Assert.Contains(Panel + "Decks/DeckTile(Clone)#2/Selected [Image]", screen);

        game.Do("click " + Panel + "Enter");
        screen = game.Look();
        Assert.DoesNotContain(Panel, screen);
        Assert.Contains("GameplayPanel(Clone)", screen);
        Assert.Equal("1002", GameData.instance.getCharacter().id);
        Assert.Equal(new[] { "8", "2" }, GameData.instance.playerHandCards.Select(c => c.card.id));
    }

    [Fact]
    public void TheSortDropdownOrdersTheTilesByNameAndByLevel()
    {
        using GameSession game = Run.DemoPlayer();
        game.Do("click OnClickEnterDungeon");
        // The characters are renamed and re-levelled after the panel is already open, so the new
        // names can only show if choosing a sort rebuilds the tiles from this data.
        var characters = PlayerStats.Instance.Characters;
        characters[0].characterName = "Zed";
        characters[0].characterLevel = 1;
        characters[1].characterName = "Ann";
        characters[1].characterLevel = 7;

        // Option 1 orders by name, putting Ann before Zed; option 2 orders by level, lowest first,
        // putting level 1 Zed ahead of level 7 Ann.
        game.Do("select " + Panel + "Sort 1");
        string screen = game.Look();
        Assert.Contains(Tile + " [Image, Button] Ann", screen);
        Assert.Contains(Tile + "#2 [Image, Button] Zed", screen);
        Assert.Single(screen.Split('\n'), line => line.Contains("DeckTile(Clone)"));

        game.Do("select " + Panel + "Sort 2");
        screen = game.Look();
        Assert.Contains(Tile + " [Image, Button] Zed", screen);
        Assert.Contains(Tile + "#2/Stats/CharacterLvl [Text] Lvl. 7", screen);
    }

    [Fact]
    public void WithoutAWalletTheDefaultCharacterIsListedOnEveryVisit()
    {
        using GameSession game = new GameSession();
        game.Do("click LoginPanel(Clone)/Login");
        // Two visits check that going back to the main menu and entering again lists the default
        // character once, not once per visit.
        for (int visit = 0; visit < 2; visit++)
        {
            game.Do("click OnClickEnterDungeon");
            string screen = game.Look();
            Assert.Single(screen.Split('\n'), line => line.Contains("CharacterSelectionUiElement(Clone) [Image, Button]"));
            Assert.Contains(Tile + " [Image, Button] 10260885", screen);
            Assert.Contains(Panel + "Decks/DeckTile(Clone) [Image, Button] initial hand", screen);
            game.Do("click " + Panel + "OpenDeckManager");
            Assert.Contains("DeckManagerPanel(Clone)", game.Look());
            game.Do("click " + Panel + "MainMenu");
        }
        Assert.Contains("MainMenuPanel(Clone)/OnClickEnterDungeon", game.Look());
    }
}
