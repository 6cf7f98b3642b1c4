/// <summary>
/// Kind of equipment piece: mask, armor or spear.
/// </summary>
public enum EquipmentType { Mask, Armor, Spear }
