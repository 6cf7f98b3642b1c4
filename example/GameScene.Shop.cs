using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// The shop and the characters: the main menu's shop page (ShopSlider) and character page
/// (CharacterSelectSlider with the tikis), the shop canvas the top bar opens, the equipment
/// inventory (CharacterSelectCanvas), and the managers they reach: ShopMgr, CharacterMgr,
/// AchievementMgr and AdsMgr, with their data from src/Data.
/// </summary>
public static partial class GameScene
{
    [Serializable]
    private class ShopTikiList
    {
        public List<TikiData> tikis = new List<TikiData>();
    }

    [Serializable]
    private class ShopItemDatabase
    {
        public List<EquippableItemData> items = new List<EquippableItemData>();
    }

    static partial void BuildShop()
    {
        GameObject menus = Host.Find("Menus");

        var shopMgr = Obj("ShopMgr").AddComponent<ShopMgr>();
        Set(shopMgr, "m_shopItemList", Asset<ShopItemList>("ShopItemList"));
        Set(Obj("AchievementMgr").AddComponent<AchievementMgr>(), "m_achievementList", Asset<AchievementList>("AchievementList"));
        Obj("AdsMgr").AddComponent<AdsMgr>();

        // The top bar's buy buttons open this canvas straight on a category.
        var shopCanvas = Canvas<ShopCanvas>("ShopCanvas", MenuCanvasType.SHOP_CANVAS, menus);
        GameObject slotPrefab = ShopItemSlotPrefab();
        ShopHolderOn(shopCanvas.gameObject, slotPrefab, shopMgr.ShopItemList);

        // The main menu's shop page: category buttons on its panel.
        GameObject shopPage = MainMenuPages[0];
        shopPage.AddComponent<ShopSlider>();
        GameObject panel = ShopHolderOn(shopPage, slotPrefab, shopMgr.ShopItemList);
        string[] labels = { "Coins", "Gems", "Special Skills", "Game Items", "Remove Ads", "Bundles" };
        string[] names = { "ShopCoin", "ShopGem", "ShopSpecialSkill", "ShopGameItem", "ShopRemoveAd", "ShopBundle" };
        for (int i = 0; i < names.Length; i++)
        {
            Text(Button(panel, names[i]).gameObject, names[i] + "Label", labels[i]);
        }

        BuildCharacterPage(MainMenuPages[2]);
        BuildInventory(menus);
    }

    /// <summary>A ShopHolder on the object: its category panel, the scroll view of item slots and the close button.</summary>
    private static GameObject ShopHolderOn(GameObject go, GameObject slotPrefab, ShopItemList items)
    {
        var holder = go.AddComponent<ShopHolder>();
        GameObject panel = Obj("ShopPanel", go, typeof(RectTransform));
        GameObject scroll = Obj("ShopScrollView", go, typeof(RectTransform), typeof(ScrollRect));
        Set(holder, "m_shopPanel", panel);
        Set(holder, "m_scrollView", scroll);
        Set(holder, "m_shopItemSlotParent", Obj("ShopContent", scroll, typeof(RectTransform), typeof(ContentSizeFitter)));
        Set(holder, "m_shopItemSlotPrefab", slotPrefab);
        Set(holder, "m_closeBtn", Button(scroll, "CloseButton").gameObject);
        ShopSprites(holder, "m_priceItemSprites", Enum.GetNames(typeof(PricingType)));
        ShopSprites(holder, "m_categoryItemSprites", Enum.GetNames(typeof(ShopItemCategory)));
        ShopSprites(holder, "m_bodyItemSprites", items.ShopItemDataList.Select(x => x.name));
        return panel;
    }

    /// <summary>Fills one of ShopHolder's sprite lists (of its own internal entry type) with a blank sprite per name.</summary>
    private static void ShopSprites(ShopHolder holder, string field, IEnumerable<string> names)
    {
        var list = (IList)typeof(ShopHolder).GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(holder);
        Type entryType = list.GetType().GetGenericArguments()[0];
        foreach (string name in names)
        {
            object entry = Activator.CreateInstance(entryType);
            Set(entry, "spriteName", name);
            Set(entry, "sprite", new Sprite { name = name });
            list.Add(entry);
        }
    }

