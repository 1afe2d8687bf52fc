/*
 * Builds the prefabs of a dungeon run. Register first registers, per rarity, a playable card frame
 * and a monster card. It then makes one frame rarity map, shared by the monster and treasure rooms
 * for their loot, and only after that builds the gameplay panel, the rooms and the end panels. The
 * CardExit and PlayCardArea strings link objects across builders: the gameplay panel tags children
 * with them, and each monster card's animation is pointed at the CardExit tag. Loot buttons find
 * their room at click time through the static Claim, which relies on each loot entry's place among
 * its siblings.
 */
using System;
using System.IO;
using System.Reflection;
using DG.Tweening;
using InterTheDungeon;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// A dungeon run: the card frames (hand, loot and trap cards) and the monster's cards per rarity, the
/// gameplay panel with its hand and equip slots, the monster room with its dice and loot, the trap
/// and treasure rooms, and the game-over and win panels with their level loaders.
/// </summary>
public static class RunPrefabs
{
    const string Frame = "Prefabs/UI/Items/Card-Frame-", MonsterCard = "Prefabs/UI/Items/MonsterCard-";
    /// <summary>
    /// These strings are used as object tags, so the gameplay panel and the monster card animation
    /// must agree on them.
    /// </summary>
    const string PlayCardArea = "Play Card Area", CardExit = "Card Exit";

    public static void Register()
    {
        foreach (RarityType rarity in Enum.GetValues<RarityType>())
        {
            CardFrame(Frame + rarity.ToString().ToLower());
            MonsterCardFrame(MonsterCard + rarity.ToString().ToLower());
        }
        // Built after the loop, since RarityMap loads the frames as it runs. One map instance is
        // handed to both rooms.
        CardRarityMap frames = Prefabs.RarityMap(Frame);
        GameplayPanel();
        MonsterRoomPanel(frames);
        TrapRoomPanel();
        TreasureRoomPanel(frames);
        EndPanels();
    }

    /// <summary>A player's card: name (child 0), image (child 1), combat figures, equip figures and slot icons; a click plays it.</summary>
    static void CardFrame(string path)
    {
        GameObject root = Ui.Prefab(path);
        root.AddComponent<Image>().sprite = Ui.BlankSprite;
        Button button = root.AddComponent<Button>();
        PlayableCard card = root.AddComponent<PlayableCard>();
        // Unlike the monster card, the player's card gets a Button, and its persistent click
        // listener goes to the card's own OnClick.
        button.onClick.AddPersistentListener(card.OnClick);
        // Name and Image go into no field; the order of these two calls is what makes them the
        // first and second children.
        Ui.Text(card, "Name");
        Ui.Image(card, "Image");
        GameObject combat = Ui.Child(card, "Combat");
        Ui.Set(card, "NonEquippableCostComponents", combat);
        Ui.Set(card, "NonEquippableCombatModifierText", Ui.Text(combat.transform, "Value"));
        Ui.Set(card, "NonEquippableCombatModifierIcon", Ui.Image(combat.transform, "ValueIcon").gameObject);
        Ui.Set(card, "NonEquippableCrystalCostText", Ui.Text(combat.transform, "Cost"));
        Ui.Set(card, "NonEquippableCrystalIcon", Ui.Image(combat.transform, "Crystal").gameObject);
        Ui.Set(card, "NonEquippableCombatUsesLeftText", Ui.Text(combat.transform, "UsesLeft"));
        GameObject equip = Ui.Child(card, "Equip");
        // Inside Equip the value label is added first, before the eight slot icons that SlotIcons
        // adds below it.
        Ui.Set(card, "EquippableCombatModifier", Ui.Text(equip.transform, "Value"));
        GameObject cost = Ui.Child(card, "EquipCost");
        Ui.Set(card, "EquippableCostComponents", cost);
        Ui.Set(card, "EquippableCrystalCostText", Ui.Text(cost.transform, "Cost"));
        Ui.Set(card, "EquippableCrystalCostIcon", Ui.Image(cost.transform, "Crystal"));
        // SlotIcons returns the Equip object itself, so EquippableModifierComponents holds both
        // the value and the icons. The raised first letters give fields such as HeadModifier.
        Ui.Set(card, "EquippableModifierComponents", SlotIcons(card, equip.transform, "Modifier", char.ToUpper));
    }

