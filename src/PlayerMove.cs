/*
 * The move state. Each frame it faces the player along its last horizontal velocity and moves it
 * at moveSpeed along the camera's right and up axes, flattened to the ground. It then clamps the
 * player inside the controller's bounds when bounds are set. Entry and exit set and clear
 * IsMoving.
 */
using UnityEngine;

public class PlayerMove : State
{
    [SerializeField]
    private float moveSpeed;

    public override void Enter(StateMachine stateController)
    {
        PlayerController player = stateController.Owner.GetComponent<PlayerController>();
        player.Animator.SetBool("IsMoving", true);
    }

    public override void Execute(StateMachine stateController)
    {
        PlayerController player = stateController.Owner.GetComponent<PlayerController>();

        CharacterController playerController = player.Controller;
        Camera camera = player.Camera;
        MovementBounds bounds = player.Bounds;

        // The velocity comes from the previous move, so facing lags input by one frame.
        Vector3 playerPredictPosition = player.transform.position + new Vector3(playerController.velocity.x, 0, playerController.velocity.z);

        player.transform.LookAt(playerPredictPosition);

        Vector3 transformedHorizontal = camera.transform.right * player.PlayerInput.x;
        Vector3 transformedVertical = camera.transform.up * player.PlayerInput.y;
        // Normalizing makes any stick tilt move at full speed. Because the vector is normalized
        // before y is dropped, any vertical part of camera.up lowers the ground speed below
        // moveSpeed.
        Vector3 translation = (transformedHorizontal + transformedVertical).normalized * moveSpeed;

        playerController.SimpleMove(new Vector3(translation.x, 0, translation.z));

        if (bounds)
        {
            player.transform.position = UnitHelper.ClampToBounds(player.transform.position, bounds);
        }
    }

    public override void Exit(StateMachine stateController)
    {
        PlayerController player = stateController.Owner.GetComponent<PlayerController>();
        player.Animator.SetBool("IsMoving", false);
    }
}
