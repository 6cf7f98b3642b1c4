/*
 * Makes an enemy alternate between shooting and moving. It throws ShotCountToMove times, walks to
 * a new point from UnitHelper.GetNextDestination inside its bounds, and shoots again after
 * arriving. shotsFired and hasMoved carry the cycle across frames. Exit resets only the attack
 * timer, so a re-entry resumes the cycle where it left off. Projectiles are spawned by
 * OnShootAnimationKey and aimed at the target's position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Basic state for units to shoot projectiles
/// </summary>
public class ShootThenMove : State {
    [SerializeField]
    private int maxProjectile = 5;
    private Queue<Projectile> projectiles = new Queue<Projectile>();

    [SerializeField]
    private GameObject projectilePrefab;

    [SerializeField]
    private AnimationEventHelper shootAnimationEvent;

    [Layer]
    [SerializeField]
    private int projectileLayer;

    [SerializeField]
    private Transform throwingPoint;

    private float attackTimer;
    private Transform target;
    private int shotsFired = 0;
    [SerializeField]
    private int ShotCountToMove = 2;
    private NavMeshAgent agent;
    private Animator animator;
    private Enemy owner;
    private bool isInit;
    /// <summary>
    /// This becomes true once the destination for the current movement phase has been issued.
    /// </summary>
    private bool hasMoved;

    public override void Enter(StateMachine stateController) {
        if (!isInit) {
            owner = stateController.Owner.GetComponent<Enemy>();
            target = stateController.Owner.GetComponent<Enemy>().Detector.Target;
            agent = stateController.Owner.GetComponent<Enemy>().Agent;
            animator = stateController.Owner.GetComponent<Enemy>().Animator;
            shootAnimationEvent.AnimationKeyed += OnShootAnimationKey;
            isInit = true;
        }
    }

    public override void Execute(StateMachine stateController) {
        // Trace with ShotCountToMove 2. Two triggers raise shotsFired to 2, and on the next frame
        // the idle path lets a destination be set. While walking nothing changes. When the path is
        // done the counters reset, and the next frame takes the shooting branch.
        if (shotsFired >= ShotCountToMove) {
            if (agent.isPathStale || (!agent.pathPending && !agent.hasPath)) {
                if (!hasMoved) {
                    agent.isStopped = false;
                    agent.SetDestination(UnitHelper.GetNextDestination(stateController.Owner.GetComponent<Enemy>().Bounds));
                    hasMoved = true;
                }
                else {
                    shotsFired = 0;
                    hasMoved = false;
                }
            }

            // "IsMoving" follows hasMoved rather than velocity, so it stays true for the whole
            // movement phase.
            animator.SetBool("IsMoving", hasMoved);
        }
        else if (target) {
            // While shooting it keeps facing the target on the horizontal plane; a lost target is
            // left to the owner's transition back to chase.
            Vector3 dir = target.position - stateController.Owner.transform.position;
            dir.y = 0; // keep the direction strictly horizontal
            stateController.Owner.transform.rotation = Quaternion.LookRotation(dir);

            if (attackTimer < owner.Stats.atkInterval) {
                attackTimer += Time.deltaTime;
                return;
            }

            attackTimer = 0f;
            animator.SetTrigger("ThrowSpear");
            // Shots are counted when the animation is triggered, not when the projectile is
            // spawned.
            shotsFired++;
        }
    }

    public override void Exit(StateMachine stateController) {
        attackTimer = 0;
    }

    private void OnShootAnimationKey() {
        GameObject projectileObj = Instantiate(
            projectilePrefab,
            throwingPoint.position,
            Quaternion.LookRotation(throwingPoint.up, throwingPoint.forward)
        );

        projectileObj.layer = projectileLayer;
        projectileObj.GetComponent<Projectile>().Initialize(gameObject);
        // The same flight-time aim as in Shoot applies: the velocity reaches the target's position
        // after AtkDuration seconds.
        projectileObj.GetComponent<Rigidbody>().velocity = Projectile.HitTargetAtTime(projectileObj.transform.position, target.position, Physics.gravity, owner.Stats.AtkDuration.Value);
        Singleton<MarkersManager>.Instance.SpawnMarker(target.position, projectileObj.GetComponent<Projectile>(), owner.Stats.AtkDuration.Value, projectileObj.GetComponent<Projectile>().radius, ColorType.Red);
    }
}