    /// <summary>The eight slot icons, hidden, each set on field prefix(slot) + suffix.</summary>
    static GameObject SlotIcons(Component card, Transform parent, string suffix, Func<char, char> firstLetter)
    {
        // firstLetter decides the field's casing. With char.ToUpper, leftHand and Modifier make
        // LeftHandModifier; with the identity function they make leftHandModifier. A missing field
        // makes Ui.Set throw MissingFieldException.
        foreach (string slot in new[] { "head", "leftHand", "rightHand", "bothHands", "leftFoot", "rightFoot", "bothFeet", "bag" })
        {
            Image icon = Ui.Image(parent, slot);
            icon.gameObject.SetActive(false);
            Ui.Set(card, firstLetter(slot[0]) + slot.Substring(1) + suffix, icon.gameObject);
        }
        return parent.gameObject;
    }

    /// <summary>A monster's card as it is played: name, image, power and cost; it flies to the monster's row.</summary>
    static void MonsterCardFrame(string path)
    {
        GameObject root = Ui.Prefab(path);
        root.AddComponent<Image>().sprite = Ui.BlankSprite;
        CardUiBase card = root.AddComponent<CardUiBase>();
        root.AddComponent<MonsterCardAnimation>();
        // The tag picker names the same CardExit tag that GameplayPanel puts on its CardExit
        // child.
        Ui.Set(root.GetComponent<MonsterCardAnimation>(), "cardExitTag", new MS.TagPicker { tag = CardExit });
        card.cardNameText = Ui.Text(card, "Name");
        card.cardImage = Ui.Image(card, "Image");
        card.powerComponents = Ui.Child(card, "Power");
        card.powerCountText = Ui.Text(card.powerComponents.transform, "Count");
        card.costComponents = Ui.Child(card, "Cost");
        card.costCountText = Ui.Text(card.costComponents.transform, "Count");
        card.crystalImage = Ui.Image(card.costComponents.transform, "Crystal").gameObject;
        // The identity function keeps the first letter lowercase, so the fields set are
        // headModifier, leftHandModifier and so on.
        card.equippableModifierComponents = SlotIcons(card, Ui.Child(card, "Slots").transform, "Modifier", c => c);
    }

    /// <summary>A monster-card rarity map for the scene's MainMenuManager.</summary>
    public static CardRarityMap MonsterCards() => Prefabs.RarityMap(MonsterCard);

