/*
 * Fills up to three loot slots for a treasure room and applies the one the player claims.
 * PrepareLoot resets the slot counter, stops this panel's coroutines and requests each loot card
 * from the card endpoint; crystals and tokens fill their slots directly. ClaimLoot dispatches on
 * the slot's loot type. Claiming a card builds a new PlayerCard for the current player and adds it
 * to the hand in GameData. Every claim hides the panel, and only SkipLoot also calls
 * GameplayPanel's OnClickSubmit.
 */
using System;
using UnityEngine;

public class TreasureRoomPanel : SingletonBehaviourUI<TreasureRoomPanel>
{
    #region Event Args
    /// <summary>
    /// One args instance is reused for every OnCrystalsEarned raise, and the next claim overwrites
    /// crystalsEarned.
    /// </summary>
    TreasureRoomPanelEventArgs treasureRoomPanelEventArgs = new TreasureRoomPanelEventArgs();
    
    public class TreasureRoomPanelEventArgs : EventArgs
    {
        public int crystalsEarned;
    }
    
    public static event EventHandler<TreasureRoomPanelEventArgs> OnCrystalsEarned;
    
    /// <summary>
    /// One args instance is reused for every OnCardCollected raise, and the next claim overwrites
    /// cardCollected.
    /// </summary>
    OnCardCollectedEventArgs onCardCollectedEventArgs = new OnCardCollectedEventArgs();
    
    public class OnCardCollectedEventArgs : EventArgs
    {
        public PlayerCard cardCollected;
    }

    public static event EventHandler<OnCardCollectedEventArgs> OnCardCollected;
    #endregion
    
    /// <summary>
    /// Slots are filled in order through lootIndex, which stops at 3, so this array needs at least
    /// three entries once three or more items arrive.
    /// </summary>
    [SerializeField] private LootSelectionUi[] lootUis;
    private Loot currentLoot;

    /// <summary>
    /// Reset by PrepareLoot, which fills the slots from the first one.
    /// </summary>
    int lootIndex;

    public void PrepareLoot(Loot loot)
    {
        currentLoot = loot;
        lootIndex = 0;
        // Runs even when no request is pending, so any other coroutine started on this panel is
        // stopped too.
        StopAllCoroutines();

        if (loot.cards != null && loot.cards.Count > 0)   
        {
            for (int i = 0; i < loot.cards.Count; i++)
            {
                // Each request runs as a coroutine of this panel, so preparing the loot again
                // stops it.
                WebRequest cardRequest = new WebRequest(this,
                    null,
                    GameConfig.getCardByIDEndPoint(loot.cards[i].id) +
                    "?populate[nonEquippableModifier][populate]=*&" +
                    "populate[equippableModifier][populate]=*&" +
                    "populate[cardImage][populate]=*&" +
                    "populate[equippedImage][populate]=*", RequestMethod.GET, EncodeMethod.JSON,
                    (response) =>
                    {
                        SanitizeAPIResponse sanitize = new SanitizeAPIResponse();
                        Card card = Card.fromJSON(sanitize.sanitizeSingle(response));
                        // A card response that arrives after all three slots are taken is dropped,
                        // but it still hides the message panel.
                        if (lootIndex < 3)
                        {
                            lootUis[lootIndex].Initialize(card, null, null, LootType.card, RoomType.Treasure);
                            lootIndex++;
                        }

                        MessagePanel.Hide();
                    },
                    (err, type) =>
                    {
                        MessagePanel.Show().ShowMessage("Failed to load loot. Trying again...");
                        // Retrying reruns everything from the first slot, including crystal and
                        // token slots, after stopping the other requests.
                        PrepareLoot(loot);
                    });
            }
        }
        if (loot.crystals != null && loot.crystals.Count > 0)
        {
            int crystalSum = 0;
            for (int i = 0; i < loot.crystals.Count; i++)
            {
                crystalSum += loot.crystals[i].amount;
                // Crystals and tokens take the next free slot at once. For example, with two
                // crystals and two tokens and no cards, the crystals take slots 0 and 1, the first
                // token takes slot 2, and the second token gets no slot.
                if (lootIndex < 3)
                {
                    lootUis[lootIndex].Initialize(null, loot.crystals[i], null, LootType.crystal,RoomType.Treasure);
                    lootIndex++;
                }
            }
        }
        if (loot.tokens != null && loot.tokens.Count > 0)
        {
            int tokenSum = 0;
            for (int i = 0; i < loot.tokens.Count; i++)
            {
                tokenSum += loot.tokens[i].amount;
                if (lootIndex < 3)
                {
                    lootUis[lootIndex].Initialize(null, null, loot.tokens[i], LootType.token, RoomType.Treasure);
                    lootIndex++;
                }
            }
        }
    }

    /// <summary>
    /// Unlike the other buttons handled here, this plays no click sound. A type outside the three
    /// cases does nothing.
    /// </summary>
    public void ClaimLoot(int index)
    {
        switch (lootUis[index].LootType)
        {
            case LootType.card:
                ClaimCard(index);
                break;
            case LootType.crystal:
                ClaimCrystals(index);
                break;
            case LootType.token:
                ClaimTokens(index);
                break;
        }
      
    }

    /// <summary>
    /// Builds a fresh PlayerCard from the slot's Card for the player returned by GameData. That new
    /// instance goes into the hand, the message and the event, while the slot's frame object is
    /// moved into the hand holder with its local layout kept.
    /// </summary>
    public void ClaimCard(int index)
    {
        Card card = lootUis[index].Card;
        GameObject frame = lootUis[index].CardObject;
        PlayerCard generatedCard = PlayerCard.getInstance(card, GameData.instance.getPlayer());
        GameData.instance.playerHandCards.Add(generatedCard);
        
        frame.transform.SetParent(GameplayPanel.Instance.PlayerCardsHolder, false);

        PlayerCardMessageSend.sendMessage(generatedCard, true, false);

        // Listeners run before the panel hides.
        onCardCollectedEventArgs.cardCollected = generatedCard;
        OnCardCollected?.Invoke(this,onCardCollectedEventArgs);
        TreasureRoomPanel.Hide();
    }

    public void ClaimCrystals(int index)
    {
        int crystals = lootUis[index].Crystal.amount;

        // OnCrystalsEarned is raised only for crystal claims, before RemoveCrystals receives the
        // negated amount, so 5 is passed as -5.
        treasureRoomPanelEventArgs.crystalsEarned = crystals;
        OnCrystalsEarned?.Invoke(this, treasureRoomPanelEventArgs);
        
        GameplayPanel.Instance.RemoveCrystals(-crystals);
        TreasureRoomPanel.Hide();
    }

    public void ClaimTokens(int index)
    {
        // Token claims raise no event; the amount is passed negated to RemoveTokens, as for
        // crystals.
        int tokens = lootUis[index].Token.amount;
        GameplayPanel.Instance.RemoveTokens(-tokens);
        TreasureRoomPanel.Hide();
    }

    /// <summary>
    /// Claims only hide the panel, but skipping also calls OnClickSubmit.
    /// </summary>
    public void SkipLoot()
    {
        TreasureRoomPanel.Hide();
        GameplayPanel.Instance.OnClickSubmit();
    }
}
