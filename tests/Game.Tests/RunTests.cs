using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>What a run's tests arrange and do: the seed player signed in, rooms and loot made known through the data, the run started as a player starts it.</summary>
static class Run
{
    public const string Gameplay = "GameplayPanel(Clone)/", Hand = Gameplay + "Hand/Card-Frame-common(Clone)", Monster = "MonsterRoomPanel(Clone)/",
        PopupSubmit = "MessagePopup/Popup/Container/ButtonsPoint/Buttons/Submit";

    /// <summary>The seed player (deck: Gladius, Wooden Shield, two Throwing Daggers), its stats record (3) changed first, signed in as on a next launch.</summary>
    public static GameSession DemoPlayer(string stats = null)
    {
        GameSession game = new GameSession();
        if (stats != null) Api("PUT", "player-stats/3", stats);
        PlayerPrefs.SetString("subject", "demo-subject");
        game.Relaunch();
        return game;
    }

    /// <summary>Sends a request to the game server as its editors would; returns the entry's id.</summary>
    public static string Api(string method, string path, string data = null)
    {
        using HttpClient http = new HttpClient();
        HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method), Environment.GetEnvironmentVariable("GAME_API_URL") + "/" + path);
        if (data != null) request.Content = new StringContent("{\"data\":" + data + "}", Encoding.UTF8, "application/json");
        HttpResponseMessage response = http.Send(request).EnsureSuccessStatusCode();
        return (string)JObject.Parse(response.Content.ReadAsStringAsync().Result)["data"]["id"];
    }

    /// <summary>Leaves no loot to draw, so each draw falls back on the room's own override loot.</summary>
    public static void NoLootToDraw()
    {
        for (int id = 1; id <= 13; id++) Api("DELETE", "loots/" + id);
    }

    /// <summary>An exclusive loot (e.g. "\"cards\":[1]"), for a room's override.</summary>
    public static string Loot(string contents) => Api("POST", "loots", "{\"type\":\"card\",\"rarity\":\"common\",\"exclusive\":true," + contents + "}");

    /// <summary>The override loot, one card, is all there is to draw: three times the card.</summary>
    public static string OnlyLootCard(int cardId)
    {
        NoLootToDraw();
        return Loot("\"cards\":[" + cardId + "]");
    }

    public static string TreasureRoom(string loot) => Api("POST", "quest-events", "{\"playerActions\":[],\"treasureRoom\":{\"lootOverride\":" + loot
        + ",\"lootRoomType\":\"treasure\",\"backgroundImage\":{\"url\":\"" + Uploads("vault.png") + "\"}}}");

    /// <summary>A monster that always rolls dice and plays one Claw (+1).</summary>
    public static string MonsterRoom(int dice, string loot)
    {
        string monster = Api("POST", "monsters", "{\"name\":\"Test Rat\",\"description\":\"A test.\",\"image\":{\"url\":\"" + Uploads("cave-rat.png") + "\"},\"dice\":{\"minValue\":" + dice
            + ",\"maxValue\":" + dice + "},\"animation\":{\"mainAnimation\":[\"0\"],\"idleAnimation\":[\"idle\"],\"attackAnimation\":[\"attack\"],\"deathAnimation\":[\"death\"]}}");
        return Api("POST", "quest-events", "{\"playerActions\":[],\"monsterRoom\":{\"monster\":" + monster + ",\"monsterHand\":[20],\"lootOverride\":" + loot
            + ",\"lootRoomType\":\"basic\",\"backgroundImage\":{\"url\":\"" + Uploads("cave-hall.png") + "\"}}}");
    }

    public static string Uploads(string file) => Environment.GetEnvironmentVariable("GAME_IMAGES_URL") + "/uploads/" + file;

    /// <summary>Level <paramref name="level"/> of the room table draws only <paramref name="subType"/> rooms of the biome, and the decision point given holds the event.</summary>
    public static void Level(int level, string biome, string subType, string decisionPoint, string questEvent, string more = "")
    {
        RoomLevel row = MainMenuManager._instance.roomTable.levels[level];
        row.biome = biome;
        row.basic = row.mini = row.boss = row.treasure = row.trap = 0;
        typeof(RoomLevel).GetField(subType).SetValue(row, 1);
        Api("PUT", "decision-points/" + decisionPoint, "{\"event\":" + questEvent + more + "}");
    }

    /// <summary>A deck of the seed player holding these cards (ids of cards, not player cards).</summary>
    public static void Deck(params string[] cards)
    {
        string playerCards = string.Join(",", cards.Select(card => Api("POST", "player-cards", "{\"card\":" + card + ",\"player\":1}")));
        Api("POST", "decks", "{\"name\":\"Test deck\",\"selected\":false,\"player\":1,\"playerCards\":[" + playerCards + "]}");
    }

    /// <summary>An equippable card of the slot with the crystal cost and dungeon uses given.</summary>
    public static string Equippable(string name, string slot, int cost, int dungeonUses) => Api("POST", "cards", "{\"name\":\"" + name
        + "\",\"rarity\":\"common\",\"cardType\":\"hero\",\"target\":\"self\",\"cardImage\":{\"url\":\"" + Uploads("cap.png")
        + "\"},\"equippableModifier\":{\"value\":1,\"opposingValue\":0,\"dungeonUses\":" + dungeonUses + ",\"capacity\":0,\"crystalCost\":{\"crystals\":[{\"amount\":"
        + cost + ",\"color\":\"gold\"}]},\"equippableSlotTypes\":[\"" + slot + "\"]}}");

    /// <summary>Main menu, Enter Dungeon, the first character and the deck tile given, Enter.</summary>
    public static void Start(GameSession game, string deckTile = "DeckTile(Clone)")
    {
        game.Do("click OnClickEnterDungeon");
        Choose(game, deckTile);
    }

    /// <summary>On character selection: the first character and the deck tile given, Enter.</summary>
    public static void Choose(GameSession game, string deckTile = "DeckTile(Clone)")
    {
        game.Do("click CharacterSelectionPanel(Clone)/Characters/CharacterSelectionUiElement(Clone)");
        game.Do("click CharacterSelectionPanel(Clone)/Details/Confirm");
        game.Do("click CharacterSelectionPanel(Clone)/Decks/" + deckTile);
        game.Do("click CharacterSelectionPanel(Clone)/Enter");
    }

    /// <summary>Into the first room: the flavour popup closed, the dice rolled, the monster's cards played and the hand dealt.</summary>
    public static void Roll(GameSession game)
    {
        game.Do("click " + PopupSubmit);
        game.Do("click " + Gameplay + "ClickToRoll");
        game.Do("wait 4");
    }

    /// <summary>Waits (real time) for the broker to receive at the address the message of this run's dungeon, not a late one of an earlier test's run.</summary>
    public static string Message(GameSession game, string address)
    {
        string dungeon = GameData.instance.getCurrentDungeon().id;
        Func<StandIn.BrokerMessage, bool> ours = m => m.Address == address && m.Body.Contains(dungeon);
        for (int i = 0; i < 100 && !game.Servers.Messages.Any(ours); i++) Thread.Sleep(100);
        return game.Servers.Messages.Single(ours).Body;
    }
}