    static void GameplayPanel()
    {
        GameplayPanel panel = Prefabs.Panel<GameplayPanel>();
        // Neither tagged object goes into a panel field. Only their tags connect them to other
        // code here, such as the monster card's cardExitTag.
        Ui.Child(panel, "CardExit").tag = CardExit;
        Ui.Image(panel, "PlayCardArea").gameObject.tag = PlayCardArea;
        Ui.Set(panel, "monsterCardsContent", Ui.Child(panel, "MonsterCards", typeof(HorizontalLayoutGroup)).transform);
        Ui.Set(panel, "playerCardSpawnPoint", Ui.Child(panel, "CardSpawnPoint").transform);
        // The button has a Text label reading Click to roll. It gets no listener, only a
        // PlayDiceAnimationButton component.
        Button roll = Ui.Button(panel, "ClickToRoll", null, "Click to roll");
        roll.gameObject.AddComponent<PlayDiceAnimationButton>();
        Ui.Set(panel, "clickToRollMessageObject", roll.gameObject);

        // The hand: dropping one of its cards on an equip slot asks the panel, which equips it.
        ReorderableList hand = Ui.Child(panel, "Hand", typeof(HorizontalLayoutGroup), typeof(ReorderableList)).GetComponent<ReorderableList>();
        hand.OnElementGrabbed.AddPersistentListener(panel.OnCardMoved);
        hand.OnElementDropped.AddPersistentListener(panel.OnCardDropped);
        hand.OnElementAdded.AddPersistentListener(panel.OnCardAdded);
        Ui.Set(panel, "PlayerCardsHolder", hand.transform);
        GameObject extra = Ui.Child(panel, "CardsExtra");
        Ui.Set(panel, "cardsExtraText", Ui.Tmp(extra.transform, "Count"));
        Ui.Set(panel, "cardsExtraObject", extra);
        extra.SetActive(false);
        Transform equipment = Ui.Child(panel, "Equipment").transform;
        foreach (EquippableSlotType slot in Enum.GetValues<EquippableSlotType>())
        {
            // One holder per EquippableSlotType value, each with its own ReorderableList and an
            // EquippableModifierHolder that is told its slot.
            GameObject holder = Ui.Child(equipment, slot.ToString(), typeof(Image), typeof(VerticalLayoutGroup), typeof(ReorderableList), typeof(EquippableModifierHolder));
            holder.GetComponent<EquippableModifierHolder>().currentSlotType = slot;
            // The field name is built from the enum value. Lowercase compound values map to
            // explicit names, so lefthand gives LeftHandEquippableHolder and bothhands gives
            // BothHandEquippableHolder. Any other value only has its first letter raised, so a
            // value named bag would give BagEquippableHolder.
            string name = slot switch
            {
                EquippableSlotType.lefthand => "LeftHand", EquippableSlotType.righthand => "RightHand", EquippableSlotType.bothhands => "BothHand",
                EquippableSlotType.leftfoot => "LeftFoot", EquippableSlotType.rightfoot => "RightFoot", EquippableSlotType.bothfeet => "BothFeet",
                _ => char.ToUpper(slot.ToString()[0]) + slot.ToString().Substring(1)
            };
            Ui.Set(panel, name + "EquippableHolder", holder.transform);
        }

        // Counters: the delta labels sit at child 1 of the crystals and child 2 of the tokens.
        Transform crystals = Ui.Child(panel, "Crystals").transform;
        Ui.Set(panel, "CrystalCount", Ui.Text(crystals, "Count", "0"));
        Ui.Text(crystals, "Delta").gameObject.SetActive(false);
        Transform tokens = Ui.Child(panel, "Tokens").transform;
        Ui.Image(tokens, "Icon");
        Ui.Set(panel, "TokenCount", Ui.Text(tokens, "Count", "0"));
        Ui.Text(tokens, "Delta").gameObject.SetActive(false);
        Ui.Set(panel, "KnockoutLimit", Ui.Text(panel, "Knockouts"));
        Ui.Set(panel, "SubmitButton", Ui.Button(panel, "Submit", panel.OnClickSubmit));
        Ui.Set(panel, "LeaveButton", Ui.Button(panel, "Leave", panel.OnClickLeave));

        // The left chevron reuses OnClickLeave, the same handler as the Leave button, and holds
        // the treasure image as its child.
        Button left = Ui.Button(panel, "LeftChevron", panel.OnClickLeave, "", true);
        Ui.Set(panel, "leftChevronButton", left);
        Ui.Set(panel, "leftChevronText", left.GetComponentInChildren<TMP_Text>());
        Ui.Set(panel, "treasureImage", Ui.Image(left, "Treasure"));
        Button right = Ui.Button(panel, "RightChevron", panel.LoadNextRoom, "Next Room", true);
        Ui.Set(panel, "rightChevronButton", right);
        Ui.Set(panel, "rightChevronText", right.GetComponentInChildren<TMP_Text>());
        right.gameObject.SetActive(false);
    }

