/*
 * Builds the global managers, the camera manager and every menu canvas under the host's "Menus"
 * object. Each canvas is wired to the texts, images and buttons its fields expect, so those fields
 * exist even with no art behind them. Fields are named as strings, and each must match the
 * canvas's own field name letter for letter. MainMenuPages is filled during BuildMenus and is null
 * before it runs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// The menus: loading and prompt canvases, the top bar (MainHudCanvas), the main menu with its page snap,
/// settings, credits and level select; the data, time, game and camera managers they reach.
/// </summary>
public static partial class GameScene
{
    /// <summary>The main menu's pages, in the order of the snap: 0 shop, 1 main, 2 character (the shop part fills 0 and 2).</summary>
    public static GameObject[] MainMenuPages { get; private set; }

    /// <summary>
    /// The host's "Menus", "MenuMgr" and "Main Camera" are looked up rather than created, so they
    /// must already exist on the host. Everything else here is made new.
    /// </summary>
    static partial void BuildMenus()
    {
        GameObject menus = Host.Find("Menus");
        // The shared button-press sound is set on the existing MenuMgr.
        Set(Host.Find("MenuMgr").GetComponent<MenuMgr>(), "m_sfxButtonDown", Clip("sfx_button"));

        // These managers are added with no fields set.
        Obj("TestDataMgr").AddComponent<TestDataMgr>();
        Obj("TestTimeManager").AddComponent<TestTimeManager>();
        Obj("GameManager").AddComponent<GameManager>();
        Obj("PlaytimeCounter").AddComponent<PlaytimeCounter>();
        Obj("UnityMainThreadDispatcher").AddComponent<UnityMainThreadDispatcher>();

        var cameras = Obj("CameraMgr").AddComponent<CameraMgr>();
        Set(cameras, "m_mainCamera", Host.Find("Main Camera").GetComponent<Camera>());
        // The main camera is the host's own. The island and level cameras are new objects created
        // with a null parent.
        Set(cameras, "m_islandCamera", Obj("IslandCamera", null, typeof(Camera)).GetComponent<Camera>());
        Set(cameras, "m_levelCamera", Obj("LevelCamera", null, typeof(Camera)).GetComponent<Camera>());

        // Loading and prompts: each registers itself with MenuMgr in its Awake.
        var loading = Canvas<LoadingCanvas>("LoadingCanvas", MenuCanvasType.LOADING_CANVAS, menus);
        // The loading text, spinner image and frame are all direct children of the loading canvas.
        Set(loading, "m_text", Text(loading.gameObject, "LoadingText"));
        Set(loading, "m_loadingImage", Obj("LoadingImage", loading.gameObject, typeof(RectTransform), typeof(Image)));
        Set(loading, "m_frameImage", Obj("LoadingFrame", loading.gameObject, typeof(RectTransform), typeof(Image)));

        // This canvas holds two frames: the general yes/no prompt, and the power-up frame with its
        // icon, name, description and price.
        var notif = Canvas<NotificationPromptCanvas>("NotificationPromptCanvas", MenuCanvasType.NOTIFICATIONPROMPT_CANVAS, menus);
        GameObject general = Obj("GeneralFrame", notif.gameObject, typeof(RectTransform));
        Set(notif, "m_generalFrame", general);
        Set(notif, "m_messageText", Text(general, "MessageText"));
        // The yes label is a child of the yes button, so it moves with that button.
        Set(notif, "m_yesText", Text(Button(general, "PromptYes").gameObject, "YesText"));
        Set(notif, "m_currencyImage", UiImage(general, "CurrencyImage"));
        Set(notif, "m_yesImage", UiImage(general, "YesImage"));
        // The no and close buttons get no canvas field; they are only built as objects under their
        // frames.
        Button(general, "PromptNo");
        Button(notif.gameObject, "CloseBtn_Notif");
        GameObject powerUp = Obj("PowerUpFrame", notif.gameObject, typeof(RectTransform));
        Set(notif, "m_powerUpFrame", powerUp);
        Set(notif, "m_descriptionText", Text(powerUp, "DescriptionText"));
        Set(notif, "m_powerUpImage", UiImage(powerUp, "PowerUpImage"));
        Set(notif, "m_powerUpIcon", UiImage(powerUp, "PowerUpIcon"));
        Set(notif, "m_powerUpNameText", Text(powerUp, "PowerUpNameText"));
        Set(notif, "m_priceImage", UiImage(powerUp, "PriceImage"));
        Set(notif, "m_priceText", Text(powerUp, "PriceText"));

        var message = Canvas<OperationMessagePromptCanvas>("OperationMessagePromptCanvas", MenuCanvasType.OPERATIONMESSAGEPROMPT_CANVAS, menus);
        GameObject promptText = Obj("PromptText", message.gameObject, typeof(RectTransform));
        GameObject promptReward = Obj("PromptReward", message.gameObject, typeof(RectTransform));
        // "m_promtText" and "m_promtReward" are spelled as the canvas's fields are, since the name
        // strings must match them.
        Set(message, "m_promtText", promptText);
        Set(message, "m_promtReward", promptReward);
        Set(message, "m_text", Text(promptText, "MessageText"));
        Set(message, "m_spriteIcon", UiImage(promptReward, "RewardIcon"));
        Set(message, "m_textReward", Text(promptReward, "RewardText"));
        Set(message, "m_rewardFX", Prefab("RewardFX"));
        Button(message.gameObject, "PromptOK");

        // The top bar over the main menu pages.
        var hud = Canvas<MainHudCanvas>("MainHudCanvas", MenuCanvasType.MAINHUD_CANVAS, menus);
        // The top bar uses the GAMEHUD hud type, while the in-game HUD built in the run uses
        // INGAMEHUD.
        hud.m_hudType = HudCanvasType.GAMEHUD_CANVAS;
        // timeLabel and energyLabel are public fields, so they are set directly.
        hud.timeLabel = Text(hud.gameObject, "TimeLabel");
        hud.energyLabel = Text(hud.gameObject, "EnergyLabel");
        Set(hud, "m_currentIslandMarker", Obj("CurrentIslandMarker", hud.gameObject, typeof(RectTransform)));
        Set(hud, "m_seashellText", Text(hud.gameObject, "SeashellText"));
        Set(hud, "m_coinText", Text(hud.gameObject, "CoinText"));
        Set(hud, "m_playerNameText", Text(hud.gameObject, "PlayerNameText"));
        Set(hud, "m_apBar", UiImage(hud.gameObject, "ApBar"));
        // The top bar's buttons exist only as objects; no field holds them.
        foreach (string name in new[] { "BuyCoinBtn", "BuyGemBtn", "BuyApBtn", "SettingsBtn_MH" })
        {
            Button(hud.gameObject, name);
        }

        // The main menu: a page snap starting on the main page.
        var mainMenu = Canvas<MainMenuCanvas>("MainMenuCanvas", MenuCanvasType.MAINMENU_CANVAS, menus);
        var snap = Obj("MainMenuSnap", mainMenu.gameObject, typeof(RectTransform)).AddComponent<HorizontalScrollSnap>();
        // Page 1 is "MainPage", the middle entry of MainMenuPages, so the snap opens on the main
        // page with the shop to its left and the character page to its right.
        Set(snap, "m_currentPage", 1);
        // The pages are created in this order, so their order as children of the snap matches the
        // indexes of MainMenuPages.
        MainMenuPages = new[] { "ShopPage", "MainPage", "CharacterPage" }.Select(n => Obj(n, snap.gameObject, typeof(RectTransform))).ToArray();
        // The slider sits on the main page and holds the snap, so it can move the menu between
        // pages.
        var slider = MainMenuPages[1].AddComponent<MainMenuSlider>();
        slider.sliderSnapPage = snap;
        GameObject panelButtons = Obj("PanelButtons", slider.gameObject, typeof(RectTransform));
        GameObject panelStart = Obj("PanelStart", slider.gameObject, typeof(RectTransform));
        Set(slider, "m_panelButtons", panelButtons);
        Set(slider, "m_panelStart", panelStart);
        // The pulse is a child of the start panel, so hiding that panel hides the pulse as well.
        Set(slider, "m_pulseStart", Obj("PulseStart", panelStart, typeof(RectTransform)));
        Set(slider, "m_startBtn", Button(panelStart, "StartBtn"));
        Set(slider, "m_sfxRaltaTix", Clip("sfx_start"));
        foreach (string name in new[] { "CreditsBtn", "CharacterBtn", "ShopBtn", "LevelBtn", "ExitBtn" })
        {
            Button(panelButtons, name);
        }

        var settings = Canvas<SettingsCanvas>("SettingsCanvas", MenuCanvasType.SETTINGS_CANVAS, menus);
        Set(settings, "sfxVolumeSlider", Obj("SfxSlider", settings.gameObject, typeof(RectTransform)).AddComponent<Slider>());
        Set(settings, "bgmVolumeSlider", Obj("BgmSlider", settings.gameObject, typeof(RectTransform)).AddComponent<Slider>());
        Set(settings, "m_sfxTxt", Text(settings.gameObject, "SfxText"));
        Set(settings, "m_bgmTxt", Text(settings.gameObject, "BgmText"));
        Set(settings, "m_qualityText", Text(settings.gameObject, "QualityText"));
        // Index 0 is the signed-out sprite and index 1 the signed-in one. The sprites carry only
        // names.
        Set(settings, "m_googlePlayStatusTextImages", new[] { new Sprite { name = "gp_signed_out" }, new Sprite { name = "gp_signed_in" } });
        Set(settings, "m_googlePlayImageBtn", UiImage(settings.gameObject, "GooglePlayStatus"));
        foreach (string name in new[] { "OkBtn", "SignOutBtn", "SfxDownBtn", "SfxUpBtn", "BgmDownBtn", "BgmUpBtn", "GraphicsUpBtn", "GraphicsDownBtn" })
        {
            Button(settings.gameObject, name);
        }

        // The settings of the pause menu.
        var inGameSettings = Canvas<InGameSettingsCanvas>("InGameSettingsCanvas", MenuCanvasType.INGAMESETTINGS_CANVAS, menus);
        // The pause menu's settings reuse the object names of the main settings, but its text
        // fields are named "sfxVolumeText" and "bgmVolumeText".
        Set(inGameSettings, "sfxVolumeSlider", Obj("SfxSlider", inGameSettings.gameObject, typeof(RectTransform)).AddComponent<Slider>());
        Set(inGameSettings, "bgmVolumeSlider", Obj("BgmSlider", inGameSettings.gameObject, typeof(RectTransform)).AddComponent<Slider>());
        Set(inGameSettings, "sfxVolumeText", Text(inGameSettings.gameObject, "SfxText"));
        Set(inGameSettings, "bgmVolumeText", Text(inGameSettings.gameObject, "BgmText"));
        foreach (string name in new[] { "OkBtn", "SfxDownBtn", "SfxUpBtn", "BgmDownBtn", "BgmUpBtn" })
        {
            Button(inGameSettings.gameObject, name);
        }

        var credits = Canvas<CreditsCanvas>("CreditsCanvas", MenuCanvasType.CREDITS_CANVAS, menus);
        Set(credits, "m_versionText", Text(credits.gameObject, "VersionText"));
        var scroll = Obj("CreditsScroll", credits.gameObject, typeof(RectTransform)).AddComponent<ScrollRect>();
        // AutomaticScroll sits on the same object as the ScrollRect it drives.
        Set(scroll.gameObject.AddComponent<AutomaticScroll>(), "m_scrollRect", scroll);
        Button(credits.gameObject, "BackBtn_CR");

        var levels = Canvas<LevelSelectCanvas>("LevelSelectCanvas", MenuCanvasType.LEVELSELECT_CANVAS, menus);
        // The level select gets only its blocker image and back button here.
        Set(levels, "blocker", UiImage(levels.gameObject, "Blocker"));
        Button(levels.gameObject, "BackBtn");
    }

    /// <summary>
    /// Obj adds the RectTransform and then an Image is added on top. Used for every named image
    /// across the menus.
    /// </summary>
    public static Image UiImage(GameObject parent, string name) => Obj(name, parent, typeof(RectTransform)).AddComponent<Image>();
}
