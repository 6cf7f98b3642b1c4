/*
 * Runs a single tongue attack. Enter takes the horizontal direction to the player once and keeps
 * it as the turn goal. Execute turns toward that goal outside the InstantAttack animator state,
 * triggers InstantAttack and, half a second later, spawns a lane indicator along that direction.
 * Animation keys play the tongue sound, enable the attack collider and then disable it. Once the
 * animator leaves the tongue-attack state, a coroutine picks PatternNext at random from
 * m_nextState.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Boss state for a tongue attack towards the player's position.
/// Shows a lane indicator before the attack and turns towards the
/// player's position using rotational force. 
/// </summary>
public class ToadInstantAttack : State
{
    #region FIELD

    #region HEADER: STATS

    [SerializeField]
    private float projectileSpeed = 5.0f;
	[SerializeField]
	private AudioClip m_sfx_tongue;
	#endregion HEADER: STATS

	#region SPACE & HEADER: REFERENCE

	[SerializeField]
    private AnimationEventToad toadAnimationEvent;
    
    [SerializeField]
    private AnimationEventHelper shootAnimationEvent;

    /// <summary>
    /// Candidates for the follow-up pattern. They are drawn with Random.Range(0, Length), so the
    /// array must hold at least one entry.
    /// </summary>
    [SerializeField]
    private BossNextState[] m_nextState;

	[SerializeField]
	private Transform m_attackPoint;

	[SerializeField]
	private GameObject m_attackCollider;
    #endregion SPACE & HEADER: REFERENCE

    #region CUSTOM FIELD

    private Transform target;

    private Animator animator;

    private bool isInit = false;

	private bool isAttackComplete;

    public ChargerLaneIndicator laneIndicator;
    private Vector3 lookPos;
	private Quaternion rotation;

    private bool canAttack = true;

    #endregion CUSTOM FIELD
    #endregion FIELD

    #region PROPERTY

    public BossNextState PatternNext { get; private set; }

    #endregion PROPERTY

    #region OVERRIDE METHOD

    public override void Enter(StateMachine stateController)
    {
		DebugMode.LogAI("ENTER Tongue");

		if (!isInit)
        {
            target = GameController.Instance.Player.transform;
            animator = stateController.Owner.GetComponent<Enemy>().Animator;
            isInit = true;
        }

        InitAnimKey();

        isAttackComplete = false;
        canAttack = true;

        PatternNext = BossNextState.Null;

        // Fixed at entry: the boss turns toward where the player was then, not toward where the
        // player moves afterwards.
        lookPos = target.position - stateController.Owner.transform.position;
        lookPos.y = 0;
        rotation = Quaternion.LookRotation(lookPos);

		// The Tongue on the attack collider gets m_attackPoint as its TransformParent before any
		// attack key fires.
		m_attackCollider.GetComponent<Tongue>().TransformParent = m_attackPoint;
    }

	public override void Execute(StateMachine stateController)
	{
		if (PatternNext != BossNextState.Null)
			return;

        if (InitAnimKey())
        {
            return;
        }

		// No turning while the InstantAttack state plays, so the tongue keeps its heading.
		if(!animator.GetCurrentAnimatorStateInfo(0).IsName("InstantAttack"))
			stateController.Owner.transform.rotation = Quaternion.Slerp(stateController.Owner.transform.rotation, rotation, Time.deltaTime * 5.0f);

        if (PatternNext == BossNextState.Null &&
            canAttack)
        {
			DebugMode.LogAI("EXECUTE Tongue");
			// The indicator is placed at the owner's position with its forward pointing down and
			// its up along the entry direction; the delayed call is tied to this gameObject.
			LeanTween.delayedCall(gameObject , .5f, () =>
                {
                    var lane = Instantiate(laneIndicator,
                        stateController.Owner.transform.position,
                        Quaternion.LookRotation(Vector3.down, lookPos));
                    lane.Init(1.0f, 3.0f, stateController.Owner.GetComponent<Enemy>());
                });
			// canAttack stays false until Exit, so each entry triggers the attack once.
			canAttack = false;

			animator.SetTrigger("InstantAttack");
        }
    }
    public override void Exit(StateMachine stateController)
    {
        DebugMode.LogAI("EXIT Tongue");
        // Only the sound handler is removed here; the toad instant-key handlers remain subscribed,
        // and InitAnimKey adds them only when their events report empty.
        shootAnimationEvent.PrepareShootKeyed -= OnPrepareShoot;
		PatternNext = BossNextState.Null;
        isAttackComplete = false;
		canAttack = true;
	}

    #endregion OVERRIDE METHOD

    #region METHOD

    #region Animation

    private bool InitAnimKey()
    {
        if (shootAnimationEvent.IsPrepareShootEmpty)
        {
            shootAnimationEvent.PrepareShootKeyed += OnPrepareShoot;
        }
        if (toadAnimationEvent.IsInstantEmpty)
        {
            toadAnimationEvent.InstantAttackAnimKeyed += OnInstantKey;
        }
        if (toadAnimationEvent.IsInstantCompleteEmpty)
        {
            toadAnimationEvent.InstantAttackCompleteAnimKeyed += OnInstantCompleteKey;
        }

        return toadAnimationEvent.IsInstantEmpty && toadAnimationEvent.IsInstantCompleteEmpty;
    }

    private bool UnregisterAnimKey()
    {
        return !toadAnimationEvent.IsInstantEmpty && !toadAnimationEvent.IsInstantCompleteEmpty;
    }
    private void OnShootAnimationKey()
    {
    }
    private void OnInstantKey()
    {
		// Enables the attack collider for the damaging part of the tongue animation.
		m_attackCollider.SetActive(true);
    }
    private void OnInstantCompleteKey()
    {
		m_attackCollider.SetActive(false);
		StartCoroutine(WaitForAniamtion());
	}

	IEnumerator WaitForAniamtion()
	{
		// Waits until layer 0 is no longer in the enemy_toad_boss_tongue_attack state, so
		// PatternNext is set only after that animation has ended.
		yield return new WaitUntil(() => !animator.GetCurrentAnimatorStateInfo(0).IsName("enemy_toad_boss_tongue_attack"));
		UnregisterAnimKey();
		PatternNext = m_nextState[Random.Range(0, m_nextState.Length)];
	}
	private void OnPrepareShoot()
	{
		Singleton<AudioMgr>.Instance.PlaySFX(m_sfx_tongue);
	}
	#endregion Animation

	#endregion METHOD
}