    static void MonsterRoomPanel(CardRarityMap frames)
    {
        MonsterRoomPanel panel = Prefabs.Panel<MonsterRoomPanel>();
        GameObject dice = Ui.Child(panel, "Dice");
        Ui.Set(panel, "DicePanel", dice);
        foreach (bool player in new[] { true, false })
        {
            string side = player ? "Player" : "Monster";
            // Names are built from the side, giving PlayerTotal and PlayerDiceContent, or
            // MonsterTotal and MonsterDiceContent.
            Transform content = Ui.Child(dice.transform, side + "Total").transform;
            Ui.Tmp(content, "Total", "+0");
            Ui.Text(content, "Card");
            Ui.Set(panel, side + "DiceContent", content);

            // The spawner shows the smallest die that covers the roll, tumbling while its tween plays.
            DiceSpawner spawner = Ui.Child(dice.transform, side + "Die", typeof(DOTweenAnimation), typeof(DiceSpawner)).GetComponent<DiceSpawner>();
            Ui.Set(spawner, "isPlayerDice", player);
            // Five dice, D4 to D20, each recorded with its maximum face in maxDiceValue and hidden
            // until shown.
            DiceSpawner.Dice[] dices = Array.ConvertAll(new[] { 4, 6, 8, 12, 20 }, max =>
            {
                DiceAnimation die = Ui.Add<DiceAnimation>(spawner, "D" + max);
                Ui.Image(die, "Face");
                Ui.Set(die, "faceText", Ui.Tmp(die, "Value"));
                die.gameObject.SetActive(false);
                return new DiceSpawner.Dice { maxDiceValue = max, dice = die.gameObject };
            });
            Ui.Set(spawner, "dices", dices);
            // includeInactive is true because every die was just deactivated; without it, each
            // lookup would find no label. The only TMP_Text in a die is its Value label, and this
            // array keeps the same order as dices.
            Ui.Set(spawner, "diceValueTexts", Array.ConvertAll(dices, d => d.dice.GetComponentInChildren<TMP_Text>(true)));
        }
        Ui.Set(panel, "LootPanel", Loots(panel, frames));
        // LootPanel is read back from the panel, so the Ui.Set above must come first. SkipLoot is
        // added inside the loot row after the three loot entries, which leaves those entries at
        // sibling indexes 0 to 2.
        Ui.Handlers(panel.LootPanel.transform, panel, "SkipLoot");
    }

    /// <summary>Three loot choices; each Claim calls the panel's ClaimLoot with the choice's index, as the inspector wires it.</summary>
    static GameObject Loots(MonoBehaviour panel, CardRarityMap frames)
    {
        GameObject loots = Ui.Child(panel, "Loot", typeof(HorizontalLayoutGroup));
        // Three entries, Loot0 to Loot2, created in order so that each entry's sibling index
        // equals its array index.
        LootSelectionUi[] uis = new LootSelectionUi[3];
        for (int i = 0; i < uis.Length; i++)
        {
            uis[i] = Ui.Add<LootSelectionUi>(loots.transform, "Loot" + i);
            Ui.Set(uis[i], "iconImage", Ui.Image(uis[i], "Icon"));
            Ui.Set(uis[i], "amountText", Ui.Text(uis[i], "Amount"));
            Ui.Set(uis[i], "cardRarityMap", frames);
            Ui.Set(uis[i], "cardPoint", Ui.Child(uis[i], "CardPoint").transform);
            // CreateDelegate with a target and a static MethodInfo binds the entry as Claim's
            // first argument. The parameterless UnityAction therefore calls Claim with this very
            // entry.
            Ui.Set(uis[i], "claimLootButton", Ui.Button(uis[i], "Claim", (UnityEngine.Events.UnityAction)Delegate.CreateDelegate(
                typeof(UnityEngine.Events.UnityAction), uis[i], typeof(RunPrefabs).GetMethod(nameof(Claim), BindingFlags.Static | BindingFlags.NonPublic))));
        }
        Ui.Set(panel, "lootUis", uis);
        return loots;
    }

