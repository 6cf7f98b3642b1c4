/// <summary>
/// Holds the current GameMode and returns the game to the main menu or restarts a run. LoadMainMenu
/// tears the previous run down only when a game has already been played. It then shows the menu HUD
/// and island camera and reloads saved data, first initialising the save manager when returning
/// from play. Restart cancels every LeanTween action before GameController.RestartGame rebuilds the
/// player and level, then clears the run's currency and kill counts.
/// </summary>
public class GameManager : Singleton<GameManager>
{
    public GameMode GameType { get; set; }

    public void LoadMainMenu()
    {
        GameConfig.IS_PLAYING = false;

        if (!Singleton<GameController>.Instance.IsFirstPlay)
        {
            // Set before ResetLevel so LevelManager.OnEndMiniGame, if it runs during the teardown,
            // does not start the next level.
            Singleton<GameController>.Instance.IsMainMenu = true;        
            
            if (Singleton<GameController>.Instance.Player)
            {
                Singleton<PowerUpMgr>.Instance.Reset();
                Singleton<GameController>.Instance.PlayerData.ResetAcquiredCurrencies();
                Singleton<GameController>.Instance.PlayerData.ResetKills();
            }
            Destroy(Singleton<GameController>.Instance.Player);
            if (GameConfig.IS_TUTORIAL == true)
            {                
                Singleton<Tutorial.TutorialMgr>.Instance.ResetTutorial();
                Singleton<Tutorial.TutorialMgr>.Instance.TutorialIsStarting = false;
            }
            Singleton<EventMgr>.Instance.ResetTimer();
            Singleton<GameController>.Instance.PlayerData.ResetCharacterCurrency();
            Singleton<LevelManager>.Instance.ResetLevel();
            Singleton<AudioMgr>.Instance.LoadVolumes();
            Singleton<AudioMgr>.Instance.ResumeBGM();
            Singleton<GameController>.Instance.PlayMainMenuBGM();
        }

        Singleton<MenuMgr>.Instance.ShowHud(HudCanvasType.GAMEHUD_CANVAS);
        Singleton<MenuMgr>.Instance.ShowCanvas(MenuCanvasType.MAINMENU_CANVAS, true);
        Singleton<CameraMgr>.Instance.ShowIslandCamera();
        MainHudCanvas mainHud = Singleton<MenuMgr>.Instance.GetHud(HudCanvasType.GAMEHUD_CANVAS) as MainHudCanvas;
        mainHud.Init();

        if (Singleton<GameController>.Instance.IsFirstPlay)
        {
            Singleton<TestDataMgr>.Instance.StartLoad();
            return;
        }

        Singleton<TestDataMgr>.Instance.Init(() =>
        {
            Singleton<TestDataMgr>.Instance.StartLoad();
        });
    }

    public void Restart()
    {
        // Drops pending delayed calls, such as a revive's minigame resume or delayed effects, so
        // none fire into the new run.
        LeanTween.cancelAll();
        Singleton<PowerUpMgr>.Instance.Reset();
        Singleton<GameController>.Instance.RestartGame();
        Singleton<GameController>.Instance.PlayerData.ResetAcquiredCurrencies();
        Singleton<GameController>.Instance.PlayerData.ResetKills();
    }
}
