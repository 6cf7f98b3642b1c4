/*
 * Turns a press, drag and release into one of four swipe directions. DetectDirectionalSwipe reads
 * at most once per frame and caches the result. ReadSwipe uses touches on Android and the left
 * mouse button elsewhere, and reports only movements longer than minMagnitude pixels.
 * CheckDirection picks the dominant axis and its sign.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class SwipeReader : MonoBehaviour
{
    private Vector3 mousePos;

    [SerializeField]
    private float minMagnitude = 30f;
    /// <summary>
    /// Start positions keyed by finger id; at most one finger is tracked at a time.
    /// </summary>
    private Dictionary<int, Vector2> fingerDeltaPositions = new Dictionary<int, Vector2>();

    public enum SwipeDirection
    {
        Up, Down, Left, Right
    }

    private int m_readFrame = -1;
    /// <summary>
    /// The frame number starts at -1 so the first call always reads input.
    /// </summary>
    private SwipeDirection? m_readSwipe;

    /// <summary>
    /// The swipe of this frame, read once, so the minigame and its tutorial canvas, which both
    /// ask every frame, get the same one.
    /// </summary>
    public SwipeDirection? DetectDirectionalSwipe()
    {
        if (m_readFrame != Time.frameCount)
        {
            m_readFrame = Time.frameCount;
            // A second read in the same frame would miss a touch swipe, because ReadSwipe removes
            // the ended finger.
            m_readSwipe = ReadSwipe();
        }
        return m_readSwipe;
    }

    private SwipeDirection? ReadSwipe()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            foreach (Touch touch in Input.touches)
            {
                switch (touch.phase)
                {
                    case TouchPhase.Began:
                        // A new touch is recorded only when no finger is tracked, so extra fingers
                        // are ignored.
                        if (fingerDeltaPositions.Keys.Count <= 0)
                            fingerDeltaPositions.Add(touch.fingerId, touch.position);
                        break;
                    case TouchPhase.Ended:
                        // Touches that ended without being tracked are ignored.
                        if (!fingerDeltaPositions.ContainsKey(touch.fingerId))
                            break;
                        Vector2 delta = touch.position - fingerDeltaPositions[touch.fingerId];
                        // Tracking is cleared before the length test, so a short tap also frees it
                        // for the next touch.
                        fingerDeltaPositions.Remove(touch.fingerId);
                        // The first qualifying swipe returns at once, and later touches in this
                        // frame are not examined.
                        if (delta.magnitude > minMagnitude)
                            return CheckDirection(delta);
                        break;
                }
            }
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                mousePos = Input.mousePosition;
            }

            else if (Input.GetMouseButtonUp(0))
            {
                // The Vector3 difference converts to Vector2, dropping z.
                Vector2 delta = Input.mousePosition - mousePos;
                if (delta.magnitude > minMagnitude)
                    return CheckDirection(delta);
            }
        }

        return null;
    }

    private SwipeDirection CheckDirection(Vector2 swipeDirection)
    {
        swipeDirection.Normalize();

        // A delta of (30, 40) normalizes to (0.6, 0.8): vertical with positive y, so Up. A delta
        // of (-50, 10) is horizontal with negative x, so Left.
        bool isHorizontal = Mathf.Abs(swipeDirection.x) > Mathf.Abs(swipeDirection.y);
        bool isVertical = Mathf.Abs(swipeDirection.y) > Mathf.Abs(swipeDirection.x);

        if (isVertical && swipeDirection.y > 0f)
            //Swiped up
            return SwipeDirection.Up;

        if (isVertical && swipeDirection.y < 0f)
            //Swiped down
            return SwipeDirection.Down;

        if (isHorizontal && swipeDirection.x < 0f)
            //Swiped left
            return SwipeDirection.Left;

        if (isHorizontal && swipeDirection.x > 0f)
            //Swiped right
            return SwipeDirection.Right;

        if (isVertical && swipeDirection.y > 0f)
            return SwipeDirection.Up;

        if (isVertical && swipeDirection.y < 0f)
            return SwipeDirection.Down;

        // Only a zero vector or an exact diagonal gets here. Callers never pass a zero one, since
        // the length must exceed minMagnitude.
        Debug.LogError("Swipe direction not recognized: " + swipeDirection);

        return SwipeDirection.Up;
    }
}
