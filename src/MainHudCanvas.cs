/*
 * Main HUD that shows energy, the energy refill countdown, player name and two currency totals by
 * handling events from TestTimeManager, TestDataMgr and PlayerData. Init subscribes and triggers a
 * name update, and OnDisable unsubscribes, so Init must be called again after each re-enable.
 * Button clicks open the shop on a given category or switch to settings.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MainHudCanvas : HudCanvas
{
	public TextMeshProUGUI timeLabel;
	public TextMeshProUGUI energyLabel;

	[SerializeField]
	private GameObject m_currentIslandMarker;

	private MenuCanvasType currentCanvas = MenuCanvasType.MAINMENU_CANVAS;

	[Space(20)]

	[Header("UI Counter")]
	[SerializeField]
	private TextMeshProUGUI m_seashellText;
	[SerializeField]
	private TextMeshProUGUI m_coinText;
	[SerializeField]
	private TextMeshProUGUI m_playerNameText;
	[SerializeField]
	private Image m_apBar;

	private PlayerData m_playerData;

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void OnDisable()
    {
		base.OnDisable();
		// Removal happens even if Init never ran, which is harmless for event delegates.
		Singleton<TestTimeManager>.Instance.ApUpdate -= OnApUpdate;
		Singleton<TestTimeManager>.Instance.CountdownUpdate -= OnCountdownUpdate;

		Singleton<TestDataMgr>.Instance.NameUpdate -= OnUpdateName;
		if(m_playerData != null)
		{
			m_playerData.TotalCoinUpdate -= OnUpdateTotalCoin;
			m_playerData.TotalGemUpdate -= OnUpdateTotalGem;
		}
    }

	// Use this for initialization
	public void Init()
	{
		Singleton<TestTimeManager>.Instance.ApUpdate += OnApUpdate;
		Singleton<TestTimeManager>.Instance.CountdownUpdate += OnCountdownUpdate;

		Singleton<TestDataMgr>.Instance.NameUpdate += OnUpdateName;
		// Called after subscribing so the name label is filled by OnUpdateName right away.
		Singleton<TestDataMgr>.Instance.SetName();

		m_playerData = Singleton<GameController>.Instance.PlayerData;

		// PlayerData may be missing, in which case the currency labels are not subscribed.
		if(m_playerData != null)
		{
			m_playerData.TotalCoinUpdate += OnUpdateTotalCoin;
			m_playerData.TotalGemUpdate += OnUpdateTotalGem;
		}
	}

	private void OnUpdateName(string name)
    {
        m_playerNameText.text = name;
    }

	/// <summary>
	/// The coin total goes to m_seashellText and the gem total to m_coinText.
	/// </summary>
	private void OnUpdateTotalCoin(float totalCoin)
    {
        m_seashellText.text = totalCoin.ToString();
    }

	private void OnUpdateTotalGem(float totalGem)
    {
        m_coinText.text = totalGem.ToString();
    }

    private void OnApUpdate(float curEnergy, float maxEnergy)
    {
        this.energyLabel.text = curEnergy + "/" + maxEnergy;
		// Example: 3 of 5 energy gives fill 0.6.
		m_apBar.fillAmount = curEnergy / maxEnergy;
    }

	private void OnCountdownUpdate(TimeSpan remainingTime)
    {
		// Shows "MAX" only when the countdown has reached zero and energy is full; otherwise it
		// shows H:M:S with no zero padding, for example 1:5:7.
		if(remainingTime.Seconds <= 0 && remainingTime.Minutes <= 0 && remainingTime.Hours <= 0
			&& (Singleton<TestTimeManager>.Instance.CurrentEnergy >= Singleton<TestTimeManager>.Instance.MaxEnergy))
		{
			this.timeLabel.text = "MAX";
		}
		else
		{
        	this.timeLabel.text = string.Format("{0:D}:{1:D}:{2:D}", remainingTime.Hours, remainingTime.Minutes, remainingTime.Seconds);
		}
    }

	private void ShowShopItems(ShopItemCategory category)
	{
		Singleton<MenuMgr>.Instance.ShowCanvas(MenuCanvasType.SHOP_CANVAS, true);

		// The shop canvas is shown first, then its ShopHolder opens the panel and filters by
		// category.
		ShopCanvas shopCanvas = Singleton<MenuMgr>.Instance.GetCanvas(MenuCanvasType.SHOP_CANVAS) as ShopCanvas;
		shopCanvas.GetComponent<ShopHolder>().ShowShopPanel();
		shopCanvas.GetComponent<ShopHolder>().ShowItems(category);
	}
	
	public override void OnButtonClick(string name)
	{
		base.OnButtonClick(name);

		// Clicks are ignored while the credits canvas is current.
		if (Singleton<MenuMgr>.Instance.CurMenuCanvas == MenuCanvasType.CREDITS_CANVAS)
            return;

		if(name == "BuyCoinBtn")
		{
			ShowShopItems(ShopItemCategory.Coin);
		}
		if(name == "BuyGemBtn")
		{
			ShowShopItems(ShopItemCategory.Gem);
		}
		if(name == "BuyApBtn")
		{
			ShowShopItems(ShopItemCategory.GameItem);
		}

        if (name == "SettingsBtn_MH")
        {
            Singleton<MenuMgr>.Instance.HideCanvas(Singleton<MenuMgr>.Instance.CurMenuCanvas);
            Singleton<MenuMgr>.Instance.ShowCanvas(MenuCanvasType.SETTINGS_CANVAS, true, 0.2f);
        }
	}
}
