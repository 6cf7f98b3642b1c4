/*
 * Base class for a menu screen tracked by MenuMgr. It registers itself in Awake and gathers its
 * child MButtons while enabled. It shows and hides by toggling the GameObject, with optional
 * CanvasGroup alpha fades through LeanTween, and plays the manager's button sound on clicks. Show,
 * UpdateFade and the fades need a CanvasGroup on the same object.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuCanvas : MonoBehaviour
{
    public MenuCanvasType m_menuType;

    [SerializeField] private bool hasMenuSFX = true;

    [SerializeField] protected List<MButton> mListButtons = new List<MButton>();

    protected virtual void Awake()
    {
        // MenuMgr hides the canvas only when it accepts the registration.
        if (Singleton<MenuMgr>.Instance.AddMenuCanvasToList(this))
        {
            Singleton<MenuMgr>.Instance.HideCanvas(this);
        }
    }

    protected virtual void OnEnable()
    {
        // Scans direct children only; the list is cleared in OnDisable so re-enabling does not add
        // the same buttons twice.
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
        mListButtons.Clear();
    }

    public MButton GetButton(string name)
    {
        return mListButtons.Find(x => x.gameObject.name == name);
    }

    public virtual void Show()
    {
        GetComponent<CanvasGroup>().alpha = 1f;

        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The start alpha is 0.01 rather than 0; the fade ends by calling Show(), which sets alpha to
    /// exactly 1. Without a fade it shows at once.
    /// </summary>
    public virtual void Show(bool hasFade, float duration)
    {
        if (!hasFade)
        {
            Show();
            return;
        }

        // Only a canvas that was inactive restarts from 0.01; a visible one fades up from its
        // current alpha.
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
            GetComponent<CanvasGroup>().alpha = 0.01f;
        }

        LeanTween.value(gameObject, UpdateFade, GetComponent<CanvasGroup>().alpha, 1f, duration).setOnComplete(Show);
    }

    public virtual void Hide()
    {
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }
    }

    public virtual void Hide(bool hasFade, float duration)
    {
        if (gameObject.activeSelf && hasFade)
        {
            // Fades to 0.01 before Hide deactivates the object; an inactive canvas, or hasFade
            // false, goes straight to Hide.
            LeanTween.value(gameObject, UpdateFade, GetComponent<CanvasGroup>().alpha, 0.01f, duration).setOnComplete(Hide);
        }
        else
        {
            Hide();
        }
    }

    void UpdateFade(float alphaValue)
    {
        GetComponent<CanvasGroup>().alpha = alphaValue;
    }

    public virtual void OnButtonClick(string name)
    {
        DebugMode.LogUI($"[UI][{gameObject.name}] " + name);

        // No sound plays when the canvas opts out with hasMenuSFX or when MenuMgr has no clip.
        if (hasMenuSFX && Singleton<MenuMgr>.Instance.SfxButtonDown != null)
        {
            Singleton<AudioMgr>.Instance.PlaySFX(Singleton<MenuMgr>.Instance.SfxButtonDown);
        }
    }
}
