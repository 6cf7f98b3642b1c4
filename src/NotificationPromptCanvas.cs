/*
 * A yes/no prompt that hands itself to MenuMgr in Awake. It shows either a general message frame
 * or a power-up info frame, depending on which Init method is called. OnSelectAnswer carries the
 * choice: PromptYes raises true, while PromptNo and the Android back key raise false. The OnSelect
 * handler added on enable hides the canvas after any answer. OnDisable clears all subscribers, so
 * a subscription lasts only until the canvas is next disabled.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NotificationPromptCanvas : MenuCanvas
{
    /* ------------------------------------ Editable variable start ------------------------------------ */
    // Notification
    [SerializeField]
    private GameObject m_generalFrame;
    [SerializeField]
    private TextMeshProUGUI m_messageText;
    [SerializeField]
    private TextMeshProUGUI m_yesText;
    [SerializeField]
    private Image m_currencyImage;
    [SerializeField]
    private Image m_yesImage;

    // PowerUp
    [Space(20)]
    [Header("PowerUp")]
    [SerializeField]
    private GameObject m_powerUpFrame;
    [SerializeField]
    private TextMeshProUGUI m_descriptionText;
    [SerializeField]
    private Image m_powerUpImage;
    [SerializeField]
    private Image m_powerUpIcon;
    [SerializeField]
    private TextMeshProUGUI m_powerUpNameText;
    [SerializeField]
    private Image m_priceImage;
    [SerializeField]
    private TextMeshProUGUI m_priceText;


    /* ------------------------------------ Editable variable end -------------------------------------- */

    #region Events

    public event Action<bool> OnSelectAnswer;

    #endregion Events

    protected override void Awake()
    {
        base.Awake();
        Singleton<MenuMgr>.Instance.SetNotificationPrompt(this);
    }

    //Set event
    protected override void OnEnable()
    {
        base.OnEnable();
        // OnDisable nulls the event, so OnSelect is attached once per enable and never runs twice
        // for one answer.
        OnSelectAnswer += OnSelect;
    }

    //Reset event
    protected override void OnDisable()
    {
        base.OnDisable();
        OnSelectAnswer = null;
    }

    private void Update()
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
        // Escape acts only while this prompt is MenuMgr's current canvas, so a back press aimed at
        // another canvas does not answer it.
        if (Singleton<MenuMgr>.Instance.CurMenuCanvas != m_menuType)
        {
            return;
        }

        if (OnSelectAnswer != null)
        {
            OnSelectAnswer(false);
        }

        Singleton<MenuMgr>.Instance.HideCanvas(m_menuType);
    }

    /// <summary>
    /// The order matters here. SetYesText hides m_yesImage, and SetCurrencySprite shows it again
    /// only when no sprite is given. With a sprite, the currency image shows it and the yes image
    /// stays hidden; with null, the currency image is hidden and the yes image shown.
    /// </summary>
    public void NotificationInit(string MessageTxt, string YesTxt, Sprite CurrencySprite)
    {
        m_generalFrame.SetActive(true);
        m_powerUpFrame.SetActive(false);

        this.SetMessageText(MessageTxt);
        this.SetYesText(YesTxt);
        this.SetCurrencySprite(CurrencySprite);
    }

    /// <summary>
    /// Every field is assigned as given, with no null checks on text or sprites.
    /// </summary>
    public void PowerUpInfoInit(string DescriptionTxt, Sprite PowerUpSprite, Sprite PowerUpIcon, string PowerUpName, Sprite PriceIcon, string PriceText)
    {
        m_generalFrame.SetActive(false);
        m_powerUpFrame.SetActive(true);

        m_descriptionText.text = DescriptionTxt;
        m_powerUpImage.sprite = PowerUpSprite;
        m_powerUpIcon.sprite = PowerUpIcon;
        m_powerUpNameText.text = PowerUpName;
        m_priceImage.sprite = PriceIcon;
        m_priceText.text = PriceText;
    }

    private void SetCurrencySprite(Sprite sprite)
    {
        if (sprite != null)
        {
            m_currencyImage.gameObject.SetActive(true);
            m_currencyImage.sprite = sprite;
        }
        else
        {
            m_yesImage.gameObject.SetActive(true);
            m_currencyImage.gameObject.SetActive(false);
        }
    }

    private void SetMessageText(string message)
    {
        m_messageText.text = message;
    }

    private void SetYesText(string yesText)
    {
        m_yesImage.gameObject.SetActive(false);
        m_yesText.text = yesText;
    }


    public override void OnButtonClick(string name)
    {
        base.OnButtonClick(name);
        // Each check is a separate if using Contains, so a name containing several keys runs every
        // matching branch in order. CloseBtn_Notif hides the prompt without raising
        // OnSelectAnswer, so subscribers receive no answer.
        if (name.Contains("PromptYes"))
        {
            if (OnSelectAnswer != null)
            {
                OnSelectAnswer(true);
            }
        }
        if (name.Contains("PromptNo"))
        {
            if (OnSelectAnswer != null)
            {
                OnSelectAnswer(false);
            }
        }
        if (name.Contains("CloseBtn_Notif"))
        {
            Singleton<MenuMgr>.Instance.HideCanvas(m_menuType);
        }
    }

    private void OnSelect(bool answer)
    {
        Singleton<MenuMgr>.Instance.HideCanvas(m_menuType);
    }
}
