using System;
using UnityEngine;

/// <summary>
/// Data for any state classes to transition to any other state classes. May contain a condition.
/// </summary>
public class Transition {
    public Func<bool> condition;
    [HideInInspector] public State origin;
    public State target;

    public Transition(Func<bool> func, State target) {
        // Using += on a null delegate simply stores func.
        condition += func;
        this.target = target;
    }
}
