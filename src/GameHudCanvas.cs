/*
 * In-game HUD that shows the health bar, the coin, gem and kill counters, and the hit and heal
 * screen effects. Init has to run after the GameController has its Player and PlayerData, because
 * it looks both up and subscribes to their events. OnDisable removes those same subscriptions.
 * OnEnable keeps the pause button disabled for one second, and pausing is only allowed while the
 * player is alive.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class GameHudCanvas : HudCanvas
{
    [SerializeField]
    private HealthBar m_healthBar;

    [Space(20)]
    [Header("Hit Effects")]
    [SerializeField]
    private Image m_hitImage;
    [SerializeField]
    private Color m_hitBGColor;


    [Header("Heal Effects")]
    [SerializeField]
    private Image m_healBarFX;
    [SerializeField]
    private Image m_healImage;
    [SerializeField]
    private ParticleSystem m_healPS;
    [Space(20)]
    [Header("UI Counter")]
    [SerializeField]
    private GameObject m_currenciesParent;
    [SerializeField]
    private GameObject m_pauseBtn;
    [SerializeField]
    private TextMeshProUGUI m_coinText;
    [SerializeField]
    private TextMeshProUGUI m_gemText;
    [SerializeField]
    private TextMeshProUGUI m_killText;

    [Space(20)]
    [Header("Skills Effects")]
    [SerializeField]
    private Transform m_skillTexts;
    [SerializeField]
    private Image m_SkillImage;
    [SerializeField]
    private Color m_skillBGColor;
    [SerializeField]
    private Image[] m_skillIcons;
    [SerializeField]
    private Player m_player;
    [SerializeField]
    private PlayerData m_playerData;

    /// <summary>
    /// Both the Unity Button and the MButton flag are turned off together and back on together, so
    /// neither layer accepts a press during the delay.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();

        //set button to false
        m_pauseBtn.GetComponent<Button>().interactable = false;
        m_pauseBtn.GetComponent<MButton>().IsInteractable = false;

        // The delayed call is attached to this GameObject, so LeanTween can cancel it together
        // with the object's other tweens.
        LeanTween.delayedCall(gameObject, 1.0f, ()=> 
        {
            m_pauseBtn.GetComponent<Button>().interactable = true;
            m_pauseBtn.GetComponent<MButton>().IsInteractable = true;
        });


    }

    /// <summary>
    /// Unsubscribes exactly the handlers Init added. Without this, a disabled HUD would keep
    /// receiving player events.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();


        if (m_player != null)
        {
            m_player.HitEffects -= OnHitEffects;
            m_player.HealEffects -= OnHealEffects;
        }


        if (m_playerData != null)
        {
            m_playerData.KillAdded -= OnAddKill;
            m_playerData.AcquiredCoinUpdate -= OnUpdateCoin;
            m_playerData.AcquiredGemUpdate -= OnUpdateGem;

            m_playerData.ComboAdded -= OnAddCombo;
            m_playerData.ComboBroken -= OnComboBroken;
        }
    }

    /// <summary>
    /// Each call adds the handlers again, and C# events invoke a delegate once for each time it was
    /// added, so calling Init twice without a disable in between doubles every update.
    /// </summary>
    public void Init()
    {
        DebugMode.Log("[Init]GameHud");

        m_player = Singleton<GameController>.Instance.Player.GetComponent<Player>();

        m_healthBar.Init(m_player);

        if (m_player != null)
        {
            m_player.HitEffects += OnHitEffects;
            m_player.HealEffects += OnHealEffects;
        }

        m_playerData = Singleton<GameController>.Instance.PlayerData;
        if (m_playerData != null)
        { 
            m_playerData.KillAdded += OnAddKill;
            m_playerData.AcquiredCoinUpdate += OnUpdateCoin;
            m_playerData.AcquiredGemUpdate += OnUpdateGem;

            m_playerData.ComboAdded += OnAddCombo;
            m_playerData.ComboBroken += OnComboBroken;

        }

        // Runs after the handlers are attached, so any events it raises reach this HUD.
        m_playerData.UICallBack();
    }


    private void Start()
    {
        DebugMode.Log("[GameHud] Loaded");
        m_healPS.Stop();
    }

    private void OnHealEffects()
    {
        // Cancelling the running tweens first lets a new heal restart the flash instead of mixing
        // with the previous one.
        LeanTween.cancel(m_healImage.rectTransform);
        LeanTween.cancel(m_healBarFX.rectTransform);
        m_healPS.Play();

        // The alpha flickers 0, 0.3, 0.1, 0.5, 0.3 and 0.7 over 0.81 s, then fades out after a 0.5
        // s delay. The particles stop only when the sequence ends.
        LTSeq seq = LeanTween.sequence();
        seq.append(LeanTween.alpha(m_healImage.rectTransform, 0.00f, 0.01f));
        seq.append(LeanTween.alpha(m_healImage.rectTransform, 0.30f, 0.1f));
        seq.append(LeanTween.alpha(m_healImage.rectTransform, 0.10f, 0.1f));
        seq.append(LeanTween.alpha(m_healImage.rectTransform, 0.50f, 0.2f));
        seq.append(LeanTween.alpha(m_healImage.rectTransform, 0.30f, 0.1f));
        seq.append(LeanTween.alpha(m_healImage.rectTransform, 0.70f, 0.3f));
        seq.append(LeanTween.alpha(m_healImage.rectTransform, 0.00f, 0.5f).setDelay(0.5f));
        seq.append(() => {m_healPS.Stop();  });

        // Same timing as the screen flash but with brighter alphas on the health bar effect, and
        // without the particle stop.
        LTSeq seq2 = LeanTween.sequence();
        seq2.append(LeanTween.alpha(m_healBarFX.rectTransform, 0.00f, 0.01f));
        seq2.append(LeanTween.alpha(m_healBarFX.rectTransform, 0.70f, 0.1f));
        seq2.append(LeanTween.alpha(m_healBarFX.rectTransform, 0.50f, 0.1f));
        seq2.append(LeanTween.alpha(m_healBarFX.rectTransform, 0.90f, 0.2f));
        seq2.append(LeanTween.alpha(m_healBarFX.rectTransform, 0.70f, 0.1f));
        seq2.append(LeanTween.alpha(m_healBarFX.rectTransform, 1f, 0.3f));
        seq2.append(LeanTween.alpha(m_healBarFX.rectTransform, 0.00f, 0.5f).setDelay(0.5f));
    }

    void OnAddKill(int killCount)
    {
        if (m_killText != null)
        {
            // Cancels any fade running on the kill text, then resets its alpha to full at once
            // (zero duration, ignoring time scale) before showing the new count, for example
            // "x12".
            LeanTween.cancel(m_killText.gameObject);
            m_killText.GetComponent<TextMeshProUGUI>().CrossFadeAlpha(1f,0f, true);
            m_killText.SetText("x" + killCount.ToString());
            BounceObj.Bounce(m_killText.gameObject, 1.4f, .1f);
        }
    }

    void OnAddCombo()
    {
    }

    void OnComboBroken()
    {
    }

    /// <summary>
    /// The count is a float, so 25 is shown as "25" and 2.5 as "2.5".
    /// </summary>
    void OnUpdateCoin(float seashellCount)
    {
        if (m_coinText != null)
        {
            m_coinText.SetText(seashellCount.ToString());
            BounceObj.Bounce(m_coinText.gameObject, 1.4f, .1f);
        }
    }

    void OnUpdateGem(float gemCount)
    {
        if (m_gemText != null)
        {
            m_gemText.SetText(gemCount.ToString());
            BounceObj.Bounce(m_gemText.gameObject, 1.4f, .1f);
        }
    }
    void OnHitEffects()
    {
        StartCoroutine(CameraShake.Shake(Camera.main, .2f, .03f));

        LeanTween.cancel(m_hitImage.rectTransform);
        // The image jumps to the full hit colour, then its alpha fades to zero over 0.2 s.
        m_hitImage.color = m_hitBGColor;
        LeanTween.alpha(m_hitImage.rectTransform, 0.00f, .2f);

    }

    void OnInstaKillEffects()
    {
        // The skill text starts at ten times its size and shrinks to normal over 0.3 s, then
        // shakes the camera. The icons fade in after 0.05 s and fade out from 1 s, and the
        // background fades over 1 s after a 1 s delay.
        m_skillTexts.transform.localScale = Vector3.one * 10f;
        LeanTween.cancel(m_SkillImage.rectTransform);
        m_SkillImage.color = m_skillBGColor;

        LeanTween.scale(m_skillTexts.gameObject, Vector3.one, .3f).setDelay(0f).setEase(LeanTweenType.easeInCubic).setOnComplete(ShakeCam);
        foreach (Image icon in m_skillIcons)
        {
            LeanTween.alpha(icon.rectTransform, 1.00f, 0.4f).setDelay(0.05f);
        }

        foreach (Image icon in m_skillIcons)
        {
            LeanTween.alpha(icon.rectTransform, 0.00f, 0.5f).setDelay(1f);
        }

        LeanTween.alpha(m_SkillImage.rectTransform, 0.00f, 1f).setDelay(1f);
    }

    private void ShakeCam()
    {
        StartCoroutine(CameraShake.Shake(Camera.main, 0.3f, 0.35f));
    }

    public override void OnButtonClick(string name)
    {
        base.OnButtonClick(name);

        if (name.Contains("Pause"))
        {
            // Pausing is refused once the player's Health reports it is no longer alive.
            if (Singleton<GameController>.Instance.Player.GetComponent<Health>().IsAlive)
            {
                Singleton<MenuMgr>.Instance.ShowCanvas(MenuCanvasType.PAUSE_CANVAS);
            }
        }
    }
}
