/*
 * MenuCanvas registered in MenuMgr's HUD list instead of the menu list, then hidden if
 * registration succeeds.
 */
using UnityEngine;

public class HudCanvas : MenuCanvas 
{
    public HudCanvasType m_hudType;

    protected override void Awake()
    {
        if (Singleton<MenuMgr>.Instance.AddHudCanvasToList(this))
        {
            Singleton<MenuMgr>.Instance.HideCanvas(this);
        }
    }
}
