/*
 * Animates the main menu panel and acts on its button clicks. On the first Start the start button
 * pulses in scale, and both panels drop in from 30 units above with an elastic ease. After that,
 * each panel drifts without end between random offsets around its recorded position. OnEnable
 * restarts the drift once Start has run, and OnDisable cancels the tweens. Depending on the
 * button, a click scrolls the horizontal snap to the shop or character screen, switches canvases,
 * asks to quit, or spends energy to start play.
 */
using UnityEngine;
using System;
using UnityEngine.UI.Extensions;

public class MainMenuSlider : MenuSliderCanvas
{
    [SerializeField]
    private GameObject m_panelButtons;

    [SerializeField]
    private GameObject m_panelStart;

    [SerializeField]
    private GameObject m_pulseStart;

    [SerializeField]
    private MButton m_startBtn;

    [SerializeField]
    private AudioClip m_sfxRaltaTix;

    public HorizontalScrollSnap sliderSnapPage;

    /// <summary>
    /// Zero until Start records it; OnEnable uses that to tell whether Start has run.
    /// </summary>
    private Vector3 m_orignalBtnPos;

    private Vector3 m_orignalStartPos;

    protected override void OnEnable()
    {
        base.OnEnable();

        // The first OnEnable comes before Start, while these values are still zero, so in that
        // case the drift is started by AnimateMainMenu instead.
        if (m_orignalBtnPos != Vector3.zero)
        {
            IdleButtonMenu();
            IdleStartButton();
        }

        // Re-enables the start button, which a previous start click disables.
        m_startBtn.IsInteractable = true;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Stops the self-scheduling drift loops while the panel is disabled.
        LeanTween.cancel(m_panelButtons.gameObject);

        LeanTween.cancel(m_panelStart.gameObject);
    }

    void Start()
    {
        // Ping-pong loop: the pulse grows to 1.1 scale over one second, shrinks back, and repeats.
        LeanTween.scale(m_pulseStart.gameObject, Vector3.one * 1.1f, 1).setEase(LeanTweenType.linear).setLoopPingPong();


        m_orignalBtnPos = m_panelButtons.transform.localPosition;
        m_orignalStartPos = m_panelStart.transform.localPosition;
        AnimateMainMenu();
    }

    void AnimateMainMenu()
    {
        // Cancelling first keeps earlier tweens on the same objects from fighting the entry
        // animation.
        LeanTween.cancel(m_panelButtons.gameObject);

        LeanTween.cancel(m_panelStart.gameObject);

        m_panelButtons.transform.localPosition = new Vector3(m_orignalBtnPos.x, m_orignalBtnPos.y + 30.0f, m_orignalBtnPos.z);
        m_panelStart.transform.localPosition = new Vector3(m_orignalStartPos.x, m_orignalStartPos.y + 30.0f, m_orignalStartPos.z);

        // The buttons start 0.16 to 0.2 seconds late and the start panel 0 to 0.15 seconds late,
        // so they land slightly apart; each begins drifting when it arrives.
        LeanTween.moveLocal(m_panelButtons.gameObject, new Vector3(m_orignalBtnPos.x, m_orignalBtnPos.y, m_orignalBtnPos.z), 0.7f).setEase(LeanTweenType.easeOutElastic).setDelay(UnityEngine.Random.Range(0.16f, 0.2f)).setOnComplete(() => {
            IdleButtonMenu();
        });

        LeanTween.moveLocal(m_panelStart.gameObject, new Vector3(m_orignalStartPos.x, m_orignalStartPos.y, m_orignalStartPos.z), 0.7f).setEase(LeanTweenType.easeOutElastic).setDelay(UnityEngine.Random.Range(0f, 0.15f)).setOnComplete(() => {
            IdleStartButton();
        });
    }

    void IdleButtonMenu()
    {
        // Each hop targets a random point within 1 unit in X and 0.5 units in Y of the original
        // position.
        float offsetY = UnityEngine.Random.Range(-0.5f, 0.5f);
        float offsetX = UnityEngine.Random.Range(-1.0f, 1.0f);

        LeanTween.cancel(m_panelButtons.gameObject);

        // Random.Range with the integers 3 and 5 yields 3 or 4, so each hop lasts 3 or 4 seconds,
        // and its completion schedules the next hop.
        LeanTween.moveLocal(m_panelButtons.gameObject, new Vector3(m_orignalBtnPos.x + offsetX, m_orignalBtnPos.y + offsetY, m_orignalBtnPos.z), UnityEngine.Random.Range(3, 5)).setDelay(UnityEngine.Random.Range(0.1f, 0.2f)).setOnComplete(() => {
            IdleButtonMenu();
        });
    }

