/*
 * A bundle of rewards (card ids, crystals and tokens) tagged with a type, rarity and exclusive
 * flag. combineLoot merges another bundle into this one, TrimLoot cuts this bundle down in place
 * to a fixed number of random picks, and GetRandomLoots builds a separate bundle of random picks
 * while leaving this one unchanged. Random choices use UnityEngine.Random, and empty checks use
 * the Sirenix IsNullOrEmpty extension, which treats null and empty lists alike.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.Utilities;

[System.Serializable]
public class Loot
{
    public string id;
    public List<IDValue> cards;
    public List<Crystal> crystals;
    public List<Token> tokens;

    public LootType type;
    public LootRarityType rarity;
    public bool exclusive;

    public Loot(string id, LootType type, bool exclusive, LootRarityType rarity, List<IDValue> cards = null, List<Crystal> crystals = null, List<Token> tokens = null)
    {
        this.id = id;
        this.cards = cards;
        this.crystals = crystals;
        this.tokens = tokens;
        this.type = type;
        this.rarity = rarity;
        this.exclusive = exclusive;
    }

    /// <summary>
    /// Newtonsoft uses this parameterless constructor when deserializing, so lists absent from the
    /// JSON stay null.
    /// </summary>
    public Loot() { }

    /// <summary>
    /// Merges every non-empty list of the other loot: cards, crystals and tokens.
    /// </summary>
    public void combineLoot(Loot loot) 
    {
        // A null loot argument throws here; null or empty source lists are skipped. Entries are
        // added by reference, so both bundles share the same IDValue, Crystal and Token objects.
        if (!loot.cards.IsNullOrEmpty()) 
        {
            if (this.cards != null)
            {
                this.cards.AddRange(loot.cards);
            }
            else 
            {
                // When this list is null a fresh list is made instead of taking loot.cards itself,
                // so the two bundles never share a list.
                this.cards = new List<IDValue>();
                this.cards.AddRange(loot.cards);
            }
        }
        if (!loot.crystals.IsNullOrEmpty()) 
        {
            if (this.crystals != null)
            {
                this.crystals.AddRange(loot.crystals);
            }
            else 
            {
                this.crystals = new List<Crystal>();
                this.crystals.AddRange(loot.crystals);
            }
        }
        if (!loot.tokens.IsNullOrEmpty()) 
        {
            if (this.tokens != null)
            {
                this.tokens.AddRange(loot.tokens);
            }
            else 
            {
                this.tokens = new List<Token>();
                this.tokens.AddRange(loot.tokens);
            }
        }
    }

    /// <summary>
    /// Picks random entries, with repeats possible, until lootLength items are chosen. Each pass
    /// takes one item from every non-empty list while fewer than lootLength are chosen; e.g.
    /// length 2 with three lists filled yields a card and crystals.
    /// </summary>
    public void TrimLoot(int lootLength) 
    {
        int count = 0;
        int passes = 0;
        List<IDValue> cardsTrim = new List<IDValue>();        
        List<Crystal> crystalsTrim = new List<Crystal>();
        List<Token> tokensTrim = new List<Token>();

        while (count < lootLength) 
        {
            if (!cards.IsNullOrEmpty()) 
            {
                // Random.Range with int arguments excludes the upper bound, so the index stays
                // within the list.
                cardsTrim.Add(cards[Random.Range(0,cards.Count)]);
                count++;
            }

            if (!crystals.IsNullOrEmpty() && count < lootLength) 
            {
                crystalsTrim.Add(crystals[Random.Range(0, crystals.Count)]);
                count++;
            }

            if (!tokens.IsNullOrEmpty() && count < lootLength)
            {
                tokensTrim.Add(tokens[Random.Range(0, tokens.Count)]);
                count++;
            }

            passes++;
            // Each pass adds at least one pick when any list is non-empty, so lootLength passes
            // always suffice; the limit is hit only when all lists are empty, e.g. lootLength 3
            // stops after the fourth pass.
            if (passes > lootLength) 
            {
                Debug.LogError("Loot trimming timeout");
                break;
            }
        }

        // The source lists are replaced by the picks, so lists that were null become empty and the
        // log below never reads a null list.
        cards = cardsTrim;
        tokens = tokensTrim;
        crystals = crystalsTrim;

        Debug.Log("Loot has been trimmed, total cards: " + cards.Count.ToString() + " total crystals: " + crystals.Count.ToString() + " total tokens: " + tokens.Count.ToString());
    }

    /// <summary>
    /// Builds a new non-exclusive bundle of amount random picks, keeping the id, type and rarity.
    /// Every call to AddRandomLoot adds one item.
    /// </summary>
    public Loot GetRandomLoots(int amount)
    {
        // The copy gets empty, non-null lists so the local helpers can add to them.
        Loot newLoot = new Loot(this.id,this.type,false,this.rarity,new List<IDValue>(),new List<Crystal>(),new List<Token>());

        // Zero or negative amounts return the empty copy.
        for (int i = 0; i < amount; i++)
        {
            AddRandomLoot();
        }

        void AddRandomLoot() 
        {
            // Draws 0, 1 or 2 with equal chance, choosing cards, crystals or tokens; the && means
            // only the drawn helper runs.
            int rnd = Random.Range(0, 3);

            if (rnd == 0 && AddRandomCard())
            { 
                return;
            }
            if (rnd == 1 && AddRandomCrystals())
            {
                return;
            }
            if (rnd == 2 && AddRandomTokens())
            {
                return;
            }

            // Reached only when the drawn list was empty, so the item is taken from the first
            // non-empty list instead.
            if (!cards.IsNullOrEmpty())
            {
                // Fallback order is cards, then crystals, then tokens; e.g. a draw of 2 with no
                // tokens but some cards adds a card.
                AddRandomCard();
            }
            else if (!crystals.IsNullOrEmpty())
            {
                AddRandomCrystals();
            }
            else if (!tokens.IsNullOrEmpty())
            {
                AddRandomTokens();
            }
            else 
            {
                // Nothing is added on this path, so the result can hold fewer than amount items.
                Debug.LogError("No loot could be added, all the loot list are empty");
            }
        }

        // Each helper picks one entry with repeats allowed, leaves the source list unchanged and
        // returns false only when that list is null or empty.
        bool AddRandomCard()
        {
            if (!cards.IsNullOrEmpty())
            {
                int rnd = Random.Range(0, cards.Count);
                newLoot.cards.Add(cards[rnd]);
                return true;
            }
            return false;
        }
        bool AddRandomCrystals()
        {
            if (!crystals.IsNullOrEmpty())
            {
                int rnd = Random.Range(0, crystals.Count);
                newLoot.crystals.Add(crystals[rnd]);
                return true;
            }
            return false;
        }
        bool AddRandomTokens()
        {
            if (!tokens.IsNullOrEmpty())
            {
                int rnd = Random.Range(0, tokens.Count);
                newLoot.tokens.Add(tokens[rnd]);
                return true;
            }
            return false;
        }

        return newLoot;
    }
    
    public string toJSON()
    {
        return JsonConvert.SerializeObject(this);
    }

    public static Loot fromJSON(string json)
    {
        return JsonConvert.DeserializeObject<Loot>(json);
    }

    public static List<Loot> fromJSONPlural(string json)
    {
        return JsonConvert.DeserializeObject<List<Loot>>(json);
    }
}
