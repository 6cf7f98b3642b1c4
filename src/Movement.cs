/*
 * Drives the player character in Encounter mode through a small state machine held in a delegate,
 * where Idle, Move and Hide each run once per frame. Update reads the on-screen analog stick and
 * lets keyboard axes override it, then stops early on death, knockback or an active throw. Cover
 * hiding snaps the character onto a cover point with a coroutine, makes Health durable and waits
 * for input to leave. Mounting a gatling disables this component and the Shooter until
 * UnMountGatling turns them back on. Dashing and the scripted MoveTowardsTarget move the
 * CharacterController from coroutines alongside the state machine.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using DG.Tweening;
using UnityEngine.UI;

public class Movement : MonoBehaviour {

	[SerializeField]
	private PlayerState pState;
	[SerializeField] private Shooter shooter;
    [SerializeField] private MovementBounds bounds;
	[SerializeField] private Camera camera;
	[SerializeField] private Animator animator;
	[SerializeField] private CharacterController controller;

    [SerializeField] private float moveSpeed = 8f, knockbackEffectDuration = 100f;
	[HideInInspector]public float MoveSpeed { get { return moveSpeed; } }
	public MovementBounds Bounds { get { return bounds; } set { bounds = value; } }
	public CharacterController Controller { get { return controller; } set { controller = value; } }
    public Animator Animator { get { return animator; } }

	private StateMachineEventReceiver coverStateBehaviour;

	private Vector2 input;
	/// <summary>
	/// Holds whichever of Idle, Move or Hide runs each frame; the states switch it among
	/// themselves.
	/// </summary>
	private System.Action currentState, previousState;
    private bool isHiding, isMounted, m_knockbacked;
	public bool IsHiding { get { return isHiding; } set { isHiding = value; } }
	public bool IsMounted { get { return isMounted; } set { isMounted = value; } }
	public bool IsMoving { get; set; }

	private bool m_initDone, m_isDestroyed;

	void Start() {

        // The m_initDone guard keeps a second run of Start from subscribing to the Cover state
        // exit twice.
        if(!m_initDone) {
			pState = GetComponent<PlayerState>();
            Controller = GetComponent<CharacterController>();
        }

        currentState = Idle;
		
        camera = CameraMgr.Instance.MainCamera.GetComponent<Camera>();

        if (!m_initDone) {
            // First throws if the animator has no StateMachineEventReceiver whose StateName is
            // "Cover".
            coverStateBehaviour = animator.GetBehaviours<StateMachineEventReceiver>().First(s => s.StateName == "Cover");
            coverStateBehaviour.StateExited += OnCoverStateExited;
			m_initDone = true;
        }
		
    }

	public void AgentEnable(bool isEnable) {
	}
	
	void Update() {

        if (camera == null) {
            camera = Camera.main;
        }
		
		if(pState.GetCurrentState() == PState.Death) {
			return;
		}

        if (m_knockbacked) {
            return;
        }
		
		if(shooter.IsThrowing) {
			return;
		}

        // Stick input is read first, and each keyboard axis replaces its component only when that
        // axis is nonzero.
        input = new Vector2(AnalogController.AnalogInput.x, AnalogController.AnalogInput.y);

		if (Input.GetAxis("Horizontal") != 0) {
            input.x = Input.GetAxis("Horizontal");
        }

        if (Input.GetAxis("Vertical") != 0) {
            input.y = Input.GetAxis("Vertical");
        }
		
		// Outside Encounter mode the state machine does not run, but IsMoving still follows the
		// input.
		if (GameManager.Instance.GameType == GameMode.Encounter) {
			currentState.Invoke();
		}

        IsMoving = input.magnitude > 0;

    }

    void Idle() {

        // While idle the character turns toward world +X each frame.
        transform.LookAt(transform.position + 5f * Vector3.right);

        if (input.magnitude > 0) {
            currentState = Move;
        }

		animator.SetBool("IsMoving", false);

    }
	
	void Move() {

        // Switching to Idle takes effect next frame; the rest of this call still runs with zero
        // input, so only the downward push reaches the controller.
        if (input.magnitude == 0) {
            currentState = Idle;
        }

        if(isMounted) {
            return;
        }
		
        // Stick x follows camera right and stick y follows camera up, normalized so speed ignores
        // stick tilt: input (1,0) with moveSpeed 8 at 0.02 s per frame moves 0.16 units along
        // camera right.
        var moveVector = ((camera.transform.right * input.x) + (camera.transform.up * input.y)).normalized * moveSpeed * Time.deltaTime;
        var point = transform.position + new Vector3(moveVector.x, 0, moveVector.z);

        transform.LookAt(point);
		
		// Move is skipped while dashing because DashCounter moves the controller then; the extra
		// -1 on y keeps the controller pressed toward the ground.
		if(GameManager.Instance.GameType == GameMode.Encounter && !isDashing) {
			moveVector.y -= 1;
			Controller.Move(new Vector3(moveVector.x, moveVector.y, moveVector.z));
		}

        // Clamping after the move keeps the character inside the assigned MovementBounds.
        if(bounds) {
			transform.position = UnitHelper.ClampToBounds(transform.position, bounds);
		}

        animator.SetBool("IsMoving", true);
	}

    public void KnockBack() {
        m_knockbacked = true;
        LeanTween.delayedCall(knockbackEffectDuration, () => { m_knockbacked = false; });
    }

    #region hiding && Gatling Mechanics
    private Coroutine hidingCoroutine, gatlingCoroutine;
    [SerializeField]private LayerMask groundLayer;
    #region Hiding
    /// <summary>
    /// Once the Cover animation has exited, any input leaves cover; before that, input must stay
    /// above 0.5 for more than 0.15 s, so a brief touch during the snap does not cancel it.
    /// </summary>
    void Hide() {
        if (GameConfig.IS_TUTORIAL && Tutorial.TutorialMgr.Instance.CurrentTutorialSequence.name == "Tutorial2HideInCover") {
            Tutorial.TutorialMgr.Instance.IsWaitDone = true;
        }

        if (DoneHideSequence) {
            if (input.magnitude > 0) {
                Unhide();
            }
        } else {
            if (input.magnitude > 0.5f) {
                pressTimer += Time.deltaTime;
            } else {
                pressTimer = 0f;
            }

            if (pressTimer > 0.15f) {
                Unhide();
            }
        }
    }

    public bool DoneHideSequence { get; set; }

    /// <summary>
    /// Clears input so the Hide state does not read last frame's stick value, and restarts the snap
    /// coroutine if one is still running.
    /// </summary>
    public void ToHide(CoverTest cover, Vector3 snapCenter) {
        isHiding = true;
        currentState = Hide;
        animator.SetBool("IsMoving", true);
        input = Vector2.zero;

        GetComponent<Health>().Durable = true;

        if (this.hidingCoroutine != null) {
            this.StopCoroutine(hidingCoroutine);
        }
        this.hidingCoroutine = StartCoroutine(HideSequence(snapCenter, 0.1f));
    }

    /// <summary>
    /// Lerps only on X and Z for snapTime seconds, keeping the current height, then sets the exact
    /// snap point and drops onto ground found up to 10 units below on groundLayer.
    /// </summary>
    IEnumerator HideSequence(Vector3 snapCenter, float snapTime) {
        RaycastHit h;
        var timer = 0f;
        var startingPos = transform.position;
        DoneHideSequence = false;
        while (timer < snapTime) {
            transform.position = Vector3.Lerp(startingPos, new Vector3(snapCenter.x, transform.position.y, snapCenter.z), (timer / snapTime));
            timer += Time.deltaTime;
            yield return null;
        }
        transform.position = snapCenter;
        if(Physics.Raycast(transform.position, Vector3.down, out h, 10f, groundLayer)) {
            var pos = transform.position;
            pos.y = h.point.y;
            transform.position = pos;
        }
        GetComponent<Health>().Durable = true;

        animator.SetBool("IsHiding", true);
        animator.SetBool("IsMoving", false);
    }

    /// <summary>
    /// Raised by the Cover state's StateMachineEventReceiver, subscribed in Start.
    /// </summary>
    void OnCoverStateExited(object s, StateMachineEventArgs args) {
        DoneHideSequence = true;
    }
	
	private float pressTimer;

    /// <summary>
    /// Does nothing unless the current state is Hide, so calling it while moving or idle has no
    /// effect.
    /// </summary>
    public void Unhide() {
        if(currentState != Hide) {
            return;
        }

        isHiding = false;

        GetComponent<Health>().Durable = false;

        animator.SetBool("IsHiding", false);

        if (this.hidingCoroutine != null) {
            this.StopCoroutine(hidingCoroutine);
        }

        currentState = Move;
        DoneHideSequence = false;
        pressTimer = 0f;
    }
    #endregion
    #region Gatling
    /// <summary>
    /// The spawned effect is destroyed after 2 s; the animator object is hidden until
    /// UnMountGatling shows it again.
    /// </summary>
    public void WarpToGatling(Vector3 targetPos, GameObject objectEffects) {
        var effects = Instantiate(objectEffects, transform.position, Quaternion.identity);
        Destroy(effects, 2f);
        transform.position = targetPos;
        isMounted = true;
        animator.gameObject.SetActive(false);
    }

    /// <summary>
    /// Disabling this component stops Update, so the Hide state set here does not run until
    /// UnMountGatling re-enables it.
    /// </summary>
    public void MountGatling(Gatling gatling, Vector3 snapCenter) {
        isHiding = true;
        isMounted = true;
        currentState = Hide;
        animator.SetBool("IsMoving", true);
        // LookAt takes a world point, so the character faces the point (1,0,0).
        transform.LookAt(Vector3.right);
        input = Vector2.zero;
        animator.SetBool("IsMoving", false);
        GetComponent<Shooter>().enabled = false;
        GetComponent<Movement>().enabled = false;
    }

    /// <summary>
    /// Also clears IsThrowing so Update is not held by a throw left over from before the mount.
    /// </summary>
    public void UnMountGatling() {
        isMounted = false;
        animator.gameObject.SetActive(true);
        shooter.IsThrowing = false;
        GetComponent<Shooter>().enabled = true;
        GetComponent<Movement>().enabled = true;
    }

    /// <summary>
    /// Same snap and ground drop as HideSequence, then faces (1,0,0) and turns off shooting and
    /// movement.
    /// </summary>
    IEnumerator MountSequence(Vector3 snapCenter, float snapTime) {
        RaycastHit h;
        var timer = 0f;
        var startingPos = transform.position;
        DoneHideSequence = false;
        while (timer < snapTime) {
            transform.position = Vector3.Lerp(startingPos, new Vector3(snapCenter.x, transform.position.y, snapCenter.z), (timer / snapTime));
            timer += Time.deltaTime;
            yield return null;
        }
        transform.position = snapCenter;
        if(Physics.Raycast(transform.position, Vector3.down, out h, 10f, groundLayer)) {
            var pos = transform.position;
            pos.y = h.point.y;
            transform.position = pos;
        }
        GetComponent<Health>().Durable = true;

        transform.LookAt(Vector3.right);
        animator.SetBool("IsMoving", false);
        GetComponent<Shooter>().enabled = false;
        GetComponent<Movement>().enabled = false;
    }
    #endregion
    #endregion

    #region Dashing Animation
    private Image dashCooldownImage;
    [SerializeField] private TrailRenderer[] trailRenderers;
    private float dashCooldown, timestamp;
    private bool isDashing;
    private Coroutine dashCounter;
    [SerializeField] private ParticleSystem dashTrail, dashSmoke;
    private Transform dashTrailAnchor;
    private float dashBoost = 5f, dashDuration = 0.25f;

    [HideInInspector] public float DashBoost { get { return dashBoost; } }

    //Displays the dashing animation if the player is not in cooldown.
    public void Dash() {

        // A dash starts only when timestamp has reached dashCooldown; DashCounter resets timestamp
        // to 0 when it finishes.
        if(timestamp < dashCooldown) {
            return;
        }

        animator.SetTrigger("Dash");
        dashTrail.Play(true);
        dashSmoke.Play(true);

        // Restarting a dash stops the running counter so two coroutines never push the controller
        // at once.
        if(dashCounter != null) {
            StopCoroutine(dashCounter);
        }

        dashCounter = StartCoroutine(DashCounter());
    }

    /// <summary>
    /// For dashDuration seconds it moves forward at dashBoost plus moveSpeed, which with the
    /// defaults is 13 units per second for 0.25 s, about 3.25 units. The particle systems stop
    /// emitting 0.4 s after the dash ends.
    /// </summary>
    IEnumerator DashCounter() {

        float time = 0.0f;
        isDashing = true;

        foreach (TrailRenderer trailRenderer in trailRenderers) {
            trailRenderer.enabled = true;
        }

        while (time < dashDuration) {
            Controller.SimpleMove(transform.forward * (dashBoost + moveSpeed));
            time += Time.deltaTime;
            yield return null;
        }

        isDashing = false;
        timestamp = 0;

        foreach (TrailRenderer trailRenderer in trailRenderers) {
            trailRenderer.enabled = false;
        }

        time = 0.0f;

        LeanTween.delayedCall(0.4f, () => {
            dashTrail.Stop(true, ParticleSystemStopBehavior.StopEmitting);
            dashSmoke.Stop(true, ParticleSystemStopBehavior.StopEmitting);
        });
    }
    #endregion

    /// <summary>
    /// Read by MoveTowardsTarget so a scripted move stops once the object is being destroyed.
    /// </summary>
    private void OnDestroy() {
        m_isDestroyed = true;
    }

    /// <summary>
    /// Moves along the straight line to target at moveSpeed until the accumulated displacement is
    /// as long as the starting offset, then snaps X and Z onto the target. A target 4 units away at
    /// speed 8 takes about 0.5 s.
    /// </summary>
    public IEnumerator MoveTowardsTarget(Vector3 target) {
        if(m_isDestroyed == false) {
            var offset = target - transform.position;
            var distanceTravelled = Vector3.zero;
            var prevPos = transform.position;

            animator.SetBool("IsMoving", true);

            do {
                if (m_isDestroyed) {
                    break;
                }

                var moveDir = offset.normalized * moveSpeed;
                GetComponent<CharacterController>().SimpleMove(moveDir);

                // Displacement is summed from actual positions, so collisions that slow the
                // controller lengthen the loop instead of ending it early.
                distanceTravelled += transform.position - prevPos;
                prevPos = transform.position;

                var lookDir = new Vector3(target.x, transform.position.y, target.z);
                transform.LookAt(lookDir);

                yield return null;
            } while (distanceTravelled.magnitude < offset.magnitude);

            if (m_isDestroyed == false) {
                transform.position = new Vector3(target.x, transform.position.y, target.z);
                animator.SetBool("IsMoving", false);
            }
        } else {
            yield return null;
        }

        yield break;
    }
}