/// <summary>A dungeon run from character selection's Enter: the first room, dice, monster cards, equipping, loot, the next room and a loss.</summary>
public class RunTests
{
    [Fact]
    public void ARunWinsItsFirstRoomWithEquippedAndPlayedCardsAndIsKilledInTheNextLevelsRoom()
    {
        using GameSession game = Run.DemoPlayer("{\"contiguousRooms\":0}");
        Run.Deck("5", "6", "2", "2");
        string loot = Run.OnlyLootCard(1);
        Run.Level(0, "cave", "basic", "1", Run.MonsterRoom(5, loot), ",\"resolutionFlavorText\":\"The rat flees.\"");
        Run.Level(1, "temple", "basic", "6", Run.MonsterRoom(20, loot));

        Run.Start(game, "DeckTile(Clone)#2");
        string screen = game.Look();
        Assert.Contains("MessagePopup/Popup/Container/MessagePopupContent(Clone)/Title [Text] Dripping Tunnel", screen);
        Assert.Contains(Run.Gameplay + "ClickToRoll [Image, Button] Click to roll", screen);
        Assert.Contains(Run.Gameplay + "Crystals/Count [Text] 6", screen);
        Assert.NotNull(MainMenuManager._instance.bgSR.sprite);
        Assert.Equal("caveBG", GameObject.Find("SFXManager/Music").GetComponent<AudioSource>().clip.name);
        Assert.NotNull(MainMenuManager._instance.characterEnemySR.GetComponentInChildren<Spine.Unity.SkeletonAnimation>().skeleton);
        Assert.NotNull(MainMenuManager._instance.characterPlayerSR.GetComponentInChildren<Spine.Unity.SkeletonAnimation>().skeleton);

        // The dice roll, the monster plays its Claw (5 + 1), then the hand is dealt.
        Run.Roll(game);
        screen = game.Look();
        Assert.Contains(Run.Monster + "Dice/MonsterDie/D6/Value [Text] 5", screen);
        Assert.Contains(Run.Monster + "Dice/PlayerDie/D6/Value [Text] " + MonsterRoomPanel.Instance.PlayerDiceRollValue, screen);
        Assert.Contains(Run.Monster + "Dice/MonsterTotal/Total [Text] <size=100><color=#B30000>6</size></color> = 1+", screen);
        Assert.Contains(Run.Gameplay + "MonsterCards/MonsterCard-common(Clone)/Name [Text] Claw", screen);
        Assert.Contains(Run.Hand + " [Image, Button] Gladius", screen);
        Assert.Contains(Run.Gameplay + "Hand/Card-Frame-uncommon(Clone) [Image, Button] Iron Boots", screen);

        // Equipping: the card leaves the hand for its slot and the character, its cost is paid and its value joins the total.
        // The roll is set low, so that the daggers, not the equipped cards, put the player ahead.
        int die = GameData.instance.playerDiceNumber = 1;
        game.Do("drag " + Run.Hand + " " + Run.Gameplay + "Equipment/righthand");
        game.Do("drag " + Run.Gameplay + "Hand/Card-Frame-uncommon(Clone) " + Run.Gameplay + "Equipment/leftfoot");
        screen = game.Look();
        Assert.Contains(Run.Gameplay + "Equipment/righthand/Card-Frame-common(Clone) [Image, Button] Gladius", screen);
        Assert.Contains(Run.Gameplay + "Equipment/leftfoot/Card-Frame-uncommon(Clone) [Image, Button] Iron Boots", screen);
        Assert.Contains(Run.Hand + " [Image, Button] Throwing Dagger", screen);
        Assert.Contains(Run.Gameplay + "Crystals/Count [Text] 4", screen);
        Assert.Contains(Run.Monster + "Dice/PlayerTotal/Total [Text] +3 = <size=100><color=#0088E5>" + (die + 3) + "</size>", screen);
        Assert.Equal(1, GameObject.Find("righthand slot").transform.childCount);

        // The daggers put the player ahead: the room is won, once; three loot choices, a card claimed.
        game.Do("click " + Run.Hand);
        game.Do("click " + Run.Hand + "#2");
        game.Do("wait 4");
        screen = game.Look();
        Assert.Contains(Run.Monster + "Loot/Loot2/CardPoint/Card-Frame-common(Clone) [Image, Button] Wooden Club", screen);
        game.Do("click " + Run.Monster + "Loot/Loot0/Claim");
        Assert.Equal("Wooden Club", (string)JObject.Parse(Run.Message(game, "playercards-events"))["data"]["card"]["name"]);
        screen = game.Look();
        Assert.Contains(Run.Hand + "#3 [Image, Button] Wooden Club", screen);
        Assert.Contains("MessagePopupContent(Clone)/Message [Text] The rat flees.", screen);
        game.Do("click " + Run.PopupSubmit);
        Assert.Equal("right", GameData.instance.direction);

        // The next room comes from level 1 (temple); the equipped cards are back in their slots.
        game.Do("click " + Run.Gameplay + "RightChevron");
        game.Do("wait 3");
        screen = game.Look();
        Assert.Contains("MessagePopupContent(Clone)/Title [Text] Broken Nave", screen);
        Assert.Contains(Run.Gameplay + "Equipment/righthand/Card-Frame-common(Clone) [Image, Button] Gladius", screen);
        Assert.Contains(Run.Gameplay + "Equipment/leftfoot/Card-Frame-uncommon(Clone) [Image, Button] Iron Boots", screen);

        // Evaluating behind: killed, the statistics updated, the game-over panel after 3 seconds.
        Run.Roll(game);
        game.Do("click " + Run.Gameplay + "Submit");
        Assert.DoesNotContain("GameOverPanel(Clone)", game.Look());
        game.Do("wait 3");
        Assert.Contains("GameOverPanel(Clone)/RoomsCompleted [Text] 1", game.Look());
        JToken stats = game.Servers.Collection("player-stats").Single(s => (string)s["id"] == "3");
        Assert.Equal(1, (int)stats["contiguousRooms"]);
        Assert.Equal("Test Rat", (string)stats["killedBy"]["name"]);
    }

