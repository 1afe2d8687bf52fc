/*
 * Sets up runs of trap and treasure rooms through the API and plays them with click and look
 * commands. It checks the hand, the buttons, the broker messages and the game-over figures. Other
 * tests drive panels directly: trap headings per special ability, loot slots refilled after a card
 * that failed to load, and combining loots. One test needs no game at all. It draws loot from the
 * scene file's loot table with a seeded Random, so its counts fall within fixed ranges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>Trap rooms and treasure rooms in a run, and the loot draws they rest on.</summary>
public class RoomTests
{
    const string Trap = "TrapRoomPanel(Clone)/", Treasure = "TreasureRoomPanel(Clone)/Loot/";

    [Fact]
    public void ATrapCardIsTakenIntoTheHandAndTreasureIsSkippedOrClaimedAsACardOrCrystals()
    {
        using GameSession game = Run.DemoPlayer();
        Run.NoLootToDraw();
        Run.Level(0, "cave", "trap", "5", "5");
        Run.Level(1, "temple", "treasure", "9", Run.TreasureRoom(Run.Loot("\"crystals\":[{\"amount\":4,\"color\":\"red\"}]")), ",\"resolutionFlavorText\":\"You leave the offering.\"");
        Run.Level(2, "dungeon", "treasure", "14", Run.TreasureRoom(Run.Loot("\"cards\":[7]")));
        Run.Level(3, "temple", "treasure", "9", Run.TreasureRoom(Run.Loot("\"crystals\":[{\"amount\":4,\"color\":\"red\"}]")));

        // The trap: its card and the heading of its ability; taking it puts it in the hand and brings back the buttons.
        Run.Start(game);
        game.Do("click " + Run.PopupSubmit);
        string screen = game.Look();
        Assert.Contains(Trap + "Trap/Holder/Card-Frame-common(Clone) [Image, Button] Pit Trap", screen);
        Assert.Contains(Trap + "Heading [Text] Select a card to discard", screen);
        // Until the trap card is taken, Submit is hidden and the left chevron reads Run Away.
        Assert.DoesNotContain(Run.Gameplay + "Submit", screen);
        Assert.Contains(Run.Gameplay + "LeftChevron [Image, Button] Run Away", screen);
        game.Do("click " + Trap + "Trap/Holder/Card-Frame-common(Clone)");
        screen = game.Look();
        Assert.Contains(Run.Hand + "#5 [Image, Button] Pit Trap", screen);
        Assert.Contains(Trap + "Heading [Text] Go To Next Room", screen);
        Assert.Contains(Run.Gameplay + "Submit [Image, Button] Submit", screen);
        Assert.Contains(Run.Gameplay + "Leave [Image, Button] Leave", screen);
        // Once the card is taken, Submit and Leave appear and the left chevron offers to leave
        // with the treasure.
        Assert.Contains(Run.Gameplay + "LeftChevron [Image, Button] Leave \n (Keep Treasure)", screen);
        // The taken trap card is the last card in the hand.
        Assert.Equal("Pit Trap", GameData.instance.playerHandCards.Last().card.name);

        // A treasure room: the choices drawn when it was set up; Skip submits it, and its resolution shows.
        game.Do("click " + Run.Gameplay + "RightChevron");
        game.Do("click " + Run.PopupSubmit);
        screen = game.Look();
        Assert.Contains(Treasure + "Loot2/Amount [Text] 4", screen);
        Assert.Contains(Run.Gameplay + "LeftChevron [Image, Button] Leave \n (Keep Treasure)", screen);
        // Skip submits the room without claiming anything, and the level's resolution text shows
        // in the popup.
        game.Do("click " + Treasure + "SkipLoot");
        screen = game.Look();
        Assert.DoesNotContain("TreasureRoomPanel", screen);
        Assert.Contains("MessagePopupContent(Clone)/Message [Text] You leave the offering.", screen);

        // A card claimed: into the hand, to the broker, counted as obtained.
        game.Do("click " + Run.PopupSubmit);
        game.Do("click " + Run.Gameplay + "RightChevron");
        game.Do("click " + Run.PopupSubmit);
        screen = game.Look();
        // The loot holds one card, so the slots show the same Backpack card, and claiming the
        // middle slot takes it.
        Assert.Contains(Treasure + "Loot0/CardPoint/Card-Frame-rare(Clone) [Image, Button] Backpack", screen);
        Assert.Contains(Treasure + "Loot2/CardPoint/Card-Frame-rare(Clone) [Image, Button] Backpack", screen);
        game.Do("click " + Treasure + "Loot1/Claim");
        // The claim sends a playercards-events message that adds the card and does not remove one.
        JObject sent = JObject.Parse(Run.Message(game, "playercards-events"));
        Assert.Equal("Backpack", (string)sent["data"]["card"]["name"]);
        Assert.True((bool)sent["data"]["addingCard"] && !(bool)sent["data"]["removingCard"]);
        screen = game.Look();
        Assert.Contains(Run.Gameplay + "Hand/Card-Frame-rare(Clone) [Image, Button] Backpack", screen);
        Assert.DoesNotContain("TreasureRoomPanel", screen);
        // The claimed card is the only card counted as obtained in this run.
        Assert.Equal("Backpack", PlayerStats.Instance.GameOver.ObtainedCards.Single().card.name);

        // Crystals claimed: the counter goes up by them.
        game.Do("click " + Run.Gameplay + "RightChevron");
        game.Do("click " + Run.PopupSubmit);
        game.Do("click " + Treasure + "Loot0/Claim");
        screen = game.Look();
        // A count of 10 with a delta of +4 means the counter stood at 6 before the claim, and the
        // same 4 goes into CrystalEarned.
        Assert.Contains(Run.Gameplay + "Crystals/Count [Text] 10", screen);
        Assert.Contains(Run.Gameplay + "Crystals/Delta [Text] +4", screen);
        Assert.Equal(4, PlayerStats.Instance.GameOver.CrystalEarned);
    }

    [Fact]
    public void ATrapCardWithoutASpecialAbilityMakesTheRoomLoadAgain()
    {
        using GameSession game = Run.DemoPlayer();
        // Trap card 2 has no special ability, so the room fails to load.
        Run.Level(0, "cave", "trap", "5", Run.Api("POST", "quest-events", "{\"playerActions\":[],\"trapRoom\":{\"traps\":[2],\"backgroundImage\":{\"url\":\""
            + Run.Uploads("pit.png") + "\"}}}"));
        Run.Start(game);
        string screen = game.Look();
        Assert.Contains("MessagePanel(Clone)/Message [Text] Failed to load assets.\nTrying again...", screen);
        Assert.DoesNotContain("TrapRoomPanel", screen);
        Assert.Equal(RoomType.Trap, GameData.instance.loadingStatus.roomType);
        // Every two seconds the room is set up again, and its trap card asked for again.
        string heard = SceneKit.Heard(() => game.Do("wait 5"));
        // Over five seconds, with a try every two seconds, the card is requested two or three
        // times depending on timing.
        Assert.InRange(heard.Split('\n').Count(line => line.Contains("GET /api/cards/2?")), 2, 3);
        screen = game.Look();
        Assert.Contains("MessagePanel(Clone)/Message [Text] Failed to load assets.\nTrying again...", screen);
        Assert.DoesNotContain("TrapRoomPanel", screen);
        // Once the card has its ability, the next try loads the room.
        Run.Api("PUT", "cards/2", "{\"specialAbilities\":[{\"type\":\"discardCard\"}]}");
        game.Do("wait 3");
        Assert.Contains("TrapRoomPanel(Clone)/Heading [Text] Select a card to discard", game.Look());
    }

    [Fact]
    public void TheTrapHeadingFollowsTheTrapCardsAbility()
    {
        using GameSession game = new GameSession();
        // These are the expected headings per ability; knockoutModifier and lootPercentModifier
        // share one text.
        var headings = new Dictionary<SpecialAbilityTypes, string>
        {
            [SpecialAbilityTypes.discardCard] = "Select a card to discard",
            [SpecialAbilityTypes.knockoutModifier] = "Trap Room - Select card to move next",
            [SpecialAbilityTypes.lootPercentModifier] = "Trap Room - Select card to move next",
            [SpecialAbilityTypes.replaceCard] = "Select a card to replace",
        };
        foreach (var pair in headings)
        {
            Card card = Card.fromJSON("{\"id\":\"31\",\"name\":\"Trap\",\"rarity\":\"common\",\"cardImage\":{\"url\":\"" + Run.Uploads("trap.png")
                + "\"},\"specialAbilities\":[{\"type\":\"" + pair.Key + "\"}]}");
            // Each pass shows the panel again and prepares it with a one-card list holding this
            // ability's trap.
            TrapRoomPanel.Show().PrepareTrap(new List<PlayerCard> { PlayerCard.getInstance(card, null) });
            Assert.Equal(pair.Value, TrapRoomPanel.Instance.HeadingText.text);
        }
        // Only the replace-card trap counts as a collected card.
        Assert.Equal("Trap", PlayerStats.Instance.GameOver.ObtainedCards.Single().card.name);
    }

    /// <summary>
    /// Builds a loot from only an id, a type and a rarity, with its flag false.
    /// </summary>
    static Loot Loot(string id, LootType type, LootRarityType rarity) => new Loot(id, type, false, rarity);

    [Fact]
    public void LootIsDrawnFromTheRowOfTheRoomsTypeAndFallsBackOnTheRoomsOverride()
    {
        // Reads the lootTable field from the scene's JSON resource.
        LootTable table = JObject.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(GameStart.DataPath(), "Resources", "MainScene.json")))["lootTable"].ToObject<LootTable>();
        LootMatrix matrix = new LootMatrix();
        // The matrix holds a common card, common crystals and a boss card. The override loot is
        // passed to each draw as its fallback.
        foreach (Loot loot in new[] { Loot("common card", LootType.card, LootRarityType.common), Loot("common crystals", LootType.crystal, LootRarityType.common),
                     Loot("boss card", LootType.card, LootRarityType.commonboss) })
            matrix.addLoot(loot);
        Loot fallback = Loot("override", LootType.card, LootRarityType.rare);
        // Each set is 3000 draws, and only the id of each drawn loot is kept.
        List<string> Draws(LootSelection selection) => Enumerable.Range(0, 3000).Select(_ => selection.selectLoot(fallback).id).ToList();

        // Random(1) makes the basic draws repeatable. The common card must come 1150 to 1390 times
        // (about 38 to 46 per cent), the override 1090 to 1310 times (about 36 to 44 per cent),
        // and the boss card never.
        List<string> basic = Draws(new LootSelection(new TreasureRoom { lootRoomType = "basic" }, table, matrix, new Random(1)));
        Assert.DoesNotContain("boss card", basic);
        Assert.InRange(basic.Count(id => id == "common card"), 1150, 1390);
        Assert.InRange(basic.Count(id => id == "override"), 1090, 1310);
        // A boss room draws the boss card and never the common card.
        List<string> boss = Draws(new LootSelection(new TreasureRoom { lootRoomType = "boss" }, table, matrix, new Random(1)));
        Assert.DoesNotContain("common card", boss);
        Assert.Contains("boss card", boss);
        // A trap room of boss type draws the boss card too, here without a Random passed in.
        Assert.Contains("boss card", Draws(new LootSelection(new TrapRoom { lootRoomType = "boss" }, table, matrix)));
    }

    [Fact]
    public void LootPreparedAgainFillsTheSlotsFromTheFirstAndACardThatFailedToLoadTakesItsSlotOnceItLoads()
    {
        using GameSession game = Run.DemoPlayer();
        // The card is created and then deleted, so its id is known but fetching it fails.
        string lateCard = "{\"name\":\"Late Card\",\"rarity\":\"common\",\"cardImage\":{\"url\":\"" + Run.Uploads("late.png") + "\"}}", late = Run.Api("POST", "cards", lateCard);
        Run.Api("DELETE", "cards/" + late);
        List<Crystal> Crystals(params int[] amounts) => amounts.Select(amount => new Crystal(amount, "red")).ToList();
        // The loot has crystals of 2 and two cards: card 1 and the late card.
        Loot loot = new Loot("1", LootType.card, false, LootRarityType.common, new List<IDValue> { new IDValue { id = "1" }, new IDValue { id = late } }, Crystals(2));
        // Both panels are first filled with three crystal slots of 9, so the second preparation
        // has to overwrite the slots starting from the first.
        MonsterRoomPanel.Show().PrepareLoot(new Loot { crystals = Crystals(9, 9, 9) });
        TreasureRoomPanel.Show().PrepareLoot(new Loot { crystals = Crystals(9, 9, 9) });

        // The late card is asked for again and again; then it is there.
        MonsterRoomPanel.Instance.PrepareLoot(loot);
        TreasureRoomPanel.Instance.PrepareLoot(loot);
        string heard = SceneKit.Heard(() => game.Do("wait 1"));
        // More than two requests within one second show that the card is retried repeatedly.
        Assert.True(heard.Split('\n').Count(line => line.Contains("GET /api/cards/" + late + "?")) > 2);
        // The card is posted again, and after the next wait both panels show it.
        Run.Api("POST", "cards", lateCard);
        game.Do("wait 1");
        string screen = game.Look();
        foreach (string slots in new[] { "MonsterRoomPanel(Clone)/Loot/", "TreasureRoomPanel(Clone)/Loot/" })
        {
            // Slot 0 now holds the 2 crystals in place of the earlier 9.
            Assert.Contains(slots + "Loot0/Amount [Text] 2", screen);
            // Slots 1 and 2 hold the two cards. Their names are sorted so the order of the slots
            // does not matter.
            Assert.Equal(new[] { "Late Card", "Wooden Club" }, Regex.Matches(screen, "^" + Regex.Escape(slots) + @"Loot[12]/CardPoint/Card-Frame-common\(Clone\)(#\d+)? \[Image, Button\] (.*)$",
                RegexOptions.Multiline).Select(match => match.Groups[2].Value.Trim()).Order());
        }
    }

    [Fact]
    public void CombinedLootKeepsEveryListOfEachDraw()
    {
        // Each combineLoot call appends the drawn loot's lists, and null lists add nothing.
        Loot combined = new Loot();
        combined.combineLoot(new Loot("1", LootType.card, true, LootRarityType.rare, new List<IDValue> { new IDValue { id = "7" } }, new List<Crystal> { new Crystal(2, "blue") }));
        combined.combineLoot(new Loot("2", LootType.crystal, false, LootRarityType.common, null, new List<Crystal> { new Crystal(3, "red") }));
        combined.combineLoot(new Loot("3", LootType.token, false, LootRarityType.common, null, null, new List<Token> { new Token { amount = 1 } }));
        combined.combineLoot(new Loot("4", LootType.card, false, LootRarityType.common, new List<IDValue> { new IDValue { id = "1" } }));
        // Card ids come in draw order, 7 then 1; crystal amounts are 2 then 3; the single token
        // comes from the third draw.
        Assert.Equal(new[] { "7", "1" }, combined.cards.Select(card => card.id));
        Assert.Equal(new[] { 2, 3 }, combined.crystals.Select(crystal => crystal.amount));
        Assert.Single(combined.tokens);
    }
}
