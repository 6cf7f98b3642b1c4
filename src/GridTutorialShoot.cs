/*
 * Shooting state for a tutorial grid unit. Execute turns the owner toward its target and, every
 * attack interval, counts a shot and sets the ThrowSpear trigger when allowed. The animation's
 * events call back into this state: one plays a throw sound, and the other spawns the projectile
 * with a ballistic velocity plus a landing marker. Enemy-side units target the player, and
 * player-side units take a random target from their Companion.
 */
using UnityEngine;

public class GridTutorialShoot : State
{
    [SerializeField] private int m_curShot;
    [SerializeField] private int m_maxShot = 1;
    private float m_shotTimer;
    [SerializeField] private GameObject projectilePrefab;
    [SerializeField] private AnimationEventHelper shootAnimationEvent;
    [Layer, SerializeField] private int projectileLayer;
    [SerializeField] private Transform throwingPoint;

    private UnityEngine.AI.NavMeshAgent agent;
    [SerializeField] private Transform target;
    private Vector2 m_offSetTarget = new Vector2(0.5f, 0.5f);
    private Animator animator;
    private Unit owner;
    private bool isInit;

    public override void Enter(StateMachine stateController)
    {
        // Caching and event subscription happen once, on the first entry, so re-entering the state
        // does not subscribe the handlers again.
        if (!isInit)
        {
            agent = stateController.Owner.GetComponent<UnityEngine.AI.NavMeshAgent>();
            owner = stateController.Owner.GetComponent<Unit>();
            animator = stateController.Owner.GetComponent<Unit>().Animator;
            shootAnimationEvent.AnimationKeyed += OnShootAnimationKey;
            shootAnimationEvent.PrepareShootKeyed += OnPrepareShoot;
            isInit = true;
        }
        if (stateController.Owner.GetComponent<Unit>().TileGridSide == TileSide.Enemy)
        {
            target = Singleton<GameController>.Instance.Player.transform;
        }
        else
        {
            target = stateController.Owner.GetComponent<Companion>().GetRandomTarget;
        }

        m_curShot = 0;
        m_shotTimer = 0;
    }

    public override void Execute(StateMachine stateController)
    {
        if (stateController.Owner.GetComponent<Unit>().TileGridSide == TileSide.Player)
        {
            // Player-side units wait without advancing the shot timer while their companion has no
            // available target.
            if (!stateController.Owner.GetComponent<Companion>().HasAvailableTarget)
            {
                return;
            }

            if (target == null)
            {
                target = stateController.Owner.GetComponent<Companion>().GetRandomTarget;
            }
        }

        Vector3 direction = target.position - stateController.Owner.transform.position;
        direction.y = 0;
        Quaternion lookRotation = Quaternion.LookRotation(direction);
        stateController.Owner.transform.rotation = lookRotation;

        m_shotTimer += Time.deltaTime;

        // When the shot count is used up or the target has died, idle-only units switch to Idle
        // and other units restart the count so they keep firing. With m_maxShot at 1, the first
        // shot sets m_curShot to 1, and the next frame either restarts the count or leaves the
        // state.
        if (m_maxShot <= m_curShot || !target.GetComponent<Health>().IsAlive)
        {
            if (transform.parent.GetComponent<GridTutorialTiki>().IsIdleOnly)
            {
                GetComponentInParent<GridActionData>().ForceAction(GridActionType.Idle);
                return;
            }
            else
            {
                m_curShot = 0;
            }
        }

        // A shot is due once m_shotTimer exceeds atkInterval. With atkInterval at 1.5, the first
        // frame past 1.5 seconds counts the shot and restarts the timer.
        if (stateController.Owner.GetComponent<Unit>().Stats.atkInterval < m_shotTimer && m_curShot < m_maxShot)
        {
            if (stateController.Owner.GetComponent<GridActionData>().CurActionType == GridActionType.Shoot
            && !transform.parent.GetComponent<GridTutorialTiki>().IsIdleOnly)
            {
                // Throws only when the agent has no active path. m_curShot still increases even
                // when no throw plays, as for idle-only units, which never throw.
                if (agent.isPathStale || (!agent.pathPending && !agent.hasPath))
                {
                    animator.SetTrigger("ThrowSpear");
                }
            }

            m_curShot++;
            m_shotTimer = 0;
        }
    }

    public override void Exit(StateMachine stateController)
    {
        // Dropping a dead target lets the next entry or frame pick another one.
        if (target != null && !target.GetComponent<Health>().IsAlive)
        {
            target = null;
        }
        m_curShot = 0;
        m_shotTimer = 0;
    }
    #region AnimationEvents

    private void OnPrepareShoot()
    {
        var audioClips = projectilePrefab.GetComponent<Projectile>().GetSfxThrow;
        // Integer Random.Range excludes its upper bound, so any clip index from 0 to Length - 1
        // can be chosen; the array needs at least one clip.
        Singleton<AudioMgr>.Instance.PlaySFX(audioClips[Random.Range(0, audioClips.Length)]);
    }
    private void OnShootAnimationKey()
    {
        if (target == null)
        {
            target = GetComponentInParent<Companion>().GetRandomTarget;
        }

        Vector3 offsetTarget;
        // The aim point is scattered by up to 0.5 in x and z around the target while keeping its
        // height. A target at (4, 0, 10) gives x in 3.5..4.5 and z in 9.5..10.5.
        float randomX = UnityEngine.Random.Range(target.position.x - m_offSetTarget.x, target.position.x + m_offSetTarget.x);
        float randomZ = UnityEngine.Random.Range(target.position.z - m_offSetTarget.y, target.position.z + m_offSetTarget.y);
        offsetTarget = new Vector3(randomX, target.position.y, randomZ);

        // The projectile's forward axis follows the throwing point's up axis, and the projectile
        // is initialized with this state's GameObject.
        var projectileGO = Instantiate(projectilePrefab, throwingPoint.position, Quaternion.LookRotation(throwingPoint.up, throwingPoint.forward));
        projectileGO.layer = projectileLayer;
        projectileGO.GetComponent<Projectile>().Initialize(gameObject);
        // HitTargetAtTime is given gravity and AtkDuration as the flight time. The marker receives
        // the same duration and the projectile radius for the landing spot.
        projectileGO.GetComponent<Rigidbody>().velocity = Projectile.HitTargetAtTime(projectileGO.transform.position, offsetTarget,
            Physics.gravity,
            owner.Stats.AtkDuration.Value);

        Singleton<MarkersManager>.Instance.SpawnMarker(offsetTarget,
                                                       projectileGO.GetComponent<Projectile>(),
                                                       owner.Stats.AtkDuration.Value,
                                                       projectileGO.GetComponent<Projectile>().radius);
    }
    #endregion
}
