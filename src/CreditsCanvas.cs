/*
 * Credits screen that shows the build version each time it is enabled. It returns to the main menu
 * and the game HUD from either its back button or the Android back key.
 */
using TMPro;
using UnityEngine;

public class CreditsCanvas : MenuCanvas
{
    [SerializeField] private TextMeshProUGUI m_versionText;

    private void OnEnable()
    {
        m_versionText.text = GameConfig.BUILD_VERSION;
    }

    void Update()
    {
        // On Android, Unity reports the hardware back button as KeyCode.Escape.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            OnAndroidBackButton();
        }
    }

    void OnAndroidBackButton()//Triggered when the Android Back Button is pressed; returns to the main menu
    {
        // Only acts when credits is the active menu, so a back press does nothing while another
        // menu is current.
        if (Singleton<MenuMgr>.Instance.CurMenuCanvas != m_menuType) return;

        Singleton<MenuMgr>.Instance.GetHud(HudCanvasType.GAMEHUD_CANVAS).Show();
        Singleton<MenuMgr>.Instance.HideCanvas(MenuCanvasType.CREDITS_CANVAS, true, 0.3f);
        Singleton<MenuMgr>.Instance.ShowCanvas(MenuCanvasType.MAINMENU_CANVAS, true, 0.3f);
    }

    public override void OnButtonClick(string name)
    {
        base.OnButtonClick(name);

        if (name.Contains("BackBtn_CR"))
        {
            // Same transition as the Android back path, except that here the main menu is shown
            // before credits is hidden.
            Singleton<MenuMgr>.Instance.GetHud(HudCanvasType.GAMEHUD_CANVAS).Show();
            Singleton<MenuMgr>.Instance.ShowCanvas(MenuCanvasType.MAINMENU_CANVAS, true, 0.3f);
            Singleton<MenuMgr>.Instance.HideCanvas(MenuCanvasType.CREDITS_CANVAS, true, 0.3f);
        }
    }
}
