/*
 * Holds the run-wide game state in one MonoBehaviour reached through the static instance. That
 * state covers dice rolls, card value totals, deck and quest lists, hand lists, eight equipment
 * slots, and a private Dungeon that stores the player, character, hand and visited rooms. Awake
 * sets the instance and copies the user profile and player from PlayerStats. The Dungeon mutators
 * recreate the Dungeon and its lists when they are null, while the matching getters return null
 * instead. PlayerCardValueTotal adds the used-card total to the equipped modifiers, and
 * ResetPlayerHand zeroes both parts.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

// Actual script for GameData
public class GameData : MonoBehaviour
{
    /// <summary>
    /// Awake assigns this to the most recently awakened GameData, and other code reads state
    /// through it, so it is null until one has awoken.
    /// </summary>
    public static GameData instance;
    public int playerDiceNumber;
    public int monsterDiceNumber;
    public int monsterCardValueTotal;
    public int playerUsedCardsTotalValue; //IN HAND CARD TOTAL
    public List<Deck> decks;
    public List<Quest> quests;

    public LootTable lootTable;

    public DecisionPoint currentDecisionPoint;

    public int PlayerCardValueTotal
    {
        // For example, playerUsedCardsTotalValue 5 with a head card of modifier 2 and a bag card
        // of modifier 1 gives 8.
        get { return playerUsedCardsTotalValue + PlayerEquippedCardsTotalValue; }
    }

    public int PlayerEquippedCardsTotalValue
    {
        get
        {
            // Each of the eight slots is summed independently, so a bothhands card adds on top of
            // any lefthand and righthand cards. Empty slots add nothing, so with no equipment the
            // result is 0.
            int equippedCardsTotalValue = 0;
            if (headCardEquipped != null)
            {
                equippedCardsTotalValue += headCardEquipped.card.equippableModifier.value;
            }

            if (leftHandCardEquipped != null)
            {
                equippedCardsTotalValue += leftHandCardEquipped.card.equippableModifier.value;
            }

            if (rightHandEquipped != null)
            {
                equippedCardsTotalValue += rightHandEquipped.card.equippableModifier.value;
            }

            if (bothHandEquipped != null)
            {
                equippedCardsTotalValue += bothHandEquipped.card.equippableModifier.value;
            }

            if (leftFootEquipped != null)
            {
                equippedCardsTotalValue += leftFootEquipped.card.equippableModifier.value;
            }

            if (rightFootEquipped != null)
            {
                equippedCardsTotalValue += rightFootEquipped.card.equippableModifier.value;
            }

            if (bothFeetEquipped != null)
            {
                equippedCardsTotalValue += bothFeetEquipped.card.equippableModifier.value;
            }

            if (bagEquipped != null)
            {
                equippedCardsTotalValue += bagEquipped.card.equippableModifier.value;
            }

            return equippedCardsTotalValue;
        }
    }

    /// <summary>
    /// The setters are private, so the slots change only through SetEquippedCard and
    /// ResetPlayerHand.
    /// </summary>
    public PlayerCard headCardEquipped { get; private set; } = null;
    public PlayerCard leftHandCardEquipped { get; private set; } = null;
    public PlayerCard rightHandEquipped { get; private set; } = null;
    public PlayerCard bothHandEquipped { get; private set; } = null;
    public PlayerCard leftFootEquipped { get; private set; } = null;
    public PlayerCard rightFootEquipped { get; private set; } = null;
    public PlayerCard bothFeetEquipped { get; private set; } = null;
    public PlayerCard bagEquipped { get; private set; } = null;

    public List<Card> monsterHandCards = new List<Card>();
    public List<PlayerCard> playerHandCards = new List<PlayerCard>();

    public List<PlayerCard> deckBuilderPlayerCards = new List<PlayerCard>();

    public List<Card> treasureHandCards = new List<Card>();
    public List<PlayerCard> trapHandCards = new List<PlayerCard>();

    public Quest quest = new Quest();
    public LoadingStatus loadingStatus;

    public int currentLevel;

    public string direction; // "left" or "right", "forward"

    public bool playingDungeon;
    public bool playingQuest;
    public UserProfile userProfile;


    public Deck initialDeck;

    public bool loadExistingUser = false;

    void Awake()
    {
        // This must come first, because the following lines go through instance.
        instance = this;

        instance.userProfile = PlayerStats.Instance.getUserProfile();

        // setPlayer stores into the Dungeon created by the field initializer, which has already
        // run before Awake.
        instance.setPlayer(PlayerStats.Instance.getPlayer());

        // The user counts as existing only when the profile, the player and a non-empty profile id
        // are all present; otherwise the loading flags keep their values.
        if (instance.userProfile != null && instance.getPlayer() != null && !string.IsNullOrEmpty(instance.userProfile.id))
        {
            instance.loadingStatus.isPlayerLoadingComplete = true;
            instance.loadingStatus.isPlayerLoadedSuccessfully = true;
            instance.loadExistingUser = true;
        }



    }

    //DUNGEON INFO

    // Dungeon may be unnecessary abstraction, but for simplicity's sake...

    private Dungeon dungeon = new Dungeon();

    //PLAYER INFO

    public List<PlayerCard> getPlayerHand()
    {
        // An absent dungeon and an empty hand both return null, so callers must null-check and
        // cannot tell the two cases apart.
        if (dungeon == null)
        {
            return null;
        }
        else if (dungeon.playersHand == null || dungeon.playersHand.Count <= 0)
        {
            return null;
        }
        else
        {
            return dungeon.playersHand;
        }


    }
    /// <summary>
    /// Returns true only when a card with the matching card.id was removed. It returns false with
    /// no dungeon, no player, an empty hand or no match.
    /// </summary>
    public bool RemoveCardFromPlayerHand(string cardId)
    {
        bool result = false;
        if (dungeon == null)
        {
            return result;
        }
        else if (dungeon.player == null || dungeon.playersHand.Count <= 0)
        {
            return result;
        }
        else
        {
            for (int i = 0; i < dungeon.playersHand.Count; i++)
            {
                if (dungeon.playersHand[i].card.id == cardId)
                {
                    // The break ends the loop right after RemoveAt, so the index never skips past
                    // a shifted element, and only the first match is removed; duplicates with the
                    // same id stay.
                    dungeon.playersHand.RemoveAt(i);
                    result = true;
                    break;
                }
            }
            return result;
        }


    }
    /// <summary>
    /// Clears the dungeon hand and playerHandCards, empties all eight slots, and zeroes the dice
    /// and used-card total, so PlayerCardValueTotal reads 0 afterwards.
    /// </summary>
    public void ResetPlayerHand()
    {
        if (dungeon == null)
        {
            dungeon = new Dungeon();
        }
        if (dungeon.playersHand == null)
        {
            dungeon.playersHand = new List<PlayerCard>();
        }
        dungeon.playersHand.Clear();
        playerHandCards.Clear();

        headCardEquipped = null;
        leftHandCardEquipped = null;
        rightHandEquipped = null;
        bothHandEquipped = null;
        leftFootEquipped = null;
        rightFootEquipped = null;
        bothFeetEquipped = null;
        bagEquipped = null;
        playerDiceNumber = 0;
        playerUsedCardsTotalValue = 0;
        Debug.Log("Player hand reset");
    }

    /// <summary>
    /// Creates the Dungeon and hand list on demand, then appends without checking whether the card
    /// is already present.
    /// </summary>
    public void AddPlayerCardInHand(PlayerCard card)
    {
        if (dungeon == null)
        {
            dungeon = new Dungeon();
        }
        if (dungeon.playersHand == null)
        {
            dungeon.playersHand = new List<PlayerCard>();
        }
        dungeon.playersHand.Add(card);
    }

    public Character getCharacter()
    {
        if (dungeon == null)
        {
            return null;
        }
        else if (dungeon.character == null)
        {
            return null;
        }
        else
        {
            return dungeon.character;
        }
    }

    /// <summary>
    /// Returns through getCharacter, so the caller gets back exactly what was stored, which is null
    /// when null is passed.
    /// </summary>
    public Character setCharacter(Character character)
    {
        if (dungeon == null)
        {
            dungeon = new Dungeon();
        }
        dungeon.character = character;
        return getCharacter();
    }

    public Player getPlayer()
    {
        if (dungeon == null)
        {
            return null;
        }
        else if (dungeon.player == null)
        {
            return null;
        }
        else
        {
            return dungeon.player;
        }
    }

    public Player setPlayer(Player player)
    {
        if (dungeon == null)
        {
            dungeon = new Dungeon();
        }
        dungeon.player = player;
        return getPlayer();
    }

    //Quest Info
    public QuestEvent getNextRoom()
    {
        // Moves currentDecisionPoint to its first adjacent decision and returns that decision's
        // event, so calling this twice advances two steps. When quest or currentDecisionPoint is
        // null, it returns null and nothing moves.
        if (quest != null && currentDecisionPoint != null)
        {
            currentDecisionPoint = currentDecisionPoint.adjacentDecisions[0];
            return currentDecisionPoint.@event;
        }
        return null;
    }


    //Room info
    public QuestEvent getCurrentRoom()
    {
        print("getCurrentRoom ...");
        if (dungeon == null)
        {
            return null;
        }
        else if (dungeon.rooms == null || dungeon.rooms.Count <= 0)
        {
            return null;
        }
        else
        {
            print("getCurrentRoom " + dungeon.rooms[dungeon.rooms.Count - 1]);
            // The current room is the last one added. It gets an empty playerActions list when it
            // has none, so callers can append actions straight away.
            if (dungeon.rooms[dungeon.rooms.Count - 1].playerActions == null)
            {
                dungeon.rooms[dungeon.rooms.Count - 1].playerActions = new List<PlayerAction>();

            }
            return dungeon.rooms[dungeon.rooms.Count - 1];
        }

    }

    public QuestEvent AddRoom(QuestEvent questEvent)
    {
        if (dungeon == null)
        {
            dungeon = new Dungeon();
        }
        if (dungeon.rooms == null)
        {
            dungeon.rooms = new List<QuestEvent>();
        }
        dungeon.rooms.Add(questEvent);
        // Returns the room just appended, because getCurrentRoom reads the last element.
        return getCurrentRoom();
    }

    public void RemoveLastRoom()
    {
        if (dungeon == null)
        {
            dungeon = new Dungeon();
        }
        if (dungeon.rooms == null)
        {
            dungeon.rooms = new List<QuestEvent>();
        }
        // This guard makes a removal from an empty room list a no-op.
        if (dungeon.rooms.Count > 0)
        {
            dungeon.rooms.RemoveAt(dungeon.rooms.Count - 1);
        }

    }


    // Dungeon

    public Dungeon getCurrentDungeon()
    {
        return dungeon;
    }

    public void resetDungeon(bool createNew = false)
    {
        // The player is captured from PlayerStats before the dungeon is discarded. With createNew
        // false the dungeon stays null and the player is not restored, so getters return null
        // until a mutator recreates the dungeon.
        Player player = PlayerStats.Instance.getPlayer();
        dungeon = null;
        if (createNew)
        {
            dungeon = new Dungeon();
            // A fresh Dungeon gets a new GUID string as its id, then the captured player.
            dungeon.id = System.Guid.NewGuid().ToString();
            instance.setPlayer(player);
        }
    }

    /// <summary>
    /// Assigns only the slot matching the type and leaves the others unchanged; for example,
    /// setting bothhands keeps the lefthand and righthand cards. Passing null clears that slot, and
    /// a type matching no case changes nothing.
    /// </summary>
    public void SetEquippedCard(EquippableSlotType type, PlayerCard card)
    {
        switch (type)
        {
            case EquippableSlotType.head:
                {
                    headCardEquipped = card;
                    break;
                }
            case EquippableSlotType.lefthand:
                {
                    leftHandCardEquipped = card;
                    break;
                }
            case EquippableSlotType.righthand:
                {
                    rightHandEquipped = card;
                    break;
                }
            case EquippableSlotType.bothhands:
                {
                    bothHandEquipped = card;
                    break;
                }
            case EquippableSlotType.leftfoot:
                {
                    leftFootEquipped = card;
                    break;
                }
            case EquippableSlotType.rightfoot:
                {
                    rightFootEquipped = card;
                    break;
                }
            case EquippableSlotType.bothfeet:
                {
                    bothFeetEquipped = card;
                    break;
                }
            case EquippableSlotType.bag:
                {
                    bagEquipped = card;
                    break;
                }
            default:
                break;
        }
    }

}
