/*
 * Turns its required collider into a trigger in Awake and forwards enter, stay and exit events to
 * Action callbacks, but only for non-trigger colliders whose layer is in layerMask. OnRaycasted
 * passes raycast hits reported by other code on to the Raycasted callback.
 */
using System;
using UnityEngine;
/// <summary>
/// Trigger system
/// For target that have collider and rigidbody components
/// </summary>
[RequireComponent(typeof(Collider))]
public class Trigger : MonoBehaviour
{
    [SerializeField] private LayerMask layerMask;
    public LayerMask LayerMask
    {
        get { return layerMask; }
        set { layerMask = value; }
    }

    public Collider Collider { get; private set; }

    /// <summary>
    /// When set, the collider is disabled after the first event that reaches a subscribed handler;
    /// with no handler subscribed, it stays enabled.
    /// </summary>
    public bool isTriggerOnce;
    public Action<object, RaycastHit> Raycasted;
    public Action<Collider> TriggerEntered;
    public Action<Collider> TriggerStayed;
    public Action<Collider> TriggerExited;

    [Header("[Debug]")]
    [SerializeField] private bool showBounds;
    void Awake()
    {
        Collider = GetComponent<Collider>();
        Collider.isTrigger = true;
    }

    void OnTriggerEnter(Collider other)
    {
        // The layer becomes a single bit (layer 8 gives 256, for example), and the check passes
        // when that bit is set in the mask; trigger colliders are ignored.
        if ((layerMask.value & 1 << other.gameObject.layer) > 0 && !other.isTrigger)
        {
            if (TriggerEntered != null)
            {
                TriggerEntered(other);
                // Only entries are logged, and only after the handler has run.
                DebugMode.LogTriggers("Trigger - " + gameObject.name + " - hit by - " + other.gameObject.name);
                if (isTriggerOnce)
                {
                    Collider.enabled = false;
                }
            }
        }
    }

    void OnTriggerStay(Collider other)
    {
        if ((layerMask.value & 1 << other.gameObject.layer) > 0 && !other.isTrigger)
        {
            if (TriggerStayed != null)
            {
                TriggerStayed(other);
                if (isTriggerOnce)
                {
                    Collider.enabled = false;
                }
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if ((layerMask.value & 1 << other.gameObject.layer) > 0 && !other.isTrigger)
        {
            if (TriggerExited != null)
            {
                TriggerExited(other);
                if (isTriggerOnce)
                {
                    Collider.enabled = false;
                }
            }
        }
    }

    public void OnRaycasted(object s, RaycastHit hit)
    {
        if (Raycasted != null)
        {
            Raycasted(s, hit);
        }
    }

    void OnDrawGizmos()
    {
    }
}