    [Fact]
    public void EquippingTakesOnlyTheCardsSlotWithCrystalsAndDungeonUsesLeftAnEquippedBagTakesAnyCardAndATieLoses()
    {
        using GameSession game = Run.DemoPlayer();
        Run.Deck("5", Run.Equippable("Heavy Helm", "head", 9, 3), Run.Equippable("Broken Helm", "head", 1, 0), "7", "12");
        Run.Level(0, "cave", "basic", "1", Run.MonsterRoom(20, Run.OnlyLootCard(1)));
        Run.Start(game, "DeckTile(Clone)#2");
        Run.Roll(game);

        // Refused: the Gladius on the head, the Heavy Helm (9 crystals of 6), the Broken Helm (no dungeon uses left).
        game.Do("drag " + Run.Hand + " " + Run.Gameplay + "Equipment/head");
        game.Do("drag " + Run.Hand + "#2 " + Run.Gameplay + "Equipment/head");
        game.Do("drag " + Run.Hand + "#3 " + Run.Gameplay + "Equipment/head");
        string screen = game.Look();
        Assert.DoesNotContain(Run.Gameplay + "Equipment/head/", screen);
        Assert.Contains(Run.Hand + "#3 [Image, Button] Broken Helm", screen);
        Assert.Contains(Run.Gameplay + "Crystals/Count [Text] 6", screen);

        // The Backpack goes on; then the shield, though no bag card, goes into it and leaves the hand.
        game.Do("drag " + Run.Gameplay + "Hand/Card-Frame-rare(Clone) " + Run.Gameplay + "Equipment/bag");
        game.Do("drag " + Run.Hand + "#4 " + Run.Gameplay + "Equipment/bag");
        screen = game.Look();
        Assert.Contains(Run.Gameplay + "Equipment/bag/Card-Frame-rare(Clone) [Image, Button] Backpack", screen);
        Assert.DoesNotContain("Wooden Shield", screen);
        Assert.Equal(new[] { "Gladius", "Heavy Helm", "Broken Helm" }, GameData.instance.playerHandCards.Select(c => c.card.name));
        Assert.Contains(Run.Gameplay + "Crystals/Count [Text] 5", screen);

        // Level with the monster is not ahead of it: Evaluate loses.
        GameData.instance.playerDiceNumber = GameData.instance.monsterDiceNumber + GameData.instance.monsterCardValueTotal - GameData.instance.PlayerCardValueTotal;
        game.Do("click " + Run.Gameplay + "Submit");
        game.Do("wait 3");
        Assert.Contains("GameOverPanel(Clone)", game.Look());
    }

