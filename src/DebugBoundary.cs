/*
 * Holds a serialized showBounds flag; its gizmo callback is empty.
 */
using UnityEngine;

public class DebugBoundary : MonoBehaviour 
{
    [SerializeField] private bool showBounds;

    void OnDrawGizmos()
    {
    }
}
