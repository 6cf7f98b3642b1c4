/*
 * Makes an enemy throw projectiles at its detected target at the atkInterval pace while facing it
 * on the horizontal plane. Execute only triggers "ThrowSpear". Animation events then play a throw
 * sound through OnPrepareShootAnim and spawn the projectile through OnShootAnimationKey. Each
 * projectile is aimed at the target's position at key time and gets a landing marker.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class Shoot : State {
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
    private Animator animator;
    private Enemy owner;
    private bool isInit;

    public override void Enter(StateMachine stateController) {
        if (!isInit) {
            owner = stateController.Owner.GetComponent<Enemy>();
            // The target is read from the detector once, on the first Enter. Later entries keep
            // this transform.
            target = stateController.Owner.GetComponent<Enemy>().Detector.Target;
            animator = stateController.Owner.GetComponent<Enemy>().Animator;
            shootAnimationEvent.AnimationKeyed += OnShootAnimationKey;
            shootAnimationEvent.PrepareShootKeyed += OnPrepareShootAnim;

            isInit = true;
        }
    }

    public override void Exit(StateMachine stateController) {
        attackTimer = 0;
    }

    public override void Execute(StateMachine stateController) {
        // A lost target is left to the owner's transition back to chase.
        if (!target) {
            return;
        }

        Vector3 dir = target.position - stateController.Owner.transform.position;
        dir.y = 0;


        var rotation = Quaternion.LookRotation(dir);

        stateController.Owner.transform.rotation = rotation;

        
        // At atkInterval 1 and 60 frames per second this waits about 60 frames. Exit resets the
        // timer, so re-entering waits the full interval again.
        if (attackTimer < owner.Stats.atkInterval) {
            attackTimer += Time.deltaTime;
            return;
        }

        // The return comes before the timer reset, so the throw happens on the first frame the
        // player is no longer in the Death state.
        if (target.GetComponent<PlayerState>()) {
            if (target.GetComponent<PlayerState>().GetCurrentState() == PState.Death) {
                return;
            }
        }
        attackTimer = 0f;
        animator.SetTrigger("ThrowSpear");
    }

    private void OnPrepareShootAnim() {
        var pjScript = projectilePrefab.GetComponent<Projectile>();
        var audioClips = pjScript.GetSfxThrow;
        Singleton<AudioMgr>.Instance.PlaySFX(audioClips[UnityEngine.Random.Range(0, audioClips.Length)]);
    }

    private void OnShootAnimationKey() {
        GameObject projectileObj = Instantiate(
            projectilePrefab,
            throwingPoint.position,
            Quaternion.LookRotation(throwingPoint.up, throwingPoint.forward)
        );

        projectileObj.layer = projectileLayer;
        projectileObj.GetComponent<Projectile>().Initialize(gameObject);
        // The velocity makes the projectile reach the target's current position after AtkDuration
        // seconds under Physics.gravity.
        projectileObj.GetComponent<Rigidbody>().velocity = Projectile.HitTargetAtTime(projectileObj.transform.position, target.position, Physics.gravity, owner.Stats.AtkDuration.Value);

        Singleton<MarkersManager>.Instance.SpawnMarker(target.position, projectileObj.GetComponent<Projectile>(), owner.Stats.AtkDuration.Value, projectileObj.GetComponent<Projectile>().radius, ColorType.Red);
    }
}
