/// <summary>
/// A piece of equipment in a rarity pool (EquipmentPoll), as ItemMgr hands it out.
/// </summary>
public class Equipment : EquippableItem
{
}