    static void Claim(LootSelectionUi loot)
    {
        // The index is the entry's place under the loot row: Loot1 is sibling 1, so it claims
        // index 1. Any child inserted before the entries would shift it.
        int index = loot.transform.GetSiblingIndex();
        // GetComponentInParent checks the entry's own object and then walks upward. If no
        // MonsterRoomPanel is found, the entry must sit under a TreasureRoomPanel, or the else
        // branch throws.
        MonsterRoomPanel monsterRoom = loot.GetComponentInParent<MonsterRoomPanel>();
        if (monsterRoom != null) monsterRoom.ClaimLoot(index);
        else loot.GetComponentInParent<TreasureRoomPanel>().ClaimLoot(index);
    }

    /// <summary>The trap card's holder at child 0 of child 0, the heading at child 1.</summary>
    static void TrapRoomPanel()
    {
        TrapRoomPanel panel = Prefabs.Panel<TrapRoomPanel>();
        Ui.Child(Ui.Child(panel, "Trap").transform, "Holder");
        Ui.Text(panel, "Heading");
    }

    static void TreasureRoomPanel(CardRarityMap frames)
    {
        TreasureRoomPanel panel = Prefabs.Panel<TreasureRoomPanel>();
        // Unlike the monster room, the loot row is not stored in a panel field here; only lootUis,
        // set inside Loots, reaches the panel.
        Ui.Handlers(Loots(panel, frames).transform, panel, "SkipLoot");
    }

    /// <summary>The game-over and win panels: the run's figures, the cards, and the level loader the scene holds.</summary>
    static void EndPanels()
    {
        // Reads MainScene.json from the Resources folder under the data path. The cast requires
        // levelLoaders to be a JSON object, and its gameOver and win entries are turned into
        // LevelLoader values below.
        JObject loaders = (JObject)JObject.Parse(File.ReadAllText(Path.Combine(Application.dataPath, "Resources", "MainScene.json")))["levelLoaders"];
        // The end panels show deck-builder card tiles, so DeckManagerPrefabs.Register must already
        // have run. Both panels share this one map.
        CardRarityMap cards = Prefabs.RarityMap("Prefabs/UI/Items/DeckBuilderCard-");

        GameOverPanel gameOver = Prefabs.Panel<GameOverPanel>();
        Figures(gameOver, "roomsCompleted", "cardsLostAmount", "cardsLost", "crystalsSpent", "crystalsEarned", "expEarned", "averageDiceRoll");
        Ui.Set(gameOver, "killedByImage", Ui.Image(gameOver, "KilledBy"));
        Ui.Set(gameOver, "loseCardsContent", Ui.Child(gameOver, "LostCards", typeof(HorizontalLayoutGroup)).transform);
        gameOver.cardRarityMap = cards;
        // The game-over loader goes into leaveLevelLoader, while the win loader below goes into
        // levelLoader.
        Ui.Set(gameOver, "leaveLevelLoader", loaders["gameOver"].ToObject<LevelLoader>());
        Ui.Handlers(gameOver, gameOver, "ClickDeckBuilder", "Leave");

        WinPanel win = Prefabs.Panel<WinPanel>();
        Figures(win, "roomsCompleted", "cardsEarned", "cardsObtained", "crystalsSpent", "crystalsEarned", "expEarned", "averageDiceRoll");
        Ui.Set(win, "killedByImage", Ui.Image(win, "KilledBy"));
        Ui.Set(win, "obtainedCardsContent", Ui.Child(win, "ObtainedCards", typeof(HorizontalLayoutGroup)).transform);
        win.cardRarityMap = cards;
        Ui.Set(win, "levelLoader", loaders["win"].ToObject<LevelLoader>());
        Ui.Handlers(win, win, "ClickDeckBuilder", "ToMainMenu", "Retry");
    }

    /// <summary>One labelled figure per name, set on field name + "Text".</summary>
    static void Figures(Component panel, params string[] names)
    {
        foreach (string name in names)
        {
            // The child name is the field name with its first letter raised, so roomsCompleted
            // gives a RoomsCompleted label stored in roomsCompletedText. An empty name would throw
            // on name[0].
            Ui.Set(panel, name + "Text", Ui.Tmp(panel, char.ToUpper(name[0]) + name.Substring(1)));
        }
    }
}
