/*
 * A message prompt canvas that registers itself with MenuMgr when it wakes. It shows either a
 * plain text panel or a reward panel. The OK button or the Android back key runs the OnClickOK
 * handlers and then hides the canvas through MenuMgr. Handlers last only until the canvas is next
 * disabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class OperationMessagePromptCanvas : MenuCanvas
{
    public event Action OnClickOK;

    [SerializeField] private TextMeshProUGUI m_text;
    [SerializeField] private Image m_spriteIcon;
    [SerializeField] private TextMeshProUGUI m_textReward;
    [SerializeField] private GameObject m_rewardFX;
    [SerializeField] private GameObject m_promtText;
    [SerializeField] private GameObject m_promtReward;

    protected override void Awake()
    {
        base.Awake();
        // Registering in Awake lets MenuMgr hold this instance from the moment the object first
        // wakes.
        MenuMgr.Instance.SetOperationMessagePrompt(this);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // The reward text starts hidden each time the canvas is shown; SetText with a sprite
        // reveals it partway through its tween sequence.
        m_textReward.gameObject.SetActive(false);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Clearing here drops every handler when the prompt closes, so a handler added for one
        // prompt does not fire for a later one.
        OnClickOK = null;
    }

    public void SetText(string message)
    {
        m_text.text = message;
    }

    public void SetText(string message, Sprite sprite)
    {
        m_text.text = message;
        m_textReward.text = message;
        m_spriteIcon.sprite = sprite;

        // The icon starts at 0.5 and the reward text at 0.7 so the elastic tweens below can grow
        // them to full size.
        m_spriteIcon.gameObject.transform.localScale = Vector3.one * 0.5f;
        m_textReward.gameObject.transform.localScale = Vector3.one * 0.7f;

        // The sequence grows the icon to 1 over 0.7 s and spawns the reward effect at the icon,
        // destroying it after 3 s. After a 0.15 s wait it shows the reward text, then scales that
        // text to 1 over 0.7 s.
        LTSeq lt = LeanTween.sequence();
        lt.append(() =>
        {
            LeanTween.scale(m_spriteIcon.gameObject, Vector3.one, 0.7f).setEase(LeanTweenType.easeOutElastic);
            var fx = Instantiate(m_rewardFX, m_spriteIcon.transform.position, Quaternion.identity);
            Destroy(fx, 3f);
        });
        lt.append(0.15f);
        lt.append(() =>
        {
            m_textReward.gameObject.SetActive(true);
        });
        lt.append(() =>
        {
            LeanTween.scale(m_textReward.gameObject, Vector3.one, 0.7f).setEase(LeanTweenType.easeOutElastic);
        });
    }

    /// <summary>
    /// Any PromptType other than Reward or Text leaves both panels as they were.
    /// </summary>
    public void SetPrompt(PromptType type)
    {
        switch (type)
        { 
            case PromptType.Reward:
                m_promtText.SetActive(false);
                m_promtReward.SetActive(true);
                break;
            case PromptType.Text:
                m_promtText.SetActive(true);
                m_promtReward.SetActive(false);
                break;
        }
    }

    public override void OnButtonClick(string name)
    {
        DebugMode.LogUI(name);

        // Only a button named "PromptOK" acts; other names are just logged.
        if (name == "PromptOK")
        {
            OnClickOK?.Invoke();
            MenuMgr.Instance.HideCanvas(MenuCanvasType.OPERATIONMESSAGEPROMPT_CANVAS);
        }
    }

    void Update()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnAndroidBackButton();
            }
        }
    }

    void OnAndroidBackButton()
    {
        // The back key does nothing unless this prompt is MenuMgr's current canvas, so it is
        // ignored while another menu is in front.
        if (MenuMgr.Instance.CurMenuCanvas != this.m_menuType)
        {
            return;
        }

        OnClickOK?.Invoke();
        MenuMgr.Instance.HideCanvas(MenuCanvasType.OPERATIONMESSAGEPROMPT_CANVAS);
    }
}
