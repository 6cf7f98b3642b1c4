using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Moves the boss to a random point inside its bounds that is at least m_jumpDistance away (where
/// the bounds hold one), with a tween started by the jump animation key.
/// </summary>
public class PatrolBoss : State, IStatScalable
{
    [SerializeField]
    private NavMeshAgent agent;

    /// <summary>
    /// The boundaries within which to choose a waypoint.
    /// </summary>
    private MovementBounds bounds;

    private Vector3 target;

    public float moveSpeed;

    public int waypointCount;

    private float rotationSpeed = 3.5f;

    private float rotationTime = 1.2f;
    
    [SerializeField]
    private AnimationEventBoss animEventBoss;
    
    [SerializeField]
    private AnimationEventHelper animEventComplete;

    [SerializeField][Range(0, 3f)]
    private float m_jumpDistance = 2.8f;

    private bool isRotating;
    private float rotationTick;
    private bool IsMoved;

    /// <summary>
    /// Whether this state has a waypoint set.
    /// </summary>
    public bool HasDestination { get; private set; }

    /// <summary>
    /// The boundaries within which to choose a waypoint.
    /// </summary>
    public MovementBounds Bounds
    {
        get => bounds;
        set => bounds = value;
    }

    /// <inheritdoc/>
    public override void Enter(StateMachine stateController)
    {
        agent.speed = moveSpeed;
        agent.isStopped = false;
        //get Bounds from the owner
        bounds = stateController.Owner.GetComponent<Enemy>().Bounds;
        if (!bounds)
        {
            Debug.LogError("No bounds referenced!");
        }

        IsMoved = false;
        
        HasDestination = true;
    }
    
    /// <summary>
    /// Updates the destination based on small jumps.
    /// </summary>
    public override void Execute(StateMachine stateController)
    {
        if (InitAnimKey()) return;

        if (!IsMoved)
        {
            target = UnitHelper.GetNextDestination(bounds);
            // New points are picked until one is far enough away; after 30 tries the last one is
            // kept, as the bounds may hold no point m_jumpDistance away.
            for (int i = 0; i < 30 && Vector3.Distance(target, stateController.Owner.transform.position) < m_jumpDistance; i++)
            {
                target = UnitHelper.GetNextDestination(bounds);
            }
            
            // The move itself starts later, when the animation raises the Jump key and
            // OnStartJumping tweens to target.
            stateController.Owner.GetComponent<Enemy>().Animator.SetTrigger("IsMoving");
            IsMoved = true;
        }
    }

    /// <inheritdoc/>
    public override void Exit(StateMachine stateController)
    {
        agent.ResetPath();
        agent.isStopped = true;

        // Reset waypoint on exit so we get a new one when we enter again
        HasDestination = false;
    }

    public void ScaleStats(int level)
    {
        // scalable stat
    }
    
    #region Register anim key

    private bool InitAnimKey()
    {
        if (animEventComplete.IsCompleteEmpty)
        {
            animEventComplete.CompleteAnimKeyed += OnCompleteAnim;
        }
        
        if (animEventBoss.IsJumpEmpty)
        {
            animEventBoss.JumpAnimKeyed += OnStartJumping;
        }

        return animEventComplete.IsCompleteEmpty && animEventComplete.IsCompleteEmpty;
    }

    public void OnStartJumping()
    {
        // A world space move, unlike the local move in JumpBoss; the NavMeshAgent does not plan
        // this path.
        LeanTween.move(GetComponentInParent<Enemy>().gameObject, target, 0.5f);
    }
    
    public void OnCompleteAnim()
    {
        agent.ResetPath();
        agent.isStopped = true;
        // Both handlers remove themselves here, so the next Execute sees them as missing and
        // subscribes them again.
        animEventBoss.JumpAnimKeyed -= OnStartJumping;
        animEventComplete.CompleteAnimKeyed -= OnCompleteAnim;

        LeanTween.delayedCall(gameObject, Random.Range(.5f, 1f), () =>
        {
            HasDestination = false;
        });
    }
    #endregion
}
