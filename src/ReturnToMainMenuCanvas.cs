/*
 * A quit-confirmation menu that freezes time on enable. Clicks go first to MainMenuCanvas's
 * handler; QuitNo hides this menu and shows the pause canvas again.
 */
using UnityEngine;

public class ReturnToMainMenuCanvas : MainMenuCanvas
{
	public void OnEnable(){
		Time.timeScale = 0.0f;
    }
		
    public override void OnButtonClick(string name)
    {
        base.OnButtonClick(name);
        if (name.Contains("QuitYes")){
        }
        if (name.Contains("QuitNo"))
        {
            Singleton<MenuMgr>.Instance.HideCanvas(MenuCanvasType.RETURNTOMAINMENU_CANVAS);
            Singleton<MenuMgr>.Instance.ShowCanvas(MenuCanvasType.PAUSE_CANVAS);
        }
    }
}
