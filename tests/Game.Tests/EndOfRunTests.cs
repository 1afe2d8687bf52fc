/*
 * Plays short runs to their end through the game's click and look commands and checks the panels
 * that follow. Leaving with a claimed card shows the win panel, sends the dungeon's id on the
 * left-dungeon-events topic and marks the dungeon left. Running away shows the game-over panel,
 * leaves that flag false and sends no message naming the dungeon. A third test writes the
 * game-over figures by hand and shows the panel directly, so it plays no run. Each test owns a
 * GameSession that is disposed at its end.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>Leaving the dungeon with the treasure or running away, and the win and game-over panels that follow.</summary>
public class EndOfRunTests
{
    [Fact]
    public void LeavingWithTheTreasureShowsTheWinPanelAndItsMainMenuRebuildsTheSceneSignedIn()
    {
        using GameSession game = Run.DemoPlayer();
        Run.NoLootToDraw();
        Run.Level(0, "cave", "treasure", "4", Run.TreasureRoom(Run.Loot("\"cards\":[7]")));
        Run.Start(game);
        game.Do("click " + Run.PopupSubmit);
        // Claiming the only loot card makes it the one card counted on the win panel below.
        game.Do("click TreasureRoomPanel(Clone)/Loot/Loot0/Claim");

        game.Do("click " + Run.Gameplay + "LeftChevron");
        Assert.Contains("MessagePanel(Clone)/Message [Text] You have left dungeon", game.Look());
        game.Do("wait 3");
        string screen = game.Look();
        Assert.DoesNotContain("GameplayPanel", screen);
        Assert.Contains("WinPanel(Clone)/RoomsCompleted [Text] 0", screen);
        Assert.Contains("WinPanel(Clone)/CardsEarned [Text] 1", screen);
        Assert.Contains("WinPanel(Clone)/ObtainedCards/DeckBuilderCard-rare(Clone) [Image, Button] Backpack", screen);
        string dungeon = GameData.instance.getCurrentDungeon().id;
        // The message body is parsed as JSON, and its id field must equal the current dungeon's
        // id.
        Assert.Equal(dungeon, (string)JObject.Parse(Run.Message(game, "left-dungeon-events"))["id"]);
        Assert.True(GameData.instance.getCurrentDungeon().leftDungeon);

        MainMenuManager scene = MainMenuManager._instance;
        game.Do("click WinPanel(Clone)/ToMainMenu");
        game.Do("wait 2");
        screen = game.Look();
        Assert.DoesNotContain("WinPanel", screen);
        Assert.Contains("MainMenuPanel(Clone)/OnClickEnterDungeon [Image, Button] Enter Dungeon", screen);
        // A different MainMenuManager instance shows the scene was rebuilt rather than its panel
        // swapped, and the player id still being "1" shows that the rebuild kept the sign-in.
        Assert.NotSame(scene, MainMenuManager._instance);
        Assert.Equal("1", GameData.instance.getPlayer().id);
    }

    [Fact]
    public void RunningAwayShowsTheGameOverPanelWhoseLeaveGoesBackToTheMainMenu()
    {
        using GameSession game = Run.DemoPlayer();
        Run.Level(0, "cave", "basic", "1", Run.MonsterRoom(20, Run.OnlyLootCard(1)));
        Run.Start(game);
        Run.Roll(game);

        game.Do("click " + Run.Gameplay + "LeftChevron");
        // Unlike leaving with treasure, running away shows no leave message.
        Assert.DoesNotContain("You have left dungeon", game.Look());
        game.Do("wait 3");
        string screen = game.Look();
        Assert.Contains("GameOverPanel(Clone)/RoomsCompleted [Text] 0", screen);
        Assert.NotNull(PlayerStats.Instance.GameOver.KilledBy);
        // The sprite on the panel's KilledBy image must be the very object kept in the game-over
        // figures.
        Assert.Equal(PlayerStats.Instance.GameOver.KilledBy, GameOverPanel.Instance.transform.Find("KilledBy").GetComponent<UnityEngine.UI.Image>().sprite);
        Assert.False(GameData.instance.getCurrentDungeon().leftDungeon);
        // No server message mentions the dungeon's id, so running away reports no departure.
        Assert.DoesNotContain(game.Servers.Messages, m => m.Body.Contains(GameData.instance.getCurrentDungeon().id));

        game.Do("click GameOverPanel(Clone)/Leave");
        game.Do("wait 2");
        screen = game.Look();
        Assert.DoesNotContain("GameOverPanel", screen);
        Assert.Contains("MainMenuPanel(Clone)/OnClickEnterDungeon [Image, Button] Enter Dungeon", screen);
    }

    [Fact]
    public void TheGameOverPanelShowsTheRunsFiguresAndLostCardsAndItsDeckBuilderOpensTheDeckManager()
    {
        using GameSession game = new GameSession();
        GameOverData figures = PlayerStats.Instance.GameOver;
        figures.RoomsCompleted = 4;
        figures.CrystalSpent = 7;
        figures.CrystalEarned = 3;
        figures.TotalDiceRolls = 3;
        figures.DiceValueSum = 13;
        figures.LostCards.Add(PlayerCard.getInstance(Card.fromJSON("{\"id\":\"5\",\"name\":\"Gladius\",\"rarity\":\"common\"}"), null));
        GameOverPanel.Show();
        string screen = game.Look();
        Assert.Contains("GameOverPanel(Clone)/RoomsCompleted [Text] 4", screen);
        // The single lost card is counted as "1 Total Items".
        Assert.Contains("GameOverPanel(Clone)/CardsLost [Text] 1 Total Items", screen);
        Assert.Contains("GameOverPanel(Clone)/CrystalsSpent [Text] 7", screen);
        Assert.Contains("GameOverPanel(Clone)/CrystalsEarned [Text] 3", screen);
        // A sum of 13 over 3 rolls is about 4.33, which is displayed as the whole number 4.
        Assert.Contains("GameOverPanel(Clone)/AverageDiceRoll [Text] 4", screen);
        Assert.Contains("GameOverPanel(Clone)/LostCards/DeckBuilderCard-common(Clone) [Image, Button] Gladius", screen);
        game.Do("click GameOverPanel(Clone)/ClickDeckBuilder");
        screen = game.Look();
        Assert.DoesNotContain("GameOverPanel", screen);
        Assert.Contains("DeckManagerPanel(Clone)", screen);
    }
}
