/*
 * Slows the enemy that owns this buff. Movement speed, NavMesh agent acceleration and turning, and
 * animator speed each get a negative percent modifier, while attack duration gets a positive one.
 * The agent and animator hold plain values, so their current readings are copied into local Stats
 * as base values. ApplyAnimationValue writes the computed results back after every change.
 * RemoveBuff strips all modifiers tagged with this instance and writes the values back before the
 * base class ends the buff.
 */
using UnityEngine;
using UnityEngine.AI;
using DG.Tweening;

public class SlowEffect : BuffStats
{
    [SerializeField] private Stat AccelSpeed;
    [SerializeField] private Stat AngularSpeed;
    [SerializeField] private Stat AnimSpeed;

    private float m_slowPercent = 0.7f;
    private float m_originalShootDuration;

    private Enemy enemy;

    public override void StartBuff(float duration = 1f)
    {
        base.StartBuff(duration);
        enemy = GetComponentInParent<Enemy>();
        AccelSpeed.BaseValue = enemy.Agent.acceleration;
        AngularSpeed.BaseValue = enemy.Agent.angularSpeed;
        AnimSpeed.BaseValue = enemy.Animator.speed;

        enemy.Stats.MoveSpeed.AddModifier(new StatModifier(-m_slowPercent, StatModType.PercentAdd, this));
        AccelSpeed.AddModifier(new StatModifier(-m_slowPercent, StatModType.PercentAdd, this));
        AngularSpeed.AddModifier(new StatModifier(-m_slowPercent, StatModType.PercentAdd, this));
        AnimSpeed.AddModifier(new StatModifier(-m_slowPercent, StatModType.PercentAdd, this));
        ApplyAnimationValue();

        enemy.Stats.AtkDuration.AddModifier(new StatModifier(m_slowPercent, StatModType.PercentAdd, this));
    }

    private void ApplyAnimationValue()
    {
        enemy.Agent.acceleration = AccelSpeed.Value;
        enemy.Agent.angularSpeed = AngularSpeed.Value;
        enemy.Animator.speed = AnimSpeed.Value;
    }

    public override void RemoveBuff()
    {
        enemy.Stats.MoveSpeed.RemoveAllModifiersFromSource(this);

        AccelSpeed.RemoveAllModifiersFromSource(this);
        AngularSpeed.RemoveAllModifiersFromSource(this);
        AnimSpeed.RemoveAllModifiersFromSource(this);
        ApplyAnimationValue();

        enemy.Stats.AtkDuration.RemoveAllModifiersFromSource(this);
        base.RemoveBuff();
    }
}