    private static GameObject ShopItemSlotPrefab()
    {
        GameObject go = Prefab("ShopItemSlot", typeof(RectTransform), typeof(Image), typeof(UnityEngine.UI.Button));
        var slot = go.AddComponent<ShopItemSlot>();
        Obj("Frame", go, typeof(RectTransform));
        Set(slot, "m_nameText", Text(go, "ItemName"));
        Set(slot, "m_descriptionText", Text(go, "ItemDescription"));
        Set(slot, "m_priceText", Text(go, "ItemPrice"));
        Set(slot, "m_priceTextColors", new[] { Color.white, Color.red });
        Set(slot, "m_powerUpSprites", new[] { "Rambo", "SloMo", "InstaKill", "Tikiments" }.Select(n => new Sprite { name = "ss_" + n }).ToArray());
        GameObject purchased = Text(go, "Purchased", "PURCHASED").gameObject;
        purchased.SetActive(false);
        Set(slot, "m_purchasedText", purchased);
        Set(slot, "m_lockedImage", ShopInactive(UiImage(go, "Locked").gameObject));
        Set(slot, "m_unlockedImage", ShopInactive(UiImage(go, "Unlocked").gameObject));
        Set(slot, "m_infoBtn", ShopInactive(Obj("InfoButton", go, typeof(RectTransform), typeof(Image))).AddComponent<UnityEngine.UI.Button>());
        Image category = UiImage(go, "CategoryIcon");
        category.enabled = false;
        Set(slot, "m_categoryImage", category);
        Set(slot, "m_priceImage", UiImage(go, "PriceIcon"));
        Set(slot, "m_itemImage", UiImage(go, "ItemImage"));
        Set(slot, "m_closeBtnTransform", Obj("CloseButtonPoint", go, typeof(RectTransform)).transform);
        return go;
    }

