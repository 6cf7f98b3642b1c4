/*
 * Moves an enemy toward its detected target with the NavMeshAgent, clamped to the enemy's bounds,
 * and mirrors whether it is moving into the animator's IsMoving flag.
 */
using UnityEngine;
using System;
using UnityEngine.AI;

[Serializable]
public class Chase : State
{
    public override void Enter(StateMachine stateController)
    {
        Enemy owner = stateController.Owner.GetComponent<Enemy>();
        // Each step checks Agent.enabled, since Charge switches the agent off.
        if (owner.Agent.enabled)
        {
            owner.Agent.speed = GetComponentInParent<Enemy>().Stats.MoveSpeed.Value;
            owner.Agent.isStopped = false;
        }
    }

    public override void Exit(StateMachine stateController)
    {
        Enemy owner = stateController.Owner.GetComponent<Enemy>();
        if (owner.Agent.enabled)
        {
            owner.Agent.isStopped = true;
            owner.Agent.ResetPath();
            // Clearing the path and IsMoving keeps the walk animation from carrying into the next
            // state.
            owner.Animator.SetBool("IsMoving", false);
        }
    }

    public override void Execute(StateMachine stateController)
    {
        Enemy owner = stateController.Owner.GetComponent<Enemy>();
        // A lost target is left to the owner's transition back to patrol.
        if (owner.Agent.enabled && owner.Detector.Target)
        {
            owner.Agent.SetDestination(UnitHelper.ClampToBounds(owner.Detector.Target.position, owner.Bounds));
            owner.Animator.SetBool("IsMoving", owner.Agent.velocity.magnitude > 0);
        }
    }
}