    [Fact]
    public void ASecondRunAfterALossHasAFreshPanelAndMonsterTotalAndTheMusicOfItsOwnFirstRoom()
    {
        using GameSession game = Run.DemoPlayer();
        string loot = Run.OnlyLootCard(1);
        Run.Level(0, "cave", "basic", "1", Run.MonsterRoom(20, loot));
        Run.Start(game);
        Run.Roll(game);
        game.Do("drag " + Run.Hand + " " + Run.Gameplay + "Equipment/righthand");
        game.Do("click " + Run.Gameplay + "Submit");
        game.Do("wait 3");

        // From the game-over panel through the deck builder into a run that starts in the temple.
        Run.Level(0, "temple", "basic", "6", Run.MonsterRoom(20, loot));
        game.Do("click GameOverPanel(Clone)/ClickDeckBuilder");
        game.Do("click DeckManagerPanel(Clone)/CloseDeckManager");
        Run.Choose(game);
        Assert.Equal("templeBG", GameObject.Find("SFXManager/Music").GetComponent<AudioSource>().clip.name);
        Run.Roll(game);
        string screen = game.Look();
        Assert.Contains(Run.Monster + "Dice/MonsterTotal/Total [Text] <size=100><color=#B30000>21</size></color> = 1+", screen);
        Assert.DoesNotContain(Run.Gameplay + "Equipment/righthand/", screen);
    }

