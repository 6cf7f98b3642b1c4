/*
 * A pause menu. Enabling it loads volumes, hides the in-game canvas, pauses extra SFX sources,
 * caps music at 10 while remembering the prior level, and sets Time.timeScale to 0. Disabling
 * resumes those sources and restores GameConfig.GAME_TIME_SCALE. Resume and the Android back key
 * restore the saved music volume and switch back to the in-game canvas. Main menu and restart
 * first ask for confirmation through the notification prompt.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseCanvas : MenuCanvas
{
    private float sfxVolume;
	private float bgmVolume;

    public void OnEnable() {
		Singleton<AudioMgr>.Instance.LoadVolumes();
        Singleton<MenuMgr>.Instance.HideCanvas(MenuCanvasType.INGAME_CANVAS);
		Singleton<AudioMgr>.Instance.PauseExtraSfxSources();
		// The level is saved before the cap so OnAndroidBackButton can restore it. For example, 60
		// is stored, music drops to 10, and Resume sets it back to 60; at 10 or below nothing is
		// changed.
		bgmVolume = Singleton<AudioMgr>.Instance.BGMvolume;
		if (bgmVolume > 10)
		{
			Singleton<AudioMgr>.Instance.TempSetBGMVolume(10f);
		}
        Time.timeScale = 0;
    }

    public void OnDisable() {
		// The null check covers AudioMgr's instance being gone by the time this canvas disables.
		if(Singleton<AudioMgr>.Instance != null)
			Singleton<AudioMgr>.Instance.UnpauseExtraSfxSources();
		
        Time.timeScale = GameConfig.GAME_TIME_SCALE;

    }

    void GetResult(bool result)
    {
        // On "yes" the player is killed, which leads to the game over and its main menu button.
        if (result)
        {
            // Hides the pause canvas only after the kill. A "no" answer leaves the pause menu
            // open.
            Singleton<GameController>.Instance.Player.GetComponent<Player>().InstantKillPlayer();
            Singleton<MenuMgr>.Instance.HideCanvas(this);
        }
        else
        {

        }
    }

    void Update()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // Android's back button implementation
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnAndroidBackButton();
            }
        }
    }

    void OnAndroidBackButton()
    {
        // Acts only while the pause menu is the current canvas, so a back press while settings or
        // a prompt is on top is left to that canvas.
        if (Singleton<MenuMgr>.Instance.CurMenuCanvas != m_menuType)
        {
            return;
        }

        if (Singleton<MenuMgr>.Instance.CurMenuCanvas == MenuCanvasType.PAUSE_CANVAS)
        {
			Singleton<AudioMgr>.Instance.SetBGMVolume(bgmVolume);
            Singleton<MenuMgr>.Instance.HideCanvas(MenuCanvasType.PAUSE_CANVAS);
            Singleton<MenuMgr>.Instance.ShowCanvas(MenuCanvasType.INGAME_CANVAS);
        }
    }

    public override void OnButtonClick(string name)
    {
        base.OnButtonClick(name);
        if (name.Contains("Resume"))
        {
            this.OnAndroidBackButton();
        }
        if (name.Contains("Settings"))
        {
            Singleton<MenuMgr>.Instance.ShowCanvas(MenuCanvasType.INGAMESETTINGS_CANVAS, true);
        }
        if (name.Contains("MainMenu"))
        {
            Singleton<MenuMgr>.Instance.ShowNotificationPrompt("Return to main menu?", GetResult);
        }
        if (name.Contains("CharacterInfo"))
        {
            Singleton<MenuMgr>.Instance.ShowCanvas(MenuCanvasType.CHARACTERINFO_CANVAS, true);
        }
        if (name.Contains("Restart"))
        {
            Singleton<MenuMgr>.Instance.ShowNotificationPrompt("Are you sure you want to retry?", result => {
                if (result)
                {
                    // The hide and restart run only if UseEnergy invokes this callback.
                    Singleton<TestTimeManager>.Instance.UseEnergy(() => {
                        Singleton<MenuMgr>.Instance.HideCanvas(this);
                        Singleton<GameManager>.Instance.Restart();
                        // A new run: its first death banks its own coins and gems, as after a retry.
                        (Singleton<MenuMgr>.Instance.GetCanvas(MenuCanvasType.GAMEOVER_CANVAS) as GameOverCanvas).CurrentDeaths = 0;
                    });
                }
            });
        }
    }
}
