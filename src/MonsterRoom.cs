/*
 * A monster encounter: the monster, its hand of card ids, a background image, an optional override
 * bundle and the lootRoomType key that LootSelection matches against LootTable.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

[System.Serializable]
public class MonsterRoom 
{
    public Loot lootOverride;
    public Monster monster;
    public List<IDValue> monsterHand;
    public Media backgroundImage;
    public string lootRoomType;

    public MonsterRoom(Monster monster, List<IDValue> monsterHand, Loot lootOverride, Media backgroundImage, string lootRoomType)
    {
        // Only monster and hand are required; lootRoomType may be null, in which case
        // LootSelection finds no matching row.
        if (monster == null || monsterHand == null)
        {
            throw new Exception("Monster and Monster Hand should not be null");
        }

        this.monster = monster;
        this.monsterHand = monsterHand;
        this.lootOverride = lootOverride;
        this.backgroundImage = backgroundImage;
        this.lootRoomType = lootRoomType;

    }

    public string toJSON()
    {
        return JsonConvert.SerializeObject(this);
    }

    public static MonsterRoom fromJSON(string json)
    {
        return JsonConvert.DeserializeObject<MonsterRoom>(json);
    }
}