    void IdleStartButton()
    {
        float offsetY = UnityEngine.Random.Range(-0.5f, 0.5f);
        float offsetX = UnityEngine.Random.Range(-1.0f, 1.0f);

        LeanTween.cancel(m_panelStart.gameObject);

        LeanTween.moveLocal(m_panelStart.gameObject, new Vector3(m_orignalStartPos.x + offsetX, m_orignalStartPos.y + offsetY, m_orignalStartPos.z), UnityEngine.Random.Range(3, 5)).setDelay(UnityEngine.Random.Range(0.1f, 0.2f)).setOnComplete(() => {
            IdleStartButton();
        });
    }

    /// <summary>
    /// Receives the exit prompt's answer; the application quits only when the player confirms.
    /// </summary>
    void GetResult(bool result)
    {
        if (result)
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// Empty overrides keep press and release from logging or playing the base button sound.
    /// </summary>
    public override void OnButtonPressed(string name)
    {
    }

    public override void OnButtonReleased(string name)
    {
    }

    public override void OnButtonClick(string name)
    {
        base.OnButtonClick(name);
        if (name.Contains("CreditsBtn"))
        {
            // The game HUD is hidden by setting its alpha to zero while both canvases cross-fade
            // over 0.3 seconds.
            Singleton<MenuMgr>.Instance.GetHud(HudCanvasType.GAMEHUD_CANVAS).GetComponent<CanvasGroup>().alpha = 0;
            Singleton<MenuMgr>.Instance.HideCanvas(MenuCanvasType.MAINMENU_CANVAS, true, 0.3f);
            Singleton<MenuMgr>.Instance.ShowCanvas(MenuCanvasType.CREDITS_CANVAS, true, 0.3f);
        }

        if (name.Contains("CharacterBtn"))
        {
            // Screen indices of the horizontal snap: 2 for characters and 0 for the shop.
            sliderSnapPage.GoToScreen(2);
        }

        if (name.Contains("ShopBtn"))
        {
            sliderSnapPage.GoToScreen(0);
        }

        if (name.Contains("LevelBtn"))
        {
            // Every canvas fades out over one second while the level-select canvas fades in.
            Singleton<MenuMgr>.Instance.HideAllCanvas(true, 1.0f);
            Singleton<MenuMgr>.Instance.ShowCanvas(MenuCanvasType.LEVELSELECT_CANVAS, true, 1.0f);
        }

        if (name.Contains("ExitBtn"))
        {
            Singleton<MenuMgr>.Instance.ShowNotificationPrompt("Exit game?", GetResult);
        }

        if (name.Contains("StartBtn"))
        {
            // With energy left, the button is disabled at once so repeated taps do not restart
            // play, and the playing flag and sound are set before the transition.
            if (Singleton<TestTimeManager>.Instance.CurrentEnergy > 0)
            {
                m_startBtn.IsInteractable = false;
                GameConfig.IS_PLAYING = true;
                Singleton<AudioMgr>.Instance.PlaySFX(m_sfxRaltaTix);
            }
            // UseEnergy is called whatever the energy count, and the switch to gameplay happens
            // only if it invokes this callback. Half a second after that, the menu hides, the
            // in-game HUD, canvas and main camera appear, and the game starts.
            Singleton<TestTimeManager>.Instance.UseEnergy(() => {
                LeanTween.delayedCall(gameObject, 0.5f, () =>
                {
                    Singleton<MenuMgr>.Instance.HideCanvas(MenuCanvasType.MAINMENU_CANVAS, true, 0.5f);
                    Singleton<MenuMgr>.Instance.ShowHud(HudCanvasType.INGAMEHUD_CANVAS);
                    Singleton<MenuMgr>.Instance.ShowCanvas(MenuCanvasType.INGAME_CANVAS);
                    Singleton<CameraMgr>.Instance.ShowMainCamera();
                    Singleton<GameController>.Instance.StartGame();
                });
            });
        }

    }
}
