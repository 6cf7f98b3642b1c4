/*
 * Lets other code listen for named keyframes of a generic animation: each On method fires its
 * event when it has listeners, and each Is...Empty property tells whether anyone is listening.
 */
using UnityEngine;

public class AnimationEventHelper : MonoBehaviour
{
    /// <summary>
    /// Declared as events, so outside classes can only add or remove handlers; only this class
    /// raises or inspects them.
    /// </summary>
    public event System.Action StartAnimKeyed, AnimationKeyed, CompleteAnimKeyed, PrepareShootKeyed,EffectKeyed;
    public bool IsEmpty
    {
        // Reads true for a null delegate, meaning no listener is attached.
        get { return (AnimationKeyed != null && AnimationKeyed.GetInvocationList().Length > 0) ? false : true; }
    }

    public void OnAnimationKey()
    {
        if (AnimationKeyed != null)
            AnimationKeyed();
    }

    public bool IsStartEmpty
    {
        get { return (StartAnimKeyed != null && StartAnimKeyed.GetInvocationList().Length > 0) ? false : true; }
    }

    public void OnStartAnimKey()
    {
        if (StartAnimKeyed != null)
            StartAnimKeyed();
    }

    public bool IsCompleteEmpty
    {
        get { return (CompleteAnimKeyed != null && CompleteAnimKeyed.GetInvocationList().Length > 0) ? false : true; }
    }

    public void OnCompleteAnimKey()
    {
        if (CompleteAnimKeyed != null)
            CompleteAnimKeyed();
    }
    public bool IsPrepareShootEmpty
    {
        get { return (PrepareShootKeyed != null && PrepareShootKeyed.GetInvocationList().Length > 0) ? false : true; }
    }
    /// <summary>
    /// Handlers run in the order they were added.
    /// </summary>
    public void OnPrepareShoot()
    {
        if (PrepareShootKeyed != null)
            PrepareShootKeyed();
    }
    public bool IsEffectEmpty
    {
        get { return (EffectKeyed != null && EffectKeyed.GetInvocationList().Length > 0) ? false : true; }
    }
    public void OnEffect()
    {
        if (EffectKeyed != null)
            EffectKeyed();
    }
}
