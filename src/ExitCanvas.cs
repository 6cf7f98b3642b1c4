/*
 * Handles the exit confirmation prompt, where the yes button quits the application and the no
 * button hides the prompt.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class ExitCanvas : MenuCanvas
{
    public override void OnButtonClick(string name)
    {
        base.OnButtonClick(name);

        // Application.Quit is ignored in the Unity editor.
        if (name.Contains("ExitYes"))
        {
            //close game
            Application.Quit();

        }

        if (name.Contains("ExitNo"))
        {
            //close prompt
            Singleton<MenuMgr>.Instance.HideCanvas(MenuCanvasType.EXIT_CANVAS);
        }
    }
}
