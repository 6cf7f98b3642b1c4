using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// State of the enemy waiting in place.
/// </summary>
public class IdleBoss : State
{
    /// <summary>
    /// Timer keeping track of how long the enemy has been idle.
    /// </summary>
    public float IdleTimer { get; private set; }
    
    private Transform target;
    private float rotationSpeed = 5f;

    /// <inheritdoc/>
    public override void Enter(StateMachine stateController)
    {
        target = GameController.Instance.Player.transform;
    }
    
    /// <inheritdoc/>
    public override void Execute(StateMachine stateController)
    {
        IdleTimer += Time.deltaTime;
        
        if (target)
        {
            // The vertical part is zeroed so the boss only turns around the Y axis and does not
            // tilt toward the player.
            var dir = target.position - stateController.Owner.transform.position;
            dir.y = 0f;

            var targetRotation = Quaternion.LookRotation(dir);
            // Slerp by deltaTime times rotationSpeed eases toward the player; at 60 fps each frame
            // closes about 8% of the remaining angle.
            stateController.Owner.transform.rotation = Quaternion.Slerp(stateController.Owner.transform.rotation, targetRotation, Time.deltaTime * rotationSpeed);
        }
    }

    /// <inheritdoc/>
    public override void Exit(StateMachine stateController)
    {
        // Reset timer on exit to remember how long we've been waiting
        IdleTimer = 0f;
    }
}