    [Fact]
    public void ADungeonRunAfterALostQuestDrawsItsNextRoomFromTheRoomTableNotTheDecisionPointsWays()
    {
        using GameSession game = Run.DemoPlayer();
        string loot = Run.OnlyLootCard(1);
        Run.Api("PUT", "decision-points/21", "{\"event\":" + Run.MonsterRoom(20, loot) + "}");
        // The quick start's quest holds its start as it was stored, so it is pointed at the changed one.
        Run.Api("PUT", "quests/12", "{\"start\":21}");
        game.Do("click OnClickStartQuest");
        Run.Roll(game);
        game.Do("click " + Run.Gameplay + "Submit");
        game.Do("wait 3");
        game.Do("click GameOverPanel(Clone)/ClickDeckBuilder");
        game.Do("click DeckManagerPanel(Clone)/CloseDeckManager");
        game.Do("click CharacterSelectionPanel(Clone)/MainMenu");

        Run.Level(0, "cave", "treasure", "1", Run.TreasureRoom(loot));
        Run.Level(1, "temple", "basic", "6", Run.MonsterRoom(20, loot));
        Run.Start(game);
        game.Do("click " + Run.PopupSubmit);
        game.Do("click SkipLoot");
        game.Do("click " + Run.Gameplay + "RightChevron");
        game.Do("wait 3");
        Assert.Contains("MessagePopupContent(Clone)/Title [Text] Broken Nave", game.Look());
    }

    [Fact]
    public void AMonsterCardAddsItsValueToTheMonsterAndItsOpposingValueToThePlayer()
    {
        using GameSession game = new GameSession();
        GameData.instance.monsterCardValueTotal = 2;
        MonsterRoomPanel.Show().AddMonsterCardValue(8, 3, -1);
        Assert.Equal(5, GameData.instance.monsterCardValueTotal);
        Assert.Equal(-1, GameData.instance.playerUsedCardsTotalValue);
        string screen = game.Look();
        Assert.Contains(Run.Monster + "Dice/MonsterTotal/Card [Text] +3", screen);
        Assert.Contains(Run.Monster + "Dice/PlayerTotal/Card [Text] -1", screen);
    }

    [Fact]
    public void TheShippedRoomTableDrawsEachLevelsBiomeAndOnlyItsWeightedSubTypes()
    {
        RoomTable table = JObject.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(GameStart.DataPath(), "Resources", "MainScene.json")))["roomTable"].ToObject<RoomTable>();
        RoomMatrix matrix = new RoomMatrix();
        foreach (DecisionPoint.Biome biome in Enum.GetValues<DecisionPoint.Biome>())
            foreach (DecisionPoint.BiomeSubType subType in Enum.GetValues<DecisionPoint.BiomeSubType>())
                matrix.addRoom(new DecisionPoint { id = biome + "" + subType, biome = biome, biomeSubType = subType });
        var first = Enumerable.Range(0, 2000).Select(_ => new RoomSelection(table.levels[0], matrix).selectRoom()).ToList();
        Assert.All(first, room => Assert.Equal(DecisionPoint.Biome.cave, room.biome));
        Assert.DoesNotContain(first, room => room.biomeSubType == DecisionPoint.BiomeSubType.boss);
        Assert.InRange(first.Count(room => room.biomeSubType == DecisionPoint.BiomeSubType.basic), 1000, 1400);
        Assert.Contains(Enumerable.Range(0, 2000).Select(_ => new RoomSelection(table.levels[2], matrix).selectRoom()), room => room.biomeSubType == DecisionPoint.BiomeSubType.boss);
        Assert.Equal(DecisionPoint.Biome.temple, new RoomSelection(table.levels[3], matrix).selectRoom().biome);
    }

    [Fact]
    public void AnAchievementIsReadBackFromItsJson()
    {
        Achievement named = Achievement.fromJSON(new Achievement("4", "Rat slayer", AchievementType.newMonsterDefeated).toJSON());
        Assert.Equal(("4", "Rat slayer", AchievementType.newMonsterDefeated), (named.id, named.name, named.type));
        Achievement card = Achievement.fromJSON(new Achievement(Card.createCard("5"), null).toJSON());
        Assert.Equal(("5", AchievementType.newCardsCollected), (card.card.id, card.type));
    }
}
