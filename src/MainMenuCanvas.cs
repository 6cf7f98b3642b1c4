/*
 * Main menu built on a HorizontalScrollSnap whose pages include the shop at index 0 and the gear
 * page at index 1. Android back moves toward the gear page and, on that page, asks whether to
 * quit.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class MainMenuCanvas : MenuCanvas
{
	[SerializeField] private HorizontalScrollSnap horizontalSnap;
	public bool IsHorizontalSnapNull => horizontalSnap == null;
	public HorizontalScrollSnap GetHorizontalSnap => horizontalSnap;

	/// <summary>
	/// Empty override, so base OnEnable does not run for this canvas.
	/// </summary>
	protected override void OnEnable()
	{

	}

    private void Start()
	{
		// Cached at Start, so GetHorizontalSnap and IsHorizontalSnapNull reflect the child
		// component only from then on.
		horizontalSnap = gameObject.GetComponentInChildren<HorizontalScrollSnap>();
	}

	private void Update()
	{
		// ESCAPE BUTTON | REFERENCE: https://forum.unity.com/threads/how-do-i-disable-back-button-on-android.1272303/
		
		if(Application.isEditor == false && Application.platform == RuntimePlatform.Android)
		{
			if(Input.GetKeyDown(KeyCode.Escape) == true)
			{
				OnAndroidBackButton();
			}
		}
	}

	private void OnAndroidBackButton()
	{
		if(Singleton<MenuMgr>.Instance.CurMenuCanvas != m_menuType)
			return;

		if (GetHorizontalSnap.CurrentPage == 1) // My gear is the 2nd page
		{
			Singleton<MenuMgr>.Instance.ShowNotificationPrompt("Exit game?", GetResult);
		}
		else if (GetHorizontalSnap.CurrentPage == 0) // Shop is the first page
		{
			// If the shop's holder is open, back closes it by calling ShowShopPanel and stays on
			// the shop page.
			if(GetHorizontalSnap.ChildObjects[0].GetComponent<ShopSlider>().IsShopHolderActive)
			{
				// SPECIAL CONDITION
				// close shopholder if opened
				GetHorizontalSnap.ChildObjects[0].GetComponent<ShopSlider>().ShopHolder.ShowShopPanel();
			}
			else
			{
				GetHorizontalSnap.ChangePage(1);
			}
		}
		else
		{
			// Any page beyond the gear page also returns to page 1.
			GetHorizontalSnap.ChangePage(1);
		}
	}

	private void GetResult(bool result)
	{
		if(result == true)
		{
			// Quits only when the prompt is confirmed.
			Application.Quit();
		}
	}

	public void PlayButtonSfx()
	{
		Singleton<AudioMgr>.Instance.PlaySFX(Singleton<MenuMgr>.Instance.SfxButtonDown);
	}

	/// <summary>
	/// Empty override, so base click handling does not run for this canvas.
	/// </summary>
	public override void OnButtonClick(string name)
	{

	}
}
