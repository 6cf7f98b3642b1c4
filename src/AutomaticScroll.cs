/*
 * Scrolls a ScrollRect's content downward on its own every frame and wraps it back above the top
 * once it passes the bottom, so the list loops. Dragging pauses the automatic motion and switches
 * to elastic movement, and releasing the drag restores unrestricted movement and snaps any
 * out-of-range position back to the top.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class AutomaticScroll : MonoBehaviour,IBeginDragHandler, IEndDragHandler
{
    [SerializeField]
    ScrollRect m_scrollRect;
    float m_currentPosition;
    bool isTouching = false;

    private void OnEnable()
    {
        m_currentPosition = 1;
        m_scrollRect.verticalNormalizedPosition = m_currentPosition;
    }

    void Update()
    {
        CheckPosition();
    }

    void CheckPosition()
    {
        m_currentPosition = m_scrollRect.verticalNormalizedPosition;
        AutoScroll();
    }
    void AutoScroll()
    {
        // The wrap jumps from below the bottom to above the top, so the content re-enters from
        // off-screen instead of appearing in place.
        if (m_scrollRect.verticalNormalizedPosition <= -0.5f)
        {
            m_scrollRect.verticalNormalizedPosition = 1.5f;
        }

        // At deltaTime/5 the position drops 0.2 units per second, so one loop from 1.5 down to
        // -0.5 takes 10 seconds.
        if(!isTouching) m_scrollRect.verticalNormalizedPosition -= Time.deltaTime/5;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        isTouching = true;
        m_scrollRect.movementType = ScrollRect.MovementType.Elastic;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        isTouching = false;
        m_scrollRect.movementType = ScrollRect.MovementType.Unrestricted;

        // Positions below 0 and above 1 both go back to 1, the top.
        if (m_scrollRect.verticalNormalizedPosition < 0)
        {
            m_scrollRect.verticalNormalizedPosition = 1;
        }
        if (m_scrollRect.verticalNormalizedPosition > 1)
        {
            m_scrollRect.verticalNormalizedPosition = 1;
        }
    }

}
