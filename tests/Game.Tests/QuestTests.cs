/*
 * Plays quests built from decision points posted through the API. They are entered from the
 * go-questing lists or from the main-menu quick starts. PostTwoDoors builds a quest whose fork
 * lists Gilded Hall before Dark Ledge, so the tests can tell the Submit branch from the Leave
 * branch. PlayTreasureRoom walks one treasure room from its flavor popup to its hints. The other
 * tests cover edge cases: an end with no ways, no selected deck, no chosen direction, no quest to
 * start, the create-quest panel, and the quest room on later rooms.
 */
using System;
using System.Linq;
using Xunit;

/// <summary>Going questing and playing a quest; the quick starts from the main menu.</summary>
public class QuestTests
{
    const string Quests = "GoQuestingPanel(Clone)/";
    const string Selection = "CharacterSelectionPanel(Clone)/";
    const string Popup = "MessagePopup/Popup/Container/";
    const string Choose = Popup + "ButtonsPoint/Buttons/";

    /// <summary>A quest of treasure rooms: a fork in the temple whose branches are "Gilded Hall", which ends it, and (left) "Dark Ledge", whose one way leads to the hall; returns its id.</summary>
    static string PostTwoDoors()
    {
        // This is the shared tail of each decision point's JSON. It is left open at the
        // adjacentDecisions array so each caller appends its own ways and closes it.
        string end = "\"biome\":\"cave\",\"biomeSubType\":\"treasure\",\"questDecision\":true,\"event\":4,\"resolutionFlavorText\":\"The quest is done.\",\"adjacentDecisions\":[";
        // Run.Api's result is spliced into later JSON as the reference to this point. Gilded Hall
        // has no adjacent decisions, so it ends the quest.
        string right = Run.Api("POST", "decision-points", "{\"name\":\"Gilded Hall\",\"flavorText\":\"Gold everywhere.\",\"hintFlavorText\":\"Gold glints ahead.\"," + end + "]}");
        // Dark Ledge has one way, which leads to Gilded Hall.
        string left = Run.Api("POST", "decision-points", "{\"name\":\"Dark Ledge\",\"flavorText\":\"A narrow ledge.\",\"hintFlavorText\":\"A ledge runs left.\"," + end + right + "]}");
        // The fork swaps in its own resolution text and the temple biome. It lists Gilded Hall
        // first and Dark Ledge second, and that order decides which branch Submit and Leave take.
        string fork = Run.Api("POST", "decision-points", "{\"name\":\"Fork\",\"flavorText\":\"Two doors.\",\"hintFlavorText\":\"Choose.\"," +
            end.Replace("The quest is done.", "The hall is bare now.").Replace("cave", "temple") + right + "," + left + "]}");
        return Run.Api("POST", "quests", "{\"name\":\"Two Doors\",\"active\":true,\"likesAmount\":3,\"downloadsAmount\":5,\"start\":" + fork + "}");
    }

    /// <summary>Enters the room shown by its flavor popup, skips its loot, acknowledges its resolution, then shows the hints.</summary>
    static string PlayTreasureRoom(GameSession game, string name)
    {
        Assert.Contains(Popup + "MessagePopupContent(Clone)/Title [Text] " + name, game.Look());
        game.Do("click " + Choose + "Submit");
        // Skipping the loot leads to the resolution popup, whose Submit then brings up the hints
        // for the next ways.
        game.Do("click SkipLoot");
        game.Do("click " + Choose + "Submit");
        return game.Look();
    }

