/*
 * Plays an enemy's hurt reaction: Enter turns it toward its target and fires the Damaged trigger
 * once, and leaving the Damaged animator state clears the flag and raises DamageAnimStateExited.
 */
using System;
using UnityEngine;
using System.Linq;

public class Damaged : State
{
    private bool isHurting;
    private StateMachineEventReceiver hitStateBehaviour;
    private Health damageable;

    public event Action DamageAnimStateExited;

    public override void Enter(StateMachine stateController)
    {
        Enemy owner = stateController.Owner.GetComponent<Enemy>();
        // Looked up only once; First throws if the animator has no receiver named Damaged, and
        // subscribing only here keeps the handler from being added twice.
        if(!hitStateBehaviour)
        {
            hitStateBehaviour = owner.Animator.GetBehaviours<StateMachineEventReceiver>().First(s => s.StateName == "Damaged");
            hitStateBehaviour.StateExited += OnDamagedAnimStateExited;
            damageable = owner.GetComponent<Health>();
        }
        if (owner.Detector != null && owner.Detector.Target)
        {
            Vector3 direction = owner.Detector.Target.position - owner.transform.position;
            direction.y = 0f;
            Quaternion lookRotation = Quaternion.LookRotation(direction);
            owner.transform.rotation = lookRotation;
        }

        // Re-entering while the animation still plays does not restart it.
        if (!isHurting)
        {
            owner.Animator.SetTrigger("Damaged");
            isHurting = true;
        }
    }

    public override void Execute(StateMachine stateController)
    {
    }

    public override void Exit(StateMachine stateController)
    {
    }

    public void OnDamagedAnimStateExited(object s, StateMachineEventArgs args)
    {
        isHurting = false;
        DamageAnimStateExited();
    }
}
