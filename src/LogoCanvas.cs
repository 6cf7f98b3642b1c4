/// <summary>
/// At start, waits 3 seconds and then fades itself out over 1.5 seconds; at 5 seconds it hides
/// every canvas and fades in the title screen over 1 second.
/// </summary>
public class LogoCanvas : MenuCanvas
{
	private void Start()
	{
		LeanTween.delayedCall(3.0f, delegate()
        {
			Singleton<MenuMgr>.Instance.HideCanvas(this, true, 1.5f);
		});

		LeanTween.delayedCall(5.0f, delegate()
        { 
			Singleton<MenuMgr>.Instance.HideAllCanvas(true, 1.0f);
			Singleton<MenuMgr>.Instance.ShowCanvas(MenuCanvasType.TITLESCREEN_CANVAS, true, 1.0f);
		});
	}
}
