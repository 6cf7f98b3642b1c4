/*
 * Runs the game session: loads the menu scene, builds the player from the chosen prefab, and
 * drives start, restart and revive. StartGame and RestartGame both instantiate m_playerChar under
 * m_playerParent, reset level state through LevelManager and run StartingSequence.
 * StartingSequence walks the player to the tile's default spot in Minigame mode, then switches to
 * Encounter with the tile bounds on. The camera's local position is captured on the first play and
 * restored on later starts and restarts. CreateCharacter(GameObject) swaps the prefab used by the
 * next start or restart and removes the current player objects.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameController : Singleton<GameController>
{   
    [SerializeField] private AudioClip m_bgm_beach;
    [SerializeField] private AudioClip m_sfx_gameover;
    [SerializeField] private PlayerData m_playerData;
    [SerializeField] private Transform startingPosition;
    [SerializeField] private Camera camera;
    [SerializeField] private AudioClip bgmMainMenu;
    [SerializeField] private AudioClip m_reviveClip;
    [SerializeField] private bool m_isGameTesting;

    /// <summary>
    /// Live player instance, replaced on each start and restart and read by other managers through
    /// Player.
    /// </summary>
    [SerializeField] private GameObject m_curPlayer;
    [SerializeField] private GameObject m_playerChar;
    [SerializeField] private Transform m_playerSpawnPoint;
    [SerializeField] private Transform m_playerParent;

    private bool m_isFirstPlay;
    public bool IsFirstPlay { get => m_isFirstPlay; set => m_isFirstPlay = value; }
    public Camera GetMainCamera { get => camera; }

    private bool m_isRestarting;
    public bool IsRestarting { get => m_isRestarting; set => m_isRestarting = value; }
    public bool IsMainMenu { get => m_isMainMenu; set => m_isMainMenu = value; }
    public bool IsGameTesting { get => m_isGameTesting; }
    public GameObject Player { get => m_curPlayer; }
    public PlayerData PlayerData { get => m_playerData; }

    private bool m_isMainMenu;
    private int m_totalDeaths;
    private Coroutine m_coroutineToStop;
    private Vector3 m_cameraStartingPosition;

    public int TotalDeaths { get => m_totalDeaths; set => m_totalDeaths = value; }
    /// <summary>
    /// Compares the display's current resolution, not the game window, with 4:3; e.g. 1024x768
    /// gives 1.333, within 0.01 of 1.33, so true, while 1920x1080 gives 1.78, so false.
    /// </summary>
    public bool Is4by3 => Mathf.Abs((float)Screen.currentResolution.width / Screen.currentResolution.height - 1.33f) < 0.01f ? true : false;

    private void OnApplicationPause(bool pause)
    {
    }
    private void Awake()
    {
        
        DebugMode.Log("[Init]GameController");
        // With more than one scene open, the second is only checked against Menu and nothing is
        // loaded; otherwise build index 1 is loaded additively.
        if (SceneManager.sceneCount > 1)
        {
            if (SceneManager.GetSceneAt(1) == SceneManager.GetSceneByName("Menu"))
            {
                Debug.LogWarning("Menu Is Already Loaded");
            }
        }
        else
        {           
            // Asynchronous, so the scene has not finished loading when MenuMgr.Init runs below.
            SceneManager.LoadSceneAsync(1, LoadSceneMode.Additive); 
        }
        Singleton<MenuMgr>.Instance.Init();

        // A missing key reads as 0, so a fresh install starts in tutorial mode.
        GameConfig.IS_TUTORIAL = PlayerPrefs.GetInt("IsDoneTutorial", 0) == 0 ? true : false;
    }


    private void Start()
    {
        Singleton<MenuMgr>.Instance.HideAllHud();
        // The loading canvas, logo and menu music are only started here in test mode.
        if (IsGameTesting)
        {
            Singleton<MenuMgr>.Instance.ShowCanvas(MenuCanvasType.START_LOADING_CANVAS);
            Singleton<MenuMgr>.Instance.ShowCanvas(MenuCanvasType.LOGO_CANVAS,true, 2f);            
            PlayMainMenuBGM();
        }
    }


    public void PlayMainMenuBGM()
    {
        Singleton<AudioMgr>.Instance.PlayBGM(bgmMainMenu); 
    }
    public void StartGame()
    { 
        m_curPlayer = CreateCharacter();
        Singleton<MenuMgr>.Instance.SetGameHud(Singleton<MenuMgr>.Instance.GetGameHud);
        m_curPlayer.transform.position = startingPosition.position;
        // Checked before LevelManager.Init clears IsFirstPlay; the first start records the
        // camera's local position as the one later starts and restarts go back to.
        if (m_isFirstPlay)
        {
            m_cameraStartingPosition = new Vector3(camera.transform.localPosition.x, camera.transform.localPosition.y, camera.transform.localPosition.z);
        } else
        {
            ResetCameraPosition();
        }
        
        Singleton<LevelManager>.Instance.Init();
        // Kept so RestartGame can stop a walk-in that is still running before starting a new one.
        m_coroutineToStop = StartCoroutine(StartingSequence());
        // Bounds stay off during the walk-in; StartingSequence turns them on once the player
        // arrives.
        Singleton<TileMgr>.Instance.CurrentTile.GetPoints().RestrictedBounds.EnableBounds(false);
        Singleton<AudioMgr>.Instance.PlayBGM(m_bgm_beach);

        if (GameConfig.IS_TUTORIAL)
        {
            Singleton<Tutorial.TutorialMgr>.Instance.TutorialIsStarting = true;
        }
        Singleton<TestDataMgr>.Instance.SetBombCountFromSaveData();
        Singleton<AdsMgr>.Instance.HideBanner();
    }

    private GameObject CreateCharacter()
    {
        var go = Instantiate(m_playerChar, m_playerSpawnPoint.position, Quaternion.identity);
        go.transform.SetParent(m_playerParent);
        go.GetComponent<Player>().Init(m_playerData);
        return go;
    }

    public void RevivePlayer()
    {     
        Singleton<MenuMgr>.Instance.HideCanvas(MenuCanvasType.GAMEOVER_CANVAS);
        Singleton<PowerUpMgr>.Instance.Reset();

        // The revive steps run only in the callback after the save finishes.
        Singleton<TestDataMgr>.Instance.StartSave(()=> 
        {
            Singleton<MenuMgr>.Instance.ShowCanvas(MenuCanvasType.INGAME_CANVAS);
            Singleton<AudioMgr>.Instance.PlaySFX(m_reviveClip);
            Player.GetComponent<Player>().ResetCharacter(3, true);
            // In the minigame, running resumes one second after the revive.
            if (Singleton<GameManager>.Instance.GameType == GameMode.Minigame)
            {
                LeanTween.delayedCall(1f, () =>
                {
                    Singleton<LevelManager>.Instance.GetMinigame.ResumeRunning();
                });
            }

            InGameCanvas inGameCanvas = Singleton<MenuMgr>.Instance.GetMenuCanvas(MenuCanvasType.INGAME_CANVAS) as InGameCanvas;
            // Resumes the music according to whether the in-game canvas reports a live boss.
            Singleton<AudioMgr>.Instance.ResumeBGM(inGameCanvas.IsBossAlive);

        });

    }

    public void ResetCameraPosition()
    {
        camera.transform.localPosition = m_cameraStartingPosition;
    }

    public void RestartGame()
    { 
        Destroy(m_curPlayer);
        m_curPlayer = CreateCharacter();
        // Shown again first, so its OnDisable drops the old player's and data's handlers before Init adds them.
        Singleton<MenuMgr>.Instance.ShowHud(HudCanvasType.INGAMEHUD_CANVAS);
        Singleton<MenuMgr>.Instance.GetGameHud.Init();        
        if (GameConfig.IS_TUTORIAL)
        {
            Singleton<Tutorial.TutorialMgr>.Instance.ResetTutorial();
        }
        // Set before ResetLevel so LevelManager starts the level at once instead of waiting for a
        // minigame to end.
        m_isRestarting = true;
        Singleton<EventMgr>.Instance.ResetTimer();
        m_curPlayer.transform.localPosition = startingPosition.localPosition;
        m_playerData.ResetCharacterCurrency();
        // Resets to the Health component's maximum, unlike a revive.
        m_curPlayer.GetComponent<Player>().ResetCharacter(m_curPlayer.GetComponent<Health>().Max, false);
        // The new player holds the saved bombs, as on a start.
        Singleton<TestDataMgr>.Instance.SetBombCountFromSaveData();
        Singleton<LevelManager>.Instance.ResetLevel();
        // Stopping the old walk-in first keeps two StartingSequence runs from switching GameType
        // and bounds against each other.
        if (m_coroutineToStop != null)
            StopCoroutine(m_coroutineToStop);
        m_coroutineToStop = StartCoroutine(StartingSequence());
        Singleton<TileMgr>.Instance.CurrentTile.GetPoints().RestrictedBounds.EnableBounds(false);
        // A boss stage resumes its own music; otherwise the beach track starts again.
        if (Singleton<EnemySpawner>.Instance.IsBossStage)
        {
            Singleton<AudioMgr>.Instance.ResumeBGM(Singleton<EnemySpawner>.Instance.IsBossStage);
        }
        else
        {
            Singleton<AudioMgr>.Instance.ResumeBGM();
            Singleton<AudioMgr>.Instance.PlayBGM(m_bgm_beach);
        }
        ResetCameraPosition();
        // Relies on GameDifficulty order: Normal and every later value count as a Normal retry.
        if (Singleton<EnemySpawner>.Instance.CurrentDifficulty >= GameDifficulty.Normal)
            GameConfig.RETRY_COUNT_NORMAL++;
    }

    private IEnumerator StartingSequence()
    {
        // Minigame mode during the walk-in keeps EventMgr from running charger events until the
        // player is in place.
        Singleton<GameManager>.Instance.GameType = GameMode.Minigame;
        // Waits for the movement coroutine to reach the tile's default position.
        yield return Player.GetComponent<Movement>().MoveTowardsTarget(Singleton<TileMgr>.Instance.CurrentTile.PlayerDefaultPos.position);
        Singleton<TileMgr>.Instance.CurrentTile.GetPoints().RestrictedBounds.EnableBounds(true);
        Singleton<TileMgr>.Instance.CurrentTile.GetPoints().TileBoundary.SetActiveBoundary(true);
        Singleton<GameManager>.Instance.GameType = GameMode.Encounter;
    }

    public void GameOver()
    {
        Singleton<AudioMgr>.Instance.PlaySFX(m_sfx_gameover);
    }

    public void CreateCharacter(GameObject objCharacter)
    {
        // Destroy takes effect at the end of the frame, so the old objects still exist for the
        // rest of this one; the new prefab is only used by the next StartGame or RestartGame.
        foreach (Transform child in m_playerParent)
        {
            Destroy(child.gameObject);
        }

        m_playerChar = objCharacter;
    }
}
