/*
 * Forwards pointer-down, drag and release events on the joystick's touch area to delegates that
 * AnalogController subscribes in Awake. Pointer-down repositions the floating stick, while drag
 * and both release events reuse the handle's handlers.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AnalogTouchArea : MonoBehaviour, IDragHandler, IEndDragHandler, IPointerUpHandler, IPointerDownHandler
{
    public Action<PointerEventData> Dragging;
    public Action<PointerEventData> EndedDrag;
    public Action<PointerEventData> StartDrag;

    public void OnDrag(PointerEventData eventData)
    {
        Dragging(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        EndedDrag(eventData);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        StartDrag(eventData);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        EndedDrag(eventData);
    }
}