    [Fact]
    public void AChosenQuestIsPlayedFromItsStartThroughTheLeftBranchToTheWinPanel()
    {
        using GameSession game = Run.DemoPlayer();
        PostTwoDoors();
        game.Do("click OnClickGoQuesting");
        string screen = game.Look();
        // Both lists show the same seeded quests, with Two Doors as the third tile.
        foreach (string list in new[] { "Popular/", "RecommendedForYou/" })
        {
            Assert.Contains(Quests + list + "GoQuestingQuestTile(Clone) [Image, Button] The Drowned King", screen);
            Assert.Contains(Quests + list + "GoQuestingQuestTile(Clone)/Stats/Likes [Text] 42", screen);
            Assert.Contains(Quests + list + "GoQuestingQuestTile(Clone)#2/Stats/Downloads [Text] 30", screen);
            Assert.Contains(Quests + list + "GoQuestingQuestTile(Clone)#3 [Image, Button] Two Doors", screen);
        }
        Assert.DoesNotContain("The Unfinished Crypt", screen);

        game.Do("click " + Quests + "Popular/GoQuestingQuestTile(Clone)");
        game.Do("click " + Selection + "Back");
        game.Do("click " + Quests + "RecommendedForYou/GoQuestingQuestTile(Clone)#3");
        // When the selection is reached from a quest, it shows no MainMenu button.
        Assert.DoesNotContain(Selection + "MainMenu", game.Look());
        game.Do("click " + Selection + "Characters/CharacterSelectionUiElement(Clone)");
        game.Do("click " + Selection + "Decks/DeckTile(Clone)");
        game.Do("click " + Selection + "Enter");

        screen = PlayTreasureRoom(game, "Fork");
        // The hint shown belongs to the second way. The buttons carry the way names, Submit for
        // the first and Leave for the second, so clicking Leave takes the left branch.
        Assert.Contains(Popup + "MessagePopupContent(Clone)#2/Message [Text] A ledge runs left.", screen);
        Assert.Contains(Choose + "Submit [Image, Button] Gilded Hall", screen);
        Assert.Contains(Choose + "Leave [Image, Button] Dark Ledge", screen);
        game.Do("click " + Choose + "Leave");
        game.Do("click GameplayPanel(Clone)/RightChevron");

        // The ledge's one way is taken by either button, though the second is labelled Leave.
        Assert.Contains(Choose + "Leave [Image, Button] Leave", PlayTreasureRoom(game, "Dark Ledge"));
        game.Do("click " + Choose + "Leave");
        game.Do("click GameplayPanel(Clone)/RightChevron");
        // Gilded Hall has no ways, so its Submit ends the quest and the next room leaves the
        // dungeon.
        PlayTreasureRoom(game, "Gilded Hall");
        game.Do("click " + Choose + "Submit");
        game.Do("click GameplayPanel(Clone)/RightChevron");
        Assert.Contains("MessagePanel(Clone)/Message [Text] You have left dungeon", game.Look());
        game.Do("wait 4");
        Assert.Contains("WinPanel(Clone)/ToMainMenu", game.Look());
        Assert.Contains(GameData.instance.getCurrentDungeon().id, Run.Message(game, "left-dungeon-events"));
    }

    [Fact]
    public void TheQuickStartsPlayTheSetQuestAndTheQuestRoom()
    {
        using GameSession game = new GameSession();
        game.Do("click LoginPanel(Clone)/Login");
        MainMenuManager._instance.questIdToStart = PostTwoDoors();
        game.Do("click OnClickStartQuest");
        Assert.Contains(Popup + "MessagePopupContent(Clone)/Title [Text] Fork", game.Look());
        // The fork's temple biome decides the music clip.
        Assert.Equal("templeBG", UnityEngine.GameObject.Find("SFXManager/Music").GetComponent<UnityEngine.AudioSource>().clip.name);
        // The hand holds the selected deck's cards in order: ids 5, 12, 2 and 2.
        Assert.Equal(new[] { "5", "12", "2", "2" }, GameData.instance.playerHandCards.Select(c => c.card.id));

        game.Relaunch();
        game.Do("click OnClickStartWithQuestRoom");
        string screen = game.Look();
        Assert.Contains("QuestRoomPanel(Clone)", screen);
        Assert.Contains(Popup + "MessagePopupContent(Clone)/Title [Text] Whispering Shrine", screen);
    }

    [Fact]
    public void AnEndWithAHintButNoWaysShowsNoHintsAndEndsItsRoomSoTheNextRoomLeavesTheDungeon()
    {
        using GameSession game = Run.DemoPlayer();
        // This point has hint text but no adjacentDecisions field at all.
        string end = Run.Api("POST", "decision-points", "{\"name\":\"Dead End\",\"flavorText\":\"A wall.\",\"hintFlavorText\":\"Nothing ahead.\",\"resolutionFlavorText\":\"Done.\","
            + "\"biome\":\"cave\",\"biomeSubType\":\"treasure\",\"questDecision\":true,\"event\":4}");
        MainMenuManager._instance.questIdToStart = Run.Api("POST", "quests", "{\"name\":\"Dead End\",\"active\":true,\"start\":" + end + "}");
        game.Do("click OnClickStartQuest");
        string screen = null;
        // The room must play through without an exception in the captured output. Afterwards
        // neither the hint text nor a Leave button may be on screen.
        Assert.DoesNotContain("Exception", SceneKit.Heard(() => screen = PlayTreasureRoom(game, "Dead End")));
        Assert.DoesNotContain("Nothing ahead.", screen);
        Assert.DoesNotContain(Run.Gameplay + "Leave [", screen);
        game.Do("click GameplayPanel(Clone)/RightChevron");
        Assert.Contains("MessagePanel(Clone)/Message [Text] You have left dungeon", game.Look());
    }

