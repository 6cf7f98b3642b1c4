/*
 * Moves the boss to another grid cell by a teleport animation. Enter picks the cell, alternating
 * on each entry between the lower cells (rows and columns 0 to 2) and the upper ones (3 to 4). It
 * also marks the teleport as used on the pattern selector and sets HasDestination. Execute fires
 * the Teleport trigger once, and the animation's keys play the move sound and smoke, warp the
 * agent and, on landing, play the land sound. HasDestination is cleared 0.3 to 1 s after the
 * complete key or the landing, whichever handler runs.
 */
using UnityEngine;
using UnityEngine.AI;
using Random = UnityEngine.Random;

public class WarchiefTeleport : State
{
    [SerializeField]
    private NavMeshAgent agent;
    /// <summary>
    /// True from Enter until the delayed clear after landing or the complete key; Exit also clears
    /// it.
    /// </summary>
    public bool HasDestination { get; private set; }
    private MovementBounds bounds;
    public MovementBounds Bounds { get { return bounds; } set { bounds = value; } }

    private Vector3 target;

    [SerializeField]
    private AnimationEventBoss animEventBoss;
    [SerializeField]
    private AnimationEventHelper animEventComplete;

    [SerializeField]
    private AudioClip m_sfxMove;
    [SerializeField]
    private AudioClip m_sfxLand;
    //BossTP Smoke
    //Teleport
    [Header("Teleport")]
    [SerializeField]
    private GameObject m_smokePrefab;
    [SerializeField]
    private Transform m_smokeRef;
    private Vector3 teleportPos;

    private bool isJumped;

    /// <summary>
    /// Flips on every Enter; it starts false, so the first teleport goes to a lower cell.
    /// </summary>
    private bool isTop;
    #region State Machine Behavior

    public override void Enter(StateMachine stateController)
    {
        bounds = stateController.Owner.GetComponent<Enemy>().Bounds;
        InitAnimKey();

        // A missing bounds is only logged; the teleport still goes ahead.
        if (!bounds)
            Debug.LogError("No bounds referenced!");

        int rows = 0;
        int cols = 0;
        isJumped = false;
        stateController.Owner.GetComponentInChildren<WarchiefPatternSelector>().UsedTeleport = true;

        if (isTop)
        {
            // Integer Random.Range excludes its upper bound, so Range(3, 5) yields 3 or 4 and
            // Range(0, 3) yields 0 to 2; e.g. a draw of (4, 3) sends the boss to that upper cell.
            rows = Random.Range(3, 5);
            cols = Random.Range(3, 5);
            teleportPos = Singleton<TileMgr>.Instance.CurrentTile.GetPoints().TileGrid.GetTileGridPos(stateController.Owner.gameObject, new Vector2(rows, cols));
            isTop = false;
        }
        else
        {
            rows = Random.Range(0, 3);
            cols = Random.Range(0, 3);
            teleportPos = Singleton<TileMgr>.Instance.CurrentTile.GetPoints().TileGrid.GetTileGridPos(stateController.Owner.gameObject, new Vector2(rows, cols));
            isTop = true;
        }


        HasDestination = true;
        DebugMode.LogAI("(" + rows + "," + cols + ")");
    }

    public override void Execute(StateMachine stateController)
    {
        // isJumped makes the trigger fire once per entry instead of every frame.
        if (!isJumped)
        {
            stateController.Owner.GetComponent<Enemy>().Animator.SetTrigger("Teleport");
            isJumped = true;
        }     
    }

    public override void Exit(StateMachine stateController)
    {
        HasDestination = false;
        UnregisterAnimKey();
    }
    #endregion


    #region Animation Key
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

        if (animEventBoss.IsTeleportEmpty)
        {
            animEventBoss.TeleportAnimKeyed += OnTeleport;
        }

        // Landing both schedules the HasDestination clear and plays the land sound.
        if (animEventBoss.IsLandedEmpty)
        {
            animEventBoss.LandedAnimKeyed += OnCompleteTeleport;
            animEventBoss.LandedAnimKeyed += OnLand;
        }

        if (animEventComplete.IsEffectEmpty)
        {
            animEventComplete.EffectKeyed += OnSmokeEffects;
        }

        return animEventComplete.IsCompleteEmpty && animEventComplete.IsCompleteEmpty;
    }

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

        if (!animEventBoss.IsTeleportEmpty)
        {
            animEventBoss.TeleportAnimKeyed -= OnTeleport;
        }

        if (!animEventBoss.IsLandedEmpty)
        {
            animEventBoss.LandedAnimKeyed -= OnCompleteTeleport;
            animEventBoss.LandedAnimKeyed -= OnLand;
        }

        if (!animEventComplete.IsEffectEmpty)
        {
            animEventComplete.EffectKeyed -= OnSmokeEffects;
        }

        return !animEventComplete.IsCompleteEmpty && !animEventComplete.IsCompleteEmpty;
    }

    public void OnStartAnim()
    {
        Singleton<AudioMgr>.Instance.PlaySFX(m_sfxMove);
    }

    public void OnStartJumping()
    {
    }

    public void OnLand()
    {
        Singleton<AudioMgr>.Instance.PlaySFX(m_sfxLand);
    }

    public void OnCompleteAnim()
    {
        // Tied to this object, so cancelling its tweens also drops the pending clear.
        LeanTween.delayedCall(gameObject, Random.Range(0.3f, 1f), () =>
        {
            HasDestination = false;
        });
    }

    #endregion

    private void OnTeleport()
    {
        DebugMode.LogAI("Teleporting");
        // Warp places the agent at the chosen cell directly, without a path.
        agent.Warp(teleportPos);
    }

    private void OnCompleteTeleport()
    {
        // Removing OnCompleteAnim after landing keeps the complete key from scheduling a second
        // clear.
        animEventComplete.CompleteAnimKeyed -= OnCompleteAnim;
        LeanTween.delayedCall(gameObject, Random.Range(0.3f, 1f), () =>
        {
            HasDestination = false;
        });
    }
    private void OnSmokeEffects()
    {
        GameObject particle= Instantiate(m_smokePrefab, m_smokeRef.transform.position, Quaternion.identity);
        Destroy(particle, 1f);
    }
}
