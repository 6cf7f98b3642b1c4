/*
 * Runs the shop, the character page and the achievements through the same commands as the menu
 * tests. Purchases fail unless UnityPurchasing.NextPurchasePays is set just before each one. A
 * paid purchase is what supplies the gems or coins that later buys in the same test spend. Tests
 * end by restarting, or by editing and reloading the decrypted save, to check that what was bought
 * or earned is saved and loads back. TapItem and TapTiki pick slots by their data, so the tests do
 * not depend on slot names.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using GoogleMobileAds.Api;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI.Extensions;
using Xunit;

public class ShopTests : GameTest
{
    /// <summary>Taps the shop slot of that item, as the player picks one of the listed slots.</summary>
    private void TapItem(string itemName) => m_host.Tap(UnityEngine.Object.FindObjectsOfType<ShopItemSlot>().First(s => s.CurrentItemData.name == itemName).gameObject);

    /// <summary>Taps the character page's slot of that tiki (slots are listed in the tiki list's order).</summary>
    private void TapTiki(TikiType type) => m_host.Tap(UnityEngine.Object.FindObjectsOfType<CharacterUISlot>()[CharacterMgr.Instance.TikiDataList.FindIndex(t => t.type == type)].gameObject);

    /// <summary>A returning player (the tutorial done) on the main menu.</summary>
    private void ReturningPlayerToMainMenu()
    {
        // The flag is set before Restart so the next start reads it.
        PlayerPrefs.SetInt("IsDoneTutorial", 1);
        Restart();
        ToMainMenu();
    }

    [Fact]
    public void CharacterSelectBuysATikiAndTheNextRunSpawnsIt()
    {
        ToMainMenu();
        Run("tap CharacterBtn", "frames 30");
        TapTiki(TikiType.Berserker);
        Run("tap BuyBtn");
        // A new game has 0 coins, so the Berserker is refused.
        Assert.Contains("MessageText=Not enough coins", m_host.Screen());
        Run("tap PromptOK");
        TapTiki(TikiType.IceChief);
        Run("tap BuyBtn", "tap PromptYes");
        Assert.Contains("MessageText=Google play billing disabled", m_host.Screen());
        // IceChief is sold through billing, which is disabled here, so it stays locked.
        Assert.False(CharacterMgr.Instance.TikiDataList.Find(t => t.type == TikiType.IceChief).isUnlocked);

        // Gems from a paid purchase in the shop, then the Fire Chief for 50 of them.
        UnityPurchasing.NextPurchasePays = true;
        Run("tap PromptOK", "tap BuyGemBtn");
        TapItem("Handful of Gems");
        Run("tap PromptYes", "tap PromptOK", "tap CloseButton");
        TapTiki(TikiType.FireChief);
        Run("tap BuyBtn", "tap PromptYes");
        // The gem purchase gives 50 gems, and the Fire Chief takes all 50, which is why the total
        // is 0 afterward.
        Assert.Contains("MessageText=Fire Chief unlocked", m_host.Screen());
        Run("tap PromptOK", "tap SelectBtn");
        Assert.Contains("SelectText=Selected", m_host.Screen());

        Run("tap StartBtn", "frames 60");
        Assert.NotNull(GameController.Instance.Player.transform.Find("PlayerModel/Tiki_FireChief"));
        Assert.Equal(0, GameController.Instance.PlayerData.TotalGems);
        Assert.Equal(0, EngineHost.ErrorCount);

        Restart();
        ToMainMenu();
        // The selected tiki is saved as the current one and loads back after a restart.
        Assert.Equal(TikiType.FireChief, CharacterMgr.Instance.TikiDataList.Find(t => t.isCurrent).type);
        // The character page opens on the Fire Chief's own slot, the second.
        Run("tap CharacterBtn", "frames 60");
        Assert.Equal(1, GameObject.Find("TikiSnap").GetComponent<VerticalScrollSnap>().CurrentPage);

        // A save from before the Scout came (no entry for it) still loads the Fire Chief, and the next run spawns it.
        string path = Path.Combine(m_dataPath, "RaltaTixSaveData.json");
        string save = TestDataMgr.Instance.GetDecryptedData(File.ReadAllText(path));
        // The pattern removes the object whose type is 6 together with its trailing comma, which
        // keeps the list valid JSON.
        File.WriteAllText(path, TestDataMgr.Instance.GetEncryptedData(Regex.Replace(save, "\\{\"type\":6,[^}]*\\},?", "")));
        Restart();
        ToMainMenu();
        Run("tap StartBtn", "frames 60");
        Assert.NotNull(GameController.Instance.Player.transform.Find("PlayerModel/Tiki_FireChief"));
    }

    [Fact]
    public void ShopSellsSkillsForGemsAndRemovesTheAds()
    {
        ToMainMenu();
        // The banner shows by default, before any ad removal is bought.
        Assert.True(BannerView.OnScreen);
        Run("tap ShopBtn", "frames 30", "tap ShopGem");
        UnityPurchasing.NextPurchasePays = true;
        TapItem("Handful of Gems");
        Run("tap PromptYes", "frames 10");
        // The paid gem item gives 50 gems.
        Assert.Contains("RewardText=Purchased\n50 Gem(s)!", m_host.Screen());

        Run("tap PromptOK", "tap CloseButton", "tap ShopSpecialSkill");
        // Five skills: more than the view holds, so the list scrolls.
        Assert.True(GameObject.Find("ShopScrollView").GetComponent<UnityEngine.UI.ScrollRect>().enabled);
        TapItem("Instakill");
        Run("tap PromptYes");
        Assert.True(PowerUpMgr.Instance.IsPowerUpUnlocked(PowerUpType.InstaKill));
        // Instakill costs 30 of the 50 gems, which leaves 20.
        Assert.Equal(20, GameController.Instance.PlayerData.TotalGems);

        UnityPurchasing.NextPurchasePays = true;
        Run("tap PromptOK", "tap CloseButton", "tap ShopRemoveAd");
        TapItem("Remove Ads");
        Run("tap PromptYes");
        // Buying the ad removal hides the banner at once, without a restart.
        Assert.False(BannerView.OnScreen);
        Assert.Equal(0, EngineHost.ErrorCount);

        // All of it was saved.
        Restart();
        ToMainMenu();
        Assert.Equal(20, GameController.Instance.PlayerData.TotalGems);
        Assert.True(PowerUpMgr.Instance.IsPowerUpUnlocked(PowerUpType.InstaKill));
        Assert.False(BannerView.OnScreen);
    }

    [Fact]
    public void BuyProductIdIsRefusedByDefaultAndARefusedProductNeverPaysLater()
    {
        ToMainMenu();
        Run("tap BuyGemBtn");
        TapItem("Handful of Gems");
        Run("tap PromptYes");
        // With no paying purchase set, the purchase fails and no gems are added.
        Assert.Contains("MessageText=Purchase Failed Please Check Internet Connection", m_host.Screen());
        Assert.Equal(0, GameController.Instance.PlayerData.TotalGems);

        int paid = 0;
        // The counter tracks whether the callback of the refused product is ever called.
        ShopMgr.Instance.BuyProductID("no_such_product", () => paid++);
        UnityPurchasing.NextPurchasePays = true;
        ShopMgr.Instance.BuyProductID("gems_50", () => { });
        // The later paying purchase of another product does not run the refused product's
        // callback, so the count stays 0.
        Assert.Equal(0, paid);
    }

    [Fact]
    public void EquipmentInventoryEquipsUnequipsAndSells()
    {
        ToMainMenu();
        Run("tap CharacterBtn", "frames 30", "tap EquipmentBtn", "frames 2");
        // The current character's slot data is held so the bag contents can be checked directly
        // after each tap.
        CharacterSlotData tiki = UnityEngine.Object.FindObjectOfType<CharacterHandler>().GetCurrentCharacter();
        Assert.Contains("MaskSlotName=Wooden Mask", m_host.Screen());
        // The worn spear shows its icon from the spear sprites.
        Assert.Equal("spear_bamboo", GameObject.Find("SpearSlot").GetComponent<UnityEngine.UI.Image>().sprite.name);

        // Tap a slot to select, tap it again to equip: the bone mask goes on, the wooden one back in the bag.
        Run("tap ItemSlot0", "tap ItemSlot0");
        Assert.Contains("MaskSlotName=Bone Mask", m_host.Screen());
        Assert.Equal(new[] { 12, 22, 1 }, tiki.items.Select(i => i.itemID));
        // Two taps on the worn mask slot take it off and add id 2 to the end of the bag.
        Run("tap MaskSlot", "tap MaskSlot");
        Assert.Contains("MaskSlotName=None", m_host.Screen());
        Assert.Equal(new[] { 12, 22, 1, 2 }, tiki.items.Select(i => i.itemID));
        // The first bag slot now holds id 12, and selling it removes that item from the front of
        // the list.
        Run("tap ItemSlot0", "tap SellBtn");
        Assert.Contains("MessageText=Sell this item?", m_host.Screen());
        Run("tap PromptYes");
        Assert.Equal(new[] { 22, 1, 2 }, tiki.items.Select(i => i.itemID));

        Run("tap DisplayInfo");
        // GameObject.Find returns only active objects, so null means the equipment view is hidden.
        Assert.Null(GameObject.Find("EquipmentView"));
        Run("tap DisplaySpears", "tap CharacterRight");
        // Moving right reaches an empty character slot, which shows None and an add button.
        Assert.Contains("CharacterName=None", m_host.Screen());
        Assert.NotNull(GameObject.Find("AddCharacterBtn"));
        Run("tap CharacterLeft");
        Assert.Contains("CharacterName=Tiki", m_host.Screen());
        Assert.Equal(0, EngineHost.ErrorCount);
    }

    [Fact]
    public void AchievementsFromPlayAreReportedAndPaidAtGameOver()
    {
        PlayGamesLocalUser.SignInSucceeds = true;
        try
        {
            ReturningPlayerToMainMenu();
            Run("tap StartBtn", "frames 150");
            Die();
        }
        finally
        {
            // The flag is cleared before the asserts, so a failed assert still leaves later tests
            // offline.
            PlayGamesLocalUser.SignInSucceeds = false;
        }
        // The first death completes the die-once achievement, and its reward of 50 is the whole
        // coin total.
        Assert.Contains("Description=Die 1 time | Reward=+50", m_host.Screen());
        Assert.Equal(50, GameController.Instance.PlayerData.TotalCoins);
        Assert.Contains("[Play Games] achievement " + GPGSIds.achievement_died_1_times + " 100%", m_log.ToString());
        Assert.Contains("[Play Games] leaderboard LEADERBOARD_ID_PLACEHOLDER 0", m_log.ToString());
        Assert.Equal(0, EngineHost.ErrorCount);
    }

    [Fact]
    public void ASaveFromBeforeTheLastAchievementLoadsAndSavesEveryAchievement()
    {
        ToMainMenu();
        Run("tap StartBtn", "frames 60");
        // The save file as an older version wrote it, without the last achievement's entry.
        string path = Path.Combine(m_dataPath, "RaltaTixSaveData.json");
        // Each call reads and decrypts the file again, so it returns whatever the game saved last.
        Func<SaveData> saved = () => JsonUtility.FromJson<SaveData>(TestDataMgr.Instance.GetDecryptedData(File.ReadAllText(path)));
        SaveData save = saved();
        int count = save.m_achievementsSaveDataList.SaveDataList.Count;
        // Removing the last entry makes the file look like one written before that achievement
        // existed.
        save.m_achievementsSaveDataList.SaveDataList.RemoveAt(count - 1);
        File.WriteAllText(path, TestDataMgr.Instance.GetEncryptedData(JsonUtility.ToJson(save)));

        Restart();
        ToMainMenu();
        Run("tap StartBtn", "frames 60");
        // Energy 3 shows that the second run was saved after a save missing an entry had loaded.
        Assert.Equal(3, saved().m_energy);
        // The list is back to its full count, so loading filled in the missing entry and saving
        // wrote it.
        Assert.Equal(count, saved().m_achievementsSaveDataList.SaveDataList.Count);
        Assert.Equal(0, EngineHost.ErrorCount);
    }

    [Fact]
    public void BombThrowsAndBombKillsCountAndASpearOnlyBossKillCountsOnceTowardAllBosses()
    {
        ReturningPlayerToMainMenu();
        // The coins bought here pay for the bomb refill that follows.
        UnityPurchasing.NextPurchasePays = true;
        Run("tap BuyCoinBtn");
        TapItem("Chest of Coins");
        Run("tap PromptYes", "tap PromptOK", "tap CloseButton", "tap BuyApBtn");
        TapItem("Bomb Refill");
        Run("tap PromptYes", "tap PromptOK", "tap CloseButton", "tap StartBtn", "frames 150");
        Enemy tiki = Host.Find("LightFootTiki").GetComponent<Enemy>();
        // The throw happens on the model's animation key, and the throw achievement advances at
        // that moment.
        Run("tap BombBtn", Touch(tiki.transform.position), "send PlayerModel OnAnimationKey");
        Assert.Contains("BombCount=2", m_host.Screen());
        Assert.Equal(1, Progress(GPGSIds.achievement_throw_bomb_1_times));
        // It lands by the light tikis and kills both: each kill counts toward the bomb kills.
        Run("frames 29", "send CocoBomb(Clone) OnCollisionEnter BeachTerrain(Clone)");
        Assert.Equal(2, EnemySpawner.Instance.SpawnedEnemiesInTile.Count(e => !e.Health.IsAlive));
        Assert.Equal(2, Progress(GPGSIds.achievement_kill_3_enemy_using_bomb));

        // The bat's death, as Bat reports it when no bomb was used against it.
        AchievementMgr.Instance.UpdateKillAchievementProgress(AchievementType.KillBat, 1);
        AchievementMgr.Instance.UpdateKillAchievementProgress(AchievementType.KillBatWithSpear, 1);
        // The same bat kill is reported under two types, yet the all-bosses achievement moves by
        // 1, not 2.
        Assert.Equal(1, Progress(GPGSIds.achievement_kill_10_any_bosss));
        Assert.Equal(0, EngineHost.ErrorCount);
    }
}
