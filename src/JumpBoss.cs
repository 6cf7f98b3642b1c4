/*
 * Moves the boss between cells of the current tile's grid with a jump animation. Enter cancels
 * leftover tweens, picks the next column from the side the boss is on, and resolves a target
 * position. Execute fires the "IsJumping" trigger once per entry. Animation keys then play the
 * move sound, tween the Enemy to the target, shake the camera and play a sound on landing, and
 * after a random 0.5 to 1 second delay clear HasDestination. m_currentSide persists between
 * entries, so each jump lands on a different side than the last.
 */
using UnityEngine;
using UnityEngine.AI;

public class JumpBoss : State, IStatScalable
{
    [SerializeField]
    private NavMeshAgent agent;

    /// <summary>
    /// The boundaries within which to choose a waypoint.
    /// </summary>
    private MovementBounds bounds;

    private Vector3 target;
    private int xValueCur;
    private int yValueCur;
    
    [SerializeField][Range(0, 3f)]
    private float m_jumpDistance = 2.8f;

    [SerializeField]
    private AnimationEventBoss animEventBoss;
    
    [SerializeField]
    private AnimationEventHelper animEventComplete;
    
    [SerializeField]
    private AudioClip m_sfxMove;
    
    [SerializeField]
    private AudioClip m_sfxLand;

    /// <summary>
    /// The side the boss was last sent to, starting at Bottom. Throughout the switch in Enter,
    /// columns 0 and 1 are Top, 2 is Middle, and 3 and 4 are Bottom.
    /// </summary>
    private PartitionSide m_currentSide = PartitionSide.Bottom;
    private bool isJumped;
    private Vector3 teleportPos;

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
        // Cancelling tweens on the parent and on this object stops a move that is still running
        // and drops a pending HasDestination reset from an earlier jump.
        LeanTween.cancel(transform.parent.gameObject);
        LeanTween.cancel(gameObject);
        
        InitAnimKey();
        
        bounds = stateController.Owner.GetComponent<Enemy>().Bounds;
        if (!bounds)
        {
            Debug.LogError("No bounds referenced!");
        }

        isJumped = false;
        
        xValueCur = 0;
        // The int overload of Random.Range excludes its upper bound, so the row is 0 to 4.
        yValueCur = Random.Range(0, 5);

        switch (m_currentSide)
        {
            case PartitionSide.Top:
            {
                // Example: from Top, x is 2, 3 or 4; 2 lands in Middle, and 3 or 4 in Bottom.
                xValueCur = Random.Range(2, 5);
                if (xValueCur == 2)
                {
                    m_currentSide = PartitionSide.Middle;
                }
                else
                {
                    m_currentSide = PartitionSide.Bottom;
                }
                break;
            }
            case PartitionSide.Middle:
            {
                //50% top
                //50% bottom
                if (RandomHelper.Chance(.5f))
                {
                    xValueCur = 0;
                    m_currentSide = PartitionSide.Top;
                }
                else
                {
                    xValueCur = 4;
                    m_currentSide = PartitionSide.Bottom;
                }

                break;
            }
            case PartitionSide.Bottom:
            {
                // From Bottom, x is 0, 1 or 2; 2 lands in Middle, and 0 or 1 in Top.
                xValueCur = Random.Range(0, 3);
                if (xValueCur == 2)
                {
                    m_currentSide = PartitionSide.Middle;
                }
                else
                {
                    m_currentSide = PartitionSide.Top;
                }

                break;
            }
        }
        
        // The current tile's grid turns cell (x, y) into a position, and is given the owner's
        // object.
        target = TileMgr.Instance.CurrentTile.GetPoints().TileGrid.GetTileGridPos(stateController.Owner.gameObject,
            new Vector2(xValueCur, yValueCur));
        HasDestination = true;
    }
    
    /// <summary>
    /// Updates the destination based on small jumps.
    /// </summary>
    public override void Execute(StateMachine stateController)
    {
        // Skips the frame while the complete event still reports empty after subscribing.
        if (InitAnimKey()) return;

        // isJumped limits the trigger to once per entry; Enter resets it.
        if (!isJumped)
        {
            isJumped = true;            
            stateController.Owner.GetComponent<Enemy>().Animator.SetTrigger("IsJumping");
        }
    }

    /// <inheritdoc/>
    public override void Exit(StateMachine stateController)
    {
        // Reset waypoint on exit so we get a new one when we enter again
        HasDestination = false;
        UnregisterAnimKey();
    }

    public void ScaleStats(int level)
    {
        // scalable stat
    }
    
    #region Register anim key

    /// <summary>
    /// Adds the start, complete, jump and landed handlers wherever the helpers report the event
    /// empty, so repeated calls add no duplicates. Returns whether the complete event still reports
    /// empty.
    /// </summary>
    private bool InitAnimKey()
    {
        if (animEventComplete.IsStartEmpty)
        {
            animEventComplete.StartAnimKeyed += OnStartAnim;
        }
        
        if (animEventComplete.IsCompleteEmpty)
        {
            animEventComplete.CompleteAnimKeyed += OnCompleteAnim;
        }
        
        if (animEventBoss.IsJumpEmpty)
        {
            animEventBoss.JumpAnimKeyed += OnStartJumping;
        }
        
        if (animEventBoss.IsLandedEmpty)
        {
            animEventBoss.LandedAnimKeyed += OnLand;
        }

        return animEventComplete.IsCompleteEmpty && animEventComplete.IsCompleteEmpty;
    }

    /// <summary>
    /// Removes the start, complete and landed handlers wherever their events are not empty.
    /// </summary>
    private bool UnregisterAnimKey()
    {
        if (!animEventComplete.IsStartEmpty)
        {
            animEventComplete.StartAnimKeyed -= OnStartAnim;
        }
        
        if (!animEventComplete.IsCompleteEmpty)
        {
            animEventComplete.CompleteAnimKeyed -= OnCompleteAnim;
        }
        
        if (!animEventBoss.IsLandedEmpty)
        {
            animEventBoss.LandedAnimKeyed -= OnLand;
        }
        
        return !animEventComplete.IsCompleteEmpty && !animEventComplete.IsCompleteEmpty;
    }

    public void OnStartAnim()
    {
        Singleton<AudioMgr>.Instance.PlaySFX(m_sfxMove);
    }
    
    public void OnStartJumping()
    {
        // Tweens the Enemy's local position to the cell position chosen in Enter over 0.5 seconds.
        LeanTween.moveLocal(GetComponentInParent<Enemy>().gameObject, target, 0.5f);
    }
    
    public void OnLand()
    { 
        // Runs the camera shake as a coroutine on this component.
        StartCoroutine(CameraShake.Shake(Camera.main, .7f, .07f));
        Singleton<AudioMgr>.Instance.PlaySFX(m_sfxLand);
    }
    
    public void OnCompleteAnim()
    {
        // The delay is tied to this gameObject, so the cancel in Enter drops it if the state is
        // entered again first.
        LeanTween.delayedCall(gameObject, UnityEngine.Random.Range(.5f,1f), () =>
        {
            HasDestination = false;
        });
    }
    #endregion
    
}
