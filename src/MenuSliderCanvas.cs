/*
 * Base class for menu panels that act on button events by name. Enabling collects the MButton on
 * each direct child, and disabling clears the list. The three virtual handlers log the event and
 * play the menu's button sound.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class MenuSliderCanvas : MonoBehaviour
{
    [SerializeField]
    private bool hasMenuSFX = true;

    [SerializeField]
    protected List<MButton> mListButtons = new List<MButton>();

    protected virtual void OnEnable()
    {
        // Iterating a Transform visits only its direct children, so nested buttons are not
        // collected.
        foreach (Transform child in transform)
        {
            if (child.GetComponent<MButton>())
            {
                mListButtons.Add(child.GetComponent<MButton>());
            }
        }
    }

    protected virtual void OnDisable()
    {
        // Cleared so the next OnEnable does not add the same buttons again.
        mListButtons.Clear();
    }

    public MButton GetButton(String name)
    {
        // Matches by GameObject name and returns null when no button has that name.
        return mListButtons.Find(x => x.gameObject.name == name);
    }

    public virtual void OnButtonClick(string name)
    {
        DebugMode.LogUI("[UI][" + gameObject.name + "] " + name);
        // The sound plays only when this panel allows it and the menu has a clip set.
        if (hasMenuSFX && Singleton<MenuMgr>.Instance.SfxButtonDown != null)
        {
            Singleton<AudioMgr>.Instance.PlaySFX(Singleton<MenuMgr>.Instance.SfxButtonDown);
        }
    }
    public virtual void OnButtonPressed(String name)
    {
        DebugMode.LogUI("[UI][" + gameObject.name + "] " + name);
        if (hasMenuSFX && Singleton<MenuMgr>.Instance.SfxButtonDown != null)
        {
            Singleton<AudioMgr>.Instance.PlaySFX(Singleton<MenuMgr>.Instance.SfxButtonDown);
        }
    }
    public virtual void OnButtonReleased(String name)
    {
        DebugMode.LogUI("[UI][" + gameObject.name + "] " + name);
        if (hasMenuSFX && Singleton<MenuMgr>.Instance.SfxButtonDown != null)
        {
            Singleton<AudioMgr>.Instance.PlaySFX(Singleton<MenuMgr>.Instance.SfxButtonDown);
        }
    }

}
