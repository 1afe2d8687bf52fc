/*
 * Picks a loot bundle for a single monster, treasure or trap room in two weighted draws. The
 * room's lootRoomType selects a row of LootTable.lootRoomTypes whose weights choose a rarity
 * string; that rarity then selects a LootTypeBreakdown whose weights choose "card" or "crystal".
 * Rarity plus type forms a LootMatrix key, and one bundle under that key is chosen uniformly with
 * the random field. The override bundle passed to selectLoot is returned when the rarity draw
 * lands on "overrideloot" or the key has no entry.
 */
using System;
using System.Collections.Generic;

public class LootSelection 
{
    public LootTable lootTable;
    public MonsterRoom monsterRoom;
    public TreasureRoom treasureRoom;
    public TrapRoom trapRoom;
    public LootMatrix lootMatrix;
    public System.Random random;

    WeightedRandomBag<string> weightedLootType;
    bool weightedLootTypeInitialized = false;
    WeightedRandomBag<string> weightedRarity;
    bool weightedRarityInitialized = false;
    
    /// <summary>
    /// Each constructor sets only one room, which getWeightedRandomRarity tests in monster,
    /// treasure, trap order; the trap form makes its own System.Random.
    /// </summary>
    public LootSelection(MonsterRoom monsterRoom, LootTable lootTable, LootMatrix lootMatrix, Random random)
    {
        this.lootTable = lootTable;
        this.monsterRoom = monsterRoom;
        this.lootMatrix = lootMatrix;
        this.random = random;
        weightedRarity = new WeightedRandomBag<string>();
        weightedLootType = new WeightedRandomBag<string>();
    }

    public LootSelection(TreasureRoom treasureRoom, LootTable lootTable, LootMatrix lootMatrix, Random random)
    {
        this.lootTable = lootTable;
        this.treasureRoom = treasureRoom;
        this.lootMatrix = lootMatrix;
        this.random = random;
        weightedRarity = new WeightedRandomBag<string>();
        weightedLootType = new WeightedRandomBag<string>();
    }

    public LootSelection(TrapRoom trapRoom, LootTable lootTable, LootMatrix lootMatrix)
    {
        this.lootTable = lootTable;
        this.trapRoom = trapRoom;
        this.lootMatrix = lootMatrix;
        this.random = new Random();
        weightedRarity = new WeightedRandomBag<string>();
        weightedLootType = new WeightedRandomBag<string>();
    }

    public Loot selectLoot(Loot overrideLoot) 
    {
        Loot loot = null;
        string rarity = getWeightedRandomRarity();
        // rarity is null when no table row matches the room, and calling Equals on it then throws
        // a NullReferenceException.
        if (rarity.Equals("overrideloot")) 
        { 
            return overrideLoot;
        }
        string type = getWeightedRandomLootType(rarity);
        // A null type adds nothing, so the key is then the rarity alone. Keys must match the
        // rarity-plus-type text built by LootMatrix.addLoot exactly, since the dictionary compares
        // strings case-sensitively, e.g. "common" plus "card" gives "commoncard".
        string rarityTypeKeyString = rarity + type;
        if(lootMatrix.matrix.ContainsKey(rarityTypeKeyString)) 
        {
            List<Loot> lootList = lootMatrix.matrix[rarityTypeKeyString];
            // Only the pick within the list uses this generator; the rarity and type draws use
            // each WeightedRandomBag's own Random.
            loot = lootList[random.Next(lootList.Count)];
        }
        if (loot == null) 
        {
            return overrideLoot;
        }
        return loot;
    }

    string getWeightedRandomRarity() 
    {
        string rarity = null;
        int i = 0;
        LootRoomType selectedLootRoomType = null;
        // Stops at the first row whose roomType equals the room's lootRoomType; a null roomType in
        // the table throws.
        for (; i < lootTable.lootRoomTypes.Length && selectedLootRoomType == null; i++) 
        {
            LootRoomType lootRoomType = lootTable.lootRoomTypes[i];
            if (monsterRoom != null) 
            {
                if (lootRoomType.roomType.Equals(monsterRoom.lootRoomType)) 
                {
                    selectedLootRoomType = lootRoomType;
                }
            } else if (treasureRoom != null) 
            {
                if (lootRoomType.roomType.Equals(treasureRoom.lootRoomType)) 
                {
                    selectedLootRoomType = lootRoomType;
                }
            } else if(trapRoom != null) 
            {
                if (lootRoomType.roomType.Equals(trapRoom.lootRoomType))
                {
                    selectedLootRoomType = lootRoomType;
                }
            }
        }

        if (selectedLootRoomType != null) 
        {
            initWeightedRarity(selectedLootRoomType);
            rarity = weightedRarity.GetRandom();
        }

        return rarity;
    }

    void initWeightedRarity(LootRoomType selectedLootRoomType) 
    {
        // Clearing first keeps weights from an earlier call from piling up. Entry order sets the
        // cumulative ranges, e.g. common 60, uncommon 30, rare 10 and the rest 0 give 60, 90 and
        // 100, so a draw of 75 yields uncommon.
        weightedRarity.clearEntries();
        weightedRarity.AddEntry("common", selectedLootRoomType.common);
        weightedRarity.AddEntry("uncommon", selectedLootRoomType.uncommon);
        weightedRarity.AddEntry("rare", selectedLootRoomType.rare);
        weightedRarity.AddEntry("overrideloot", selectedLootRoomType.overrideLoot);
        weightedRarity.AddEntry("legendary", selectedLootRoomType.legendary);
        weightedRarity.AddEntry("commonboss", selectedLootRoomType.commonBoss);
        weightedRarity.AddEntry("uncommonboss", selectedLootRoomType.uncommonBoss);
        weightedRarity.AddEntry("rareboss", selectedLootRoomType.rareBoss);
        weightedRarity.AddEntry("legendaryboss", selectedLootRoomType.legendaryBoss);
    }

    void initWeightedLootType(LootTypeBreakdown selectedLootTypeBreakdown)
    {
        // Only card and crystal weights enter the bag; the token, cosmetic and relic weights are
        // not read.
        weightedLootType.clearEntries();
        weightedLootType.AddEntry("card", selectedLootTypeBreakdown.card);
        weightedLootType.AddEntry("crystal", selectedLootTypeBreakdown.crystal);
    }

    string getWeightedRandomLootType(string rarity) 
    {
        string lootTypeString = null;
        LootTypeBreakdown selectedLootTypeBreakdown = null;
        int i = 0;
        for (; i < lootTable.lootTypeBreakdowns.Length && selectedLootTypeBreakdown == null; i++) 
        {
            LootTypeBreakdown lootTypeBreakdown = lootTable.lootTypeBreakdowns[i];
            // The first breakdown whose rarity string equals the drawn rarity wins; no match
            // leaves the type null.
            if (lootTypeBreakdown.rarity.Equals(rarity)) 
            {
                selectedLootTypeBreakdown = lootTypeBreakdown;
            }
        }
        if (selectedLootTypeBreakdown != null) 
        {
            initWeightedLootType(selectedLootTypeBreakdown);
            lootTypeString = weightedLootType.GetRandom();
        }

        return lootTypeString;
    }



}
