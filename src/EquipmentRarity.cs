/// <summary>
/// Rarity tiers, each with its own EquipmentPoll and a one-in-N chance.
/// </summary>
public enum EquipmentRarity { Common, Uncommon, Rare, Epic, Legendary }
