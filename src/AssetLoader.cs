/*
 * Finds an equipment icon by name. The EquipmentType picks one sprite sheet under Resources (mask,
 * armor or spear), and every sub-sprite of that sheet is loaded. The single sprite whose name
 * equals itemName is returned. Any other type returns null.
 */
using UnityEngine;
using System.Linq;

public class AssetLoader : MonoBehaviour
{

	const string MASK_PATH = "Game/EquipmentDB/Sprites/Mask/";
	const string ARMOR_PATH = "Game/EquipmentDB/Sprites/Armor/";
	const string SPEAR_PATH = "Game/EquipmentDB/Sprites/Spear/";

    const string PRICE_SPRITE_PATH = "Game/ShopDB/PriceSprites/";
    const string ITEM_SPRITE_PATH = "Game/ShopDB/ItemSprites/";
    const string CATEGORY_SPRITE_PATH = "Game/ShopDB/CategorySprites/";

    public static Sprite GetEquipmentSprite(EquipmentType itemType, string itemName)
    {
        Sprite[] sprites;

        Sprite iconSpr = null;

        if (itemType == EquipmentType.Mask)
        {
            sprites = Resources.LoadAll<Sprite>(MASK_PATH + "mask");
            // Single throws if no sprite or more than one sprite has that name, including when the
            // sheet path loads nothing.
            iconSpr = sprites.Single(s => s.name == itemName);
        }
        else if (itemType == EquipmentType.Armor)
        {
            sprites = Resources.LoadAll<Sprite>(ARMOR_PATH + "armor");
            iconSpr = sprites.Single(s => s.name == itemName);
        }
        else if(itemType == EquipmentType.Spear)
        {
			sprites = Resources.LoadAll<Sprite>(SPEAR_PATH + "spear");
            iconSpr = sprites.Single(s => s.name == itemName);
        }

		return iconSpr;
	}
}
