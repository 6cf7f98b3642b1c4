/*
 * Handles the boss's hurt state. Hits counted by OnHitBoss trigger the Damaged animation each time
 * m_hitCountImmunity of them have built up. The animator's Damaged state behaviour reports when
 * that animation ends, which is passed on through DamageAnimStateExited. After one second in the
 * state, IsStuck is raised half a second later.
 */
using System;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class DamagedBoss : State
{
    private bool isHurt;
    private StateMachineEventReceiver hitStateBehaviour;
    private Health damageable;
    private float timerTick;
    private float maxDamageTime = 1f;
    [SerializeField]
    private int m_hitCountImmunity = 10;
    private int m_bufferHit;
    private bool checkOnce = true;

    public event Action DamageAnimStateExited;

    public bool IsStuck { get; private set; }

    /// <summary>
    /// Enough hits have built up for the Damaged animation.
    /// </summary>
    public bool IsHitCountReached => m_bufferHit >= m_hitCountImmunity;

    public override void Enter(StateMachine stateController)
    {
        Enemy enemyParent = stateController.Owner.GetComponent<Enemy>();
        IsStuck = false;
        checkOnce = true;
        if (!hitStateBehaviour)
        {
            // Looked up and subscribed on the first entry only, so later entries reuse it without
            // adding the handler twice.
            hitStateBehaviour = enemyParent.Animator.GetBehaviours<StateMachineEventReceiver>().First(s => s.StateName == "Damaged");
            hitStateBehaviour.StateExited += OnDamagedAnimStateExited;
            damageable = enemyParent.GetComponent<Health>();
        }
        isHurt = false;
    }

    public override void Execute(StateMachine stateController)
    {
        timerTick += Time.deltaTime;

        // checkOnce limits the delayed call to one per entry; Enter and Exit set it back.
        if (timerTick > maxDamageTime && !IsStuck && checkOnce)
        {
            checkOnce = false;
            LeanTween.delayedCall(gameObject, 0.5f, () =>
            {
                timerTick = 0f;
                IsStuck = true;
            });
            return;
        }

        // Exit does not clear m_bufferHit, so hits carry over between entries. With the default of
        // 10, the tenth hit triggers Damaged and restarts the count.
        if (!isHurt && m_bufferHit >= m_hitCountImmunity)
        {
            GetComponentInParent<Enemy>().Animator.SetTrigger("Damaged");
            isHurt = true;
            m_bufferHit = 0;
        }
    }

    public override void Exit(StateMachine stateController)
    {
        timerTick = 0f;
        isHurt = false;
        checkOnce = true;
    }

    public void OnHitBoss()
    {
        m_bufferHit++;
        DebugMode.LogAI("buffer Hit");
    }

    public void OnDamagedAnimStateExited(object s, StateMachineEventArgs args)
    {
        isHurt = false;
        DamageAnimStateExited();
    }
}
