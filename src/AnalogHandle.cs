/*
 * Relays drag, end-drag and pointer-up events from the joystick handle to its delegates. Both
 * release events call EndedDrag, and neither delegate is null-checked, so AnalogController
 * attaches them in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class AnalogHandle : MonoBehaviour, IDragHandler, IEndDragHandler, IPointerUpHandler
{
    public Action<PointerEventData> Dragging;
    public Action<PointerEventData> EndedDrag;

    public void OnDrag(PointerEventData eventData)
    {
        Dragging(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        EndedDrag(eventData);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        EndedDrag(eventData);
    }
}
