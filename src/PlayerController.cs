/*
 * Reads movement and dash input each frame and drives a three-state machine of idle, move and
 * dash. Update gathers analog input, which editor keyboard axes can override. It tracks the Space
 * key and advances the dash cooldown before ticking the machine, so transitions see this frame's
 * input. Transitions are wired in Awake, before the machine is built with idle as its start state.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
  private StateMachine stateMachine;
  [SerializeField]
  private Animator animator;
  [SerializeField]
  private Camera camera;
  [SerializeField]
  private MovementBounds bounds;
  [SerializeField]
  private PlayerIdle idle;
  [SerializeField]
  private PlayerMove move;
  [SerializeField]
  private PlayerDash dash;

  private Rigidbody rigidbody;

  private Vector2 playerInput;

  public CharacterController Controller { get; private set; }

  public MovementBounds Bounds
  {
    get { return bounds; }
    set { bounds = value; }
  }

  public Camera Camera
  {
    get { return camera; }
  }

  public Animator Animator
  {
    get { return animator; }
  }

  public Vector2 PlayerInput
  {
    get { return playerInput; }
  }
  public float DashCooldownTimer { get; set; }

  private void Awake()
  {
    Controller = GetComponent<CharacterController>();
    SetTransitions();

    stateMachine = new StateMachine(this.gameObject, new State[]
    {
      idle,
      move,
      dash
    }, idle);
  }

  private void SetTransitions()
  {
    idle.AddTransition(new Transition(() =>
    {
      return playerInput.magnitude > 0;
    }, move));

    move.AddTransition(new Transition(() =>
    {
      // Needs exactly zero input, so the move state holds until the stick is fully released.
      return playerInput.magnitude == 0;
    }, idle));

    // Dash is reachable only from move, so a player standing still cannot dash.
    move.AddTransition(new Transition(OnDashButtonPressed, dash));

    // A finished dash hands back to move, which goes on to idle if there is no input.
    dash.DashComplete += () => stateMachine.ChangeState(move);
  }

  bool buttonPressed = false;

  private bool OnDashButtonPressed()
  {
    // A dash fires while the button is held and at least one second has passed since the last one.
    return buttonPressed && DashCooldownTimer >= dashCooldown;
  }

  private float dashCooldown = 1f;

  void Update()
  {
    playerInput = new Vector2(AnalogController.AnalogInput.x, AnalogController.AnalogInput.y);

    if (Application.isEditor)
    {
      // A nonzero keyboard axis replaces only that analog component; a zero axis keeps the analog
      // value.
      if (Input.GetAxis("Horizontal") != 0)
      {
        playerInput.x = Input.GetAxis("Horizontal");
      }
      if (Input.GetAxis("Vertical") != 0)
      {
        playerInput.y = Input.GetAxis("Vertical");
      }      
    }   

    // Holding Space keeps buttonPressed true, so a held button dashes again as soon as the
    // cooldown passes while in move.
    if (Input.GetKeyDown(KeyCode.Space))
    {
      buttonPressed = true;
    }
    if (Input.GetKeyUp(KeyCode.Space))
    {
      buttonPressed = false;
    }

    // Keeps growing between dashes until PlayerDash.Enter resets it to 0.
    DashCooldownTimer += Time.deltaTime;

    stateMachine.Update();
  }
}
