/*
 * Plays the boss entrance. On the first Execute it warps the NavMeshAgent to an intro point on the
 * current tile, using a separate point for the 4:3 layout, and hooks sound, teleport, smoke and
 * completion handlers onto two animation event helpers. While the state runs, the owner is kept
 * invulnerable and snapped to a fixed yaw every frame. The animation drives everything else: the
 * taunt and intro keys play clips, the jump key warps the agent onto the tile grid, and the
 * complete key sets isCompleteIntro and unhooks the handlers. Exit unhooks again and lifts
 * invulnerability.
 */
using UnityEngine;
using UnityEngine.AI;

public class WarchiefIntro : State
{

    [SerializeField]
    private NavMeshAgent agent;
    [SerializeField]
    private AudioClip m_sfxIntro;
    [SerializeField]
    private AudioClip m_sfxTaunt;

    [SerializeField]
    private GameObject m_smokePrefab;
    [SerializeField]
    private Transform m_smokeRef;

    private Vector3 targetPoint;

    [SerializeField]
    private AnimationEventHelper animationEventHelper;
    [SerializeField]
    private AnimationEventBoss bossAnimationEvent;

    [SerializeField]
    private float introDuration = 2f;
    public bool isCompleteIntro = false;
    /// <summary>
    /// Nothing in this class resets it, so Init and the warp to the intro point run once per
    /// component even if the state is entered again.
    /// </summary>
    public bool isInit = false;
    private float timeIntro;
    public override void Enter(StateMachine stateController)
    {

    }

    public override void Execute(StateMachine stateController)
    {
        if (!isInit)
        {
            Init();
            isInit = true;
        }
        // Reapplied every frame while the intro runs; Exit is where it is turned back off.
        stateController.Owner.GetComponent<Health>().Invulnerable = true;

        Quaternion targetRotation = Quaternion.Euler(0.0f, -90.0f, 0.0f);
        // Assigned directly rather than interpolated, so the owner faces -90 degrees of yaw
        // throughout the intro.
        stateController.Owner.transform.rotation = targetRotation;


        timeIntro += Time.deltaTime;
        if (timeIntro > introDuration)
        {
            timeIntro = 0f;
        }
    }

    private void Init()
    {
        if (GameController.Instance.Is4by3)
        {

            agent.Warp(TileMgr.Instance.CurrentTile.GetPoints().WarchiefIntroPoint4x3.transform.position);
        }
        else
        {

            agent.Warp(TileMgr.Instance.CurrentTile.GetPoints().WarchiefIntroPoint.transform.position);
        }
        // Each handler is added only when its event reports empty, which keeps repeated Init calls
        // from stacking subscriptions.
        if (bossAnimationEvent.IsTauntEmpty)
            bossAnimationEvent.TauntAnimKeyed += OnTauntAnim;
        if (bossAnimationEvent.IsIntroEmpty)
            bossAnimationEvent.IntroAnimKeyed += OnIntroAnim;
        if (bossAnimationEvent.IsJumpEmpty)
            bossAnimationEvent.JumpAnimKeyed += OnTeleport;
        if (bossAnimationEvent.IsLandedEmpty)
            bossAnimationEvent.LandedAnimKeyed += OnCompleteTeleport;
        if (animationEventHelper.IsCompleteEmpty)
            animationEventHelper.CompleteAnimKeyed += OnCompleteIntro;
        if (animationEventHelper.IsEffectEmpty)
            animationEventHelper.EffectKeyed += OnSmokeEffects;
    }

    private void UnregisterAnimKey()
    {
        // These two are removed unconditionally; removing a delegate that is not subscribed leaves
        // the event unchanged, so the second call from Exit after OnCompleteIntro has no effect
        // here.
        bossAnimationEvent.TauntAnimKeyed -= OnTauntAnim;
        bossAnimationEvent.IntroAnimKeyed -= OnIntroAnim;

        if (!bossAnimationEvent.IsJumpEmpty)
            bossAnimationEvent.JumpAnimKeyed -= OnTeleport;
        if (!bossAnimationEvent.IsLandedEmpty)
            bossAnimationEvent.LandedAnimKeyed -= OnCompleteTeleport;

        if (!animationEventHelper.IsCompleteEmpty)
            animationEventHelper.CompleteAnimKeyed -= OnCompleteIntro;
        if (!animationEventHelper.IsEffectEmpty)
            animationEventHelper.EffectKeyed -= OnSmokeEffects;
    }

    public override void Exit(StateMachine stateController)
    {
        UnregisterAnimKey();
        stateController.Owner.GetComponent<Health>().Invulnerable = false;
    }

    private void OnTauntAnim()
    {
        if (m_sfxTaunt != null)
            AudioMgr.Instance.PlaySFX(m_sfxTaunt);
    }

    private void OnIntroAnim()
    {
        if (m_sfxIntro != null)
            AudioMgr.Instance.PlaySFX(m_sfxIntro);
    }
    private void OnCompleteIntro()
    {
        isCompleteIntro = true;
        // Unhooking here means later keys of the same animation no longer reach this state.
        UnregisterAnimKey();
    }

    private void OnTeleport()
    {
        // The grid position is computed for the Enemy object with a 2 by 2 vector, and Warp places
        // the agent there without pathing.
        Vector3 tilePos = TileMgr.Instance.CurrentTile.GetPoints().TileGrid.GetTileGridPos(GetComponentInParent<Enemy>().gameObject, new Vector2(2.0f, 2.0f));
        agent.Warp(tilePos);
    }

    private void OnCompleteTeleport()
    {

    }


    private void OnSmokeEffects()
    {
        GameObject smokeEffect = Instantiate(m_smokePrefab, m_smokeRef.transform.position,
                                        Quaternion.identity);
        // Each smoke instance is destroyed one second after it spawns.
        Destroy(smokeEffect, 1);
    }
}
