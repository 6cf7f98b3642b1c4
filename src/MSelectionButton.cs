/*
 * MButton with a selected-state icon and an IsSelected flag; its press override only repeats the
 * interactable check before calling the base handler.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MSelectionButton : MButton 
{
    public GameObject m_iconSelected;

    public bool IsSelected { get; set; }
    public override void OnPointerDown(PointerEventData eventData)
    {
        if (isInteractable)
        {
            base.OnPointerDown(eventData);
        }
    }
}
