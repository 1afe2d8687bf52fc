/// <summary>
/// Serializable enums that label game data: loot kinds, trap kinds, equipment slots, loot rarity,
/// ability targets, achievements, player actions, card types and special ability effects. None sets
/// explicit numbers, so each member's integer value is its position in the list, starting at zero.
/// A stored value therefore maps back to a member only while the order stays the same.
/// </summary>
[System.Serializable]
public enum LootType
{
    card,
    crystal,
    token,
    relic,
    cosmetic,
    /// <summary>
    /// none comes last, so it holds the value 5, and any member added before it shifts that value.
    /// </summary>
    none

}

[System.Serializable]
public enum TrapType
{
    spikes,
    log,
    ironmaiden
}

[System.Serializable]
public enum EquippableSlotType
{
    head,
    lefthand,
    righthand,
    leftfoot,
    rightfoot,
    bothfeet,
    bothhands,
    bag
}

[System.Serializable]
public enum LootRarityType
{
    common,
    uncommon,
    rare,
    legendary,
    commonboss,
    uncommonboss,
    rareboss,
    legendaryboss
}

[System.Serializable]
public enum TargetType
{
    self,
    opponent
}

[System.Serializable]
public enum AchievementType
{
    newCardsCollected,
    newMonsterDefeated,
    newProgressionUnlocked
}

public enum ActionType
{
    cardPlayed,
    cardEquipped,
    crystalUsed
}


[System.Serializable]
public enum CardType
{
    monster,
    hero
}

[System.Serializable]
public enum SpecialAbilityTypes
{
    battleUses,
    discardCard,
    divide,
    drawCard,
    knockoutModifier,
    multiply,
    lootPercentModifier,
    replaceCard,
    monsterTaxonomyAssociatedValue,
    cardTaxonomyAssociatedValue,
    reroll
}
