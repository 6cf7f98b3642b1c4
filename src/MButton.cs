/*
 * Button that reports pointer events, keyed by its GameObject name, to the nearest enclosing
 * canvas script. Presses go to a MenuSliderCanvas if one is above it, else to a MenuCanvas, else
 * to a GameHudCanvas. Clicks and releases reach only a MenuSliderCanvas. While isInteractable is
 * false, every handler returns at once.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MButton : MonoBehaviour, IPointerDownHandler, IPointerClickHandler, IPointerUpHandler 
{
    [HideInInspector]
    public string name;

    public System.Action OnChangeClick;

    [SerializeField] protected bool isInteractable = true;
    public bool IsInteractable
    {
        get { return isInteractable; }
        set { isInteractable = value; }
    }

    void Start()
    {
        name = gameObject.name;
    }

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        if (!isInteractable)
            return;

        // The checks run in this order, so a MenuSliderCanvas parent wins over any MenuCanvas
        // above it.
        if (GetComponentInParent<MenuSliderCanvas>())
        {
            GetComponentInParent<MenuSliderCanvas>().OnButtonPressed(name);
        }
        else if (GetComponentInParent<MenuCanvas>())
        {
            GetComponentInParent<MenuCanvas>().OnButtonClick(name);
        }
        else if (GetComponentInParent<GameHudCanvas>())
        {
            GetComponentInParent<GameHudCanvas>().OnButtonClick(name);
        }
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        if (!isInteractable)
            return;

        if (GetComponentInParent<MenuSliderCanvas>())
        {
            GetComponentInParent<MenuSliderCanvas>().OnButtonClick(name);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!isInteractable)
            return;

        if (GetComponentInParent<MenuSliderCanvas>())
        {
            GetComponentInParent<MenuSliderCanvas>().OnButtonReleased(name);
        }
    }

    
}