    private static GameObject ShopInactive(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    /// <summary>A data file of src/Data read into a plain object.</summary>
    private static T ShopData<T>(string name) => JsonUtility.FromJson<T>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", name + ".json")));

    // ---- J8: the character page and the tikis ----

    private static void BuildCharacterPage(GameObject page)
    {
        List<TikiData> tikis = ShopData<ShopTikiList>("Tikis").tikis;
        // Each tiki is a player prefab of the run's with its own look (the model "Tiki_<type>").
        foreach (TikiData tiki in tikis)
        {
            tiki.spriteIcon = new Sprite { name = "icon_" + tiki.type };
            tiki.characterObj = PlayerPrefab(tiki.type);
            Obj("Tiki_" + tiki.type, tiki.characterObj.transform.Find("PlayerModel").gameObject);
        }
        Set(Obj("CharacterMgr").AddComponent<CharacterMgr>(), "m_tikiDataList", tikis);

        var slider = page.AddComponent<CharacterSelectSlider>();
        var snap = Obj("TikiSnap", page, typeof(RectTransform)).AddComponent<VerticalScrollSnap>();
        Set(slider, "VSS", snap);
        Set(slider, "m_slotParent", snap.gameObject);
        Set(slider, "m_characterSlotObj", TikiSlotPrefab());

        GameObject buy = Button(page, "BuyBtn").gameObject;
        buy.AddComponent<UnityEngine.UI.Button>();
        Set(slider, "m_buyBtn", buy);
        Set(slider, "m_priceText", Text(buy, "PriceText"));
        Set(slider, "m_priceIcon", Enum.GetNames(typeof(PricingType)).Select(n => UiImage(buy, n + "Icon").gameObject).ToList());
        GameObject select = Button(page, "SelectBtn").gameObject;
        select.AddComponent<UnityEngine.UI.Button>();
        Set(slider, "m_selectBtn", select);
        Set(slider, "m_selectText", Text(select, "SelectText"));
        foreach (string name in new[] { "InfoBtn", "RotateLeft", "RotateRight" })
        {
            Button(page, name);
        }

        GameObject desc = Obj("TikiDescPanel", page, typeof(RectTransform));
        Set(slider, "m_charDescPanel", desc);
        Set(slider, "m_charSelectImg", UiImage(desc, "TikiImage"));
        Set(slider, "m_tikiNameText", Text(desc, "TikiName"));
        Set(slider, "m_tikiSkillText", Text(desc, "TikiSkill"));
        Set(slider, "m_tikiDescText", Text(desc, "TikiDesc"));
        Button(desc, "CloseInfoBtn");

        // The 3D avatars on their turning platform, one per tiki in the list's order.
        GameObject avatars = Obj("TikiAvatars", page);
        Set(slider, "objParentTransform", avatars.transform);
        Set(slider, "objPlatformTrans", Obj("TikiPlatform", page).transform);
        Set(slider, "m_avatarObj", tikis.Select(t => ShopInactive(Obj("Avatar_" + t.type, avatars))).ToList());
        Set(slider, "m_characterFX", Prefab("CharacterFX", typeof(ParticleSystem)).GetComponent<ParticleSystem>());
        Set(slider, "m_objFXTransform", Obj("CharacterFXPoint", page).transform);

        // The equipment inventory opens from this page (a scene button calling the canvas's Show).
        Obj("EquipmentBtn", page, typeof(RectTransform), typeof(Image), typeof(UnityEngine.UI.Button));
    }

    private static GameObject TikiSlotPrefab()
    {
        GameObject go = Prefab("TikiSlot", typeof(RectTransform), typeof(Image));
        var slot = go.AddComponent<CharacterUISlot>();
        Set(slot, "m_buttonIcon", UiImage(go, "TikiIcon"));
        Set(slot, "m_selectedFrame", UiImage(go, "SelectedFrame"));
        Set(slot, "m_curHeroSelect", UiImage(go, "CurrentHero"));
        Set(slot, "m_lockImg", UiImage(go, "Lock"));
        Set(slot, "m_lockSprite", new Sprite { name = "lock" });
        Set(slot, "m_unlockSprite", new Sprite { name = "unlock" });
        Set(slot, "m_wipSprite", new Sprite { name = "wip" });
        return go;
    }

    // ---- J10: the equipment inventory ----

    private static void BuildInventory(GameObject menus)
    {
        var canvas = Canvas<CharacterSelectCanvas>("CharacterSelectCanvas", MenuCanvasType.CHARACTERSELECT_CANVAS, menus);
        GameObject go = canvas.gameObject;
        foreach (string name in new[] { "DisplayInfo", "DisplayArmors", "DisplayMasks", "DisplaySpears", "CharacterLeft", "CharacterRight", "AddCharacterBtn", "SellBtn" })
        {
            Button(go, name);
        }
        Obj("CloseEquipmentBtn", go, typeof(RectTransform), typeof(Image), typeof(UnityEngine.UI.Button));
        // The equipment view shows first, so its slots are awake before the first character fills them.
        GameObject panel = Obj("InventoryAndStatPanel", go, typeof(RectTransform));
        ShopInactive(Obj("InfoView", panel, typeof(RectTransform)));
        GameObject view = Obj("EquipmentView", panel, typeof(RectTransform));

        // The item database: each entry an equipment asset.
        var db = ScriptableObject.CreateInstance<Inventory>();
        db.name = "ItemDatabase";
        foreach (EquippableItemData data in ShopData<ShopItemDatabase>("ItemDatabase").items)
        {
            var item = JsonUtility.FromJson<EquippableItem>(JsonUtility.ToJson(data));
            item.name = data.itemName;
            db.Items.Add(item);
        }

        var inventory = go.AddComponent<InventoryHandler>();
        Set(inventory, "m_inventory", ScriptableObject.CreateInstance<Inventory>());
        Set(inventory, "m_itemDB", db);
        GameObject items = Obj("ItemSlots", view, typeof(RectTransform));
        GameObject equipped = Obj("EquipSlots", view, typeof(RectTransform));
        Set(inventory, "ItemSlotParent", items);
        Set(inventory, "EquipSlotParent", equipped);
        for (int i = 0; i < 6; i++)
        {
            InventorySlot<ItemSlot>(items, "ItemSlot" + i);
        }
        foreach (EquipmentType type in Enum.GetValues(typeof(EquipmentType)))
        {
            InventorySlot<EquipSlot>(equipped, type + "Slot").EquipType = type;
        }

        var handler = go.AddComponent<CharacterHandler>();
        Set(handler, "m_inventoryHandler", inventory);
        handler.m_characterSlotData = ShopData<EquipmentSaveData>("EquipmentSaveData").characterSlots;
        handler.characterCreateLimit = handler.m_characterSlotData.Count;
        handler.TikiNameText = Text(go, "CharacterName");

        // Scene buttons: the character page's opens the inventory, its own closes it.
        MainMenuPages[2].transform.Find("EquipmentBtn").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(canvas.Show);
        go.transform.Find("CloseEquipmentBtn").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(canvas.Hide);
    }

    /// <summary>A slot showing its item's sprite on its own Image, its name on child 0 and its selection border as child 1.</summary>
    private static T InventorySlot<T>(GameObject parent, string name) where T : Component
    {
        GameObject go = Obj(name, parent, typeof(RectTransform), typeof(Image));
        Text(go, name + "Name");
        ShopInactive(UiImage(go, name + "Border").gameObject);
        return go.AddComponent<T>();
    }
}
