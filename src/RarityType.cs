/// <summary>
/// Serializable rarity scale: plain tiers first, then boss tiers, numbered zero to seven.
/// </summary>
[System.Serializable]
public enum RarityType
{
    common,
    uncommon,
    rare,
    legendary,
    commonboss,
    ucommonboss,
    rareboss,
    legendaryboss
}
