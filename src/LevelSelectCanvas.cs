/*
 * Level-select menu that reveals the level camera by fading out a full-screen blocker image and
 * goes back to the main menu by fading the blocker in. Escape on Android and the back button both
 * take the same return path.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectCanvas : MenuCanvas
{
	[SerializeField] private Image blocker;

	public void OnEnable()
	{
		// Runs on every enable, so the reveal depends on which canvas was shown before.
		OnFadeOut();
	}

	private void Update()
	{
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
		
		ReturnMainMenu();
	}

	private void OnFadeOut()
	{
		// Coming from the shop, the blocker clears almost at once, with no delay.
		if(Singleton<MenuMgr>.Instance.PrevMenuCanvas == MenuCanvasType.SHOP_CANVAS)
		{
			blocker.CrossFadeAlpha(0f, 0.001f, true);
			Singleton<CameraMgr>.Instance.ShowLevelCamera();
			return;
		}

		// From any other canvas, the reveal waits 1 second and then fades over 0.5 seconds; when
		// the previous canvas is this one, nothing is faded.
		if(Singleton<MenuMgr>.Instance.PrevMenuCanvas != m_menuType)
		{
			LeanTween.delayedCall(gameObject, 1.0f, delegate()
			{
				blocker.CrossFadeAlpha(0f, 0.5f, true);
				Singleton<CameraMgr>.Instance.ShowLevelCamera();
			});
		}
	}

	private void ReturnMainMenu()
	{
		// A quick back stops the canvas's fade-in and the level camera's delayed call, which would bring it back.
		LeanTween.cancel(gameObject);
		blocker.CrossFadeAlpha(1f, 0.5f, true);

		// Waits for the 0.5-second blocker fade before switching cameras and canvases.
		LeanTween.delayedCall(0.5f, delegate()
		{
			Singleton<CameraMgr>.Instance.ShowIslandCamera();
			Singleton<MenuMgr>.Instance.HideAllCanvas();
			Singleton<MenuMgr>.Instance.ShowCanvas(MenuCanvasType.MAINMENU_CANVAS, true, 0.5f);
		});
	}

	public override void OnButtonClick(string name)
	{
		base.OnButtonClick(name);

		if (name.Contains("BackBtn"))
		{
			ReturnMainMenu();
		}
	}
}
