/*
 * Relays keyframe calls from a boss animation to subscribers: each On method invokes its delegate
 * if one is attached, and each Is...Empty property reports whether that delegate has no targets,
 * so callers can check before relying on a callback.
 */
using UnityEngine;

public class AnimationEventBoss : MonoBehaviour
{
    /// <summary>
    /// Plain public fields, not events, so outside code may replace or clear them as well as add
    /// handlers.
    /// </summary>
    public System.Action TauntAnimKeyed, IntroAnimKeyed, JumpAnimKeyed, TeleportAnimKeyed, LandedAnimKeyed;

    public void OnShowBossHP(int index)
    {
        // Only 1 passes true; any other value, such as 0, passes false.
        bool isBoss = index == 1 ? true : false;
        Singleton<EnemySpawner>.Instance.OnUpdateBossUI(isBoss);
    }

    public bool IsTeleportEmpty
    {
        // True when the delegate is null as well as when its list is empty.
        get { return (TeleportAnimKeyed != null && TeleportAnimKeyed.GetInvocationList().Length > 0) ? false : true; }
    }

    public bool IsJumpEmpty
    {
        get { return (JumpAnimKeyed != null && JumpAnimKeyed.GetInvocationList().Length > 0) ? false : true; }
    }

    public void OnJumping()
    {
        if (JumpAnimKeyed != null)
            JumpAnimKeyed();
    }

    public void OnTeleporting()
    {
        if (TeleportAnimKeyed != null)
            TeleportAnimKeyed();
    }

    public bool IsLandedEmpty
    {
        get { return (LandedAnimKeyed != null && LandedAnimKeyed.GetInvocationList().Length > 0) ? false : true; }
    }

    public void OnLand()
    {
        if (LandedAnimKeyed != null)
            LandedAnimKeyed();
    }

    public bool IsIntroEmpty
    {
        get { return (IntroAnimKeyed != null && IntroAnimKeyed.GetInvocationList().Length > 0) ? false : true; }
    }

    public void OnIntro()
    {
        if (IntroAnimKeyed != null)
            IntroAnimKeyed();
    }

    public bool IsTauntEmpty
    {
        get { return (TauntAnimKeyed != null && TauntAnimKeyed.GetInvocationList().Length > 0) ? false : true; }
    }

    public void OnTaunt()
    {
        if (TauntAnimKeyed != null)
            TauntAnimKeyed();
    }
}