    [Fact]
    public void AQuickStartWithoutASelectedDeckStartsWithAnEmptyHand()
    {
        using GameSession game = Run.DemoPlayer();
        // Deck 1 is marked unselected, and the quick start then deals no cards.
        Run.Api("PUT", "decks/1", "{\"selected\":false}");
        game.Do("click OnClickStartWithQuestRoom");
        Assert.Contains("QuestRoomPanel(Clone)", game.Look());
        Assert.Empty(GameData.instance.playerHandCards);
    }

    [Fact]
    public void WithoutADirectionTheFirstAdjacentDecisionIsNext()
    {
        using GameSession game = Run.DemoPlayer();
        MainMenuManager._instance.questIdToStart = PostTwoDoors();
        game.Do("click OnClickStartQuest");
        PlayTreasureRoom(game, "Fork");
        // Submitting at the fork with no direction chosen takes the first adjacent decision,
        // Gilded Hall.
        game.Do("click " + Choose + "Submit");
        game.Do("click GameplayPanel(Clone)/RightChevron");
        Assert.Contains(Popup + "MessagePopupContent(Clone)/Title [Text] Gilded Hall", game.Look());
    }

    [Fact]
    public void StartQuestAfterEnterDungeonFindsNoQuestAndFailsItsLoadWithoutAThrow()
    {
        using GameSession game = Run.DemoPlayer();
        game.Do("click OnClickEnterDungeon");
        game.Do("click " + Selection + "MainMenu");
        // A quest start after entering the dungeon and going back must log no exception, and it is
        // left on the loading panel.
        string heard = SceneKit.Heard(() => game.Do("click OnClickStartQuest"));
        Assert.DoesNotContain("Exception", heard);
        Assert.Contains("LoadingPanel(Clone)", game.Look());
    }

    [Fact]
    public void TheCreateQuestButtonsClickAndSubmitReturnsToTheMainMenu()
    {
        using GameSession game = Run.DemoPlayer();
        game.Do("click OnClickCreateQuest");
        string heard = SceneKit.Heard(() =>
        {
            game.Do("click CreateQuestPanel(Clone)/CreateMonsterQuestComfirm");
            game.Do("click CreateQuestPanel(Clone)/ResetQuest");
        });
        // Each of the two buttons plays one click sound, counted over the captured lines.
        Assert.Equal(2, heard.Split('\n').Count(line => line.Contains("[audio] Effects plays once buttonClick")));
        game.Do("click CreateQuestPanel(Clone)/Submit");
        string screen = game.Look();
        Assert.DoesNotContain("CreateQuestPanel", screen);
        // Submit closes the create-quest panel and brings back the main menu's buttons.
        Assert.Contains("MainMenuPanel(Clone)/OnClickCreateQuest", screen);
    }

    [Fact]
    public void OnlyTheFirstRoomIsTheQuestRoomEvenWithoutFlavorText()
    {
        using GameSession game = Run.DemoPlayer();
        // Loads the quest room's data and then clears its flavor text, so the check on the first
        // room cannot depend on that text.
        PlayerStats.Instance.UpdateData();
        PlayerStats.Instance.QuestRoom.decisionPoint.flavorText = null;
        GameData.instance.playingQuest = true; // as a quest played earlier in this scene leaves it
        game.Do("click OnClickStartWithQuestRoom");
        // Submits the first room and its popup and moves to the next room, which must not be the
        // quest room.
        game.Do("click GameplayPanel(Clone)/Submit");
        game.Do("click " + Choose + "Submit");
        game.Do("click GameplayPanel(Clone)/RightChevron");
        Assert.DoesNotContain("QuestRoomPanel(Clone)", game.Look());
        Assert.NotEqual(RoomType.Quest, GameData.instance.loadingStatus.roomType);
    }
}
