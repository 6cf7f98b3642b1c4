/*
 * Runs a lane-running minigame on the current tile. StartMiniGame raises MinigameStarted, takes
 * the player from GameController, copies the tile's starting lanes and hooks the finish line and
 * an animation event, then PreGameSequence walks the player to the nearest lane. After that,
 * Update moves the player along moveDirection each frame and turns swipes into lane changes
 * tweened along z. The finish line calls EndOfMiniGame, which clears minigameStarted (this stops
 * both Update and the camera follow) and either walks the player back to the tile's default spot
 * or ends at once on main menu or restart. Both paths raise MinigameEnded, and ResetMinigame
 * forces that same end path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RaltaTix.Minigame;
using Tutorial;
using UnityEngine;

namespace RaltaTix.Minigame
{
    public class Minigame : MonoBehaviour
    {
        #region  EVENTS
        public event Action MinigameStarted;
        public event Action MinigameEnded;
        #endregion

        /// <summary>
        /// Rebuilt from the tile's StartingLanes on each start; list order is lane order, so
        /// laneIndex 0 is the lane reached by swiping up or left.
        /// </summary>
        public List<Transform> Lanes { get; private set; }

        [SerializeField] AnimationEventHelper stopEvent;
        [SerializeField] SwipeReader swipeReader;
        [SerializeField] Camera camera;

        //Move Direction and Switch Rotation
        int laneIndex = -1;
        /// <summary>
        /// The player runs along +x, which is why MovePlayer holds their yaw at 90 degrees when no
        /// lane switch is under way.
        /// </summary>
        Vector3 moveDirection = Vector3.right;

        //Velocity for the Camera
        Vector3 cVelocity;

        #region  Life Cycle Checkers
        /// <summary>
        /// Set true only once the player has reached the start lane, and cleared by EndOfMiniGame;
        /// it gates Update and the CameraFollowPlayer loop.
        /// </summary>
        bool minigameStarted;
        #endregion

        #region  Movement Variables
        bool isSwitchingLane;
        /// <summary>
        /// Id of the running lane tween, so a new swipe can cancel it before starting another; null
        /// until the first switch.
        /// </summary>
        int? moveZTweenID;
        #endregion

        #region  Player
        [Header("[Player Settings]")]
        [SerializeField] float moveSpeed = 5f;
        /// <summary>
        /// Cleared by StopRunning through the animation event; while false, Update neither moves
        /// the player nor reads swipes.
        /// </summary>
        [SerializeField] bool isMoving = true;
        GameObject player;
        #endregion

        #region  Coroutines
        Coroutine coroutine;
        #endregion

        #region  Switching Lane
        [SerializeField] float switchLaneTime = 0.3f;
        [SerializeField] float switchRotationTime = 0.1f;
        /// <summary>
        /// Degrees taken from or added to the current yaw while sidestepping, e.g. yaw 90 with 40
        /// gives 50 for a move toward lower lanes.
        /// </summary>
        [SerializeField, Range(0, 90)] float switchLookAngle = 40f;
        [SerializeField] float SidestepAnimationMultiplier = 2.5f;
        #endregion

        #region  Camera Params
        [SerializeField] float laneLength = 25f;
        /// <summary>
        /// Added to the player's x and y only; the camera keeps its own z. A player at (10, 0)
        /// gives a camera target of (11, 8).
        /// </summary>
        [SerializeField] Vector2 cameraOffset = new Vector2(1f, 8f);
        [SerializeField] float smoothTime = 0.2f;
        #endregion

        #region  Tutorial Variables
        /// <summary>
        /// Holds MovePlayerToStart so ResetMinigame can stop it before it sets minigameStarted.
        /// </summary>
        Coroutine m_coroutineToReset;
        #endregion

        #region  Public Getter Variables

        public float LaneLength { get { return laneLength; } }
        #endregion 

        /// <summary>
        /// Movement runs before the swipe is read, so a swipe's lane change takes effect from the
        /// next frame's move.
        /// </summary>
        void Update()
        {
            if (!minigameStarted) { return; }
            if (!isMoving) { return; }

            MovePlayer();
            SwitchLane(swipeReader.DetectDirectionalSwipe());
        }

        public void ResumeRunning()
        {
            isMoving = true;
        }
        public void StopRunning()
        {
            isMoving = false;
        }

        /// <summary>
        /// Needs the current tile to expose minigame points; the lane list and finish line both
        /// come from there.
        /// </summary>
        public void StartMiniGame()
        {
            MinigameStarted();
            player = GameController.Instance.Player;

            // Lifts the player's movement bounds for the run; ProceedingToNextTile turns the
            // tile's bounds back on after the walk back.
            player.GetComponent<Movement>().Bounds = null;
            TileMgr.Instance.CurrentTile.GetMinigamePoints().MinigameFinishLine.TriggerEntered += (c) => EndOfMiniGame();
            // Replaces the serialized helper with the player's own; StopRunning is unhooked from
            // it in EndOfMiniGame.
            stopEvent = player.GetComponentInChildren<AnimationEventHelper>();
            stopEvent.AnimationKeyed += StopRunning;
            Lanes = new List<Transform>();

            foreach (Transform lane in TileMgr.Instance.CurrentTile.GetMinigamePoints().StartingLanes)
            {
                Lanes.Add(lane);
            }

            GameManager.Instance.GameType = GameMode.Minigame;

            //Pre-game sequence
            StartCoroutine(PreGameSequence());
        }

        /// <summary>
        /// Camera follow starts only after the walk to the lane finishes, because
        /// CameraFollowPlayer loops while minigameStarted and that flag is set at the end of
        /// MovePlayerToStart; started earlier, the loop would exit on its first check.
        /// </summary>
        IEnumerator PreGameSequence()
        {
            MenuMgr.Instance.HideAllCanvas(true, 0.5f);

            m_coroutineToReset = StartCoroutine(MovePlayerToStart());
            yield return m_coroutineToReset;

            StartCoroutine(CameraFollowPlayer());

        }

        #region Get player to the nearest lane
        /// <summary>
        /// Keeps the player's own height and moves them to the nearest lane's x and z, then shows
        /// the tutorial on a first tutorial run before allowing play.
        /// </summary>
        IEnumerator MovePlayerToStart()
        {
            Vector3 nearestLane = GetNearestLaneFromPlayer();
            Vector3 pos = new Vector3(nearestLane.x, player.transform.position.y, nearestLane.z);

            yield return StartCoroutine(player.GetComponent<Movement>().MoveTowardsTarget(pos));

            if (GameConfig.IS_FIRST_TIME_MINIGAME && GameConfig.IS_TUTORIAL)
            {
                ShowTutorial();
            }

            minigameStarted = true;
        }

        /// <summary>
        /// Returns the closest lane's position and, as a side effect, sets laneIndex to it. The
        /// first lane seeds the search and a later lane wins only when strictly closer, so ties
        /// keep the lower index. With an empty list, lane stays null and the cast throws.
        /// </summary>
        Vector3 GetNearestLaneFromPlayer()
        {
            Vector3? lane = null;
            Vector3 playerPos = player.transform.position;
            foreach (var item in Lanes.Select((v, i) => new { Value = v, Index = i }))
            {
                if (!lane.HasValue)
                {
                    lane = item.Value.position;
                    laneIndex = item.Index;
                    continue;
                }

                if (Vector3.Distance(playerPos, item.Value.position) < Vector3.Distance(lane.Value, playerPos))
                {
                    lane = item.Value.position;
                    laneIndex = item.Index;
                }
            }
            return (Vector3)lane;
        }


        #endregion
        /// <summary>
        /// SmoothDamp carries cVelocity across frames through the ref field, so the camera eases
        /// toward the offset target instead of snapping.
        /// </summary>
        IEnumerator CameraFollowPlayer()
        {
            while (minigameStarted)
            {
                Vector2 target = (Vector2)player.transform.position + cameraOffset;
                Vector3 targetPos = new Vector3(target.x, target.y, camera.transform.position.z);
                camera.transform.position = Vector3.SmoothDamp(camera.transform.position, targetPos, ref cVelocity, smoothTime);
                yield return null;
            }
        }

        /// <summary>
        /// Linear move over duration seconds from wherever the camera is when this starts,
        /// advancing by frame time.
        /// </summary>
        IEnumerator MoveCamera(Vector3 endPos, float duration)
        {
            float t = 0f;
            Vector3 startingPos = camera.transform.position;

            while (t <= duration)
            {
                camera.transform.position = Vector3.Lerp(startingPos, endPos, (t / duration));
                t += Time.deltaTime;
                yield return null;
            }
        }

        /// <summary>
        /// SimpleMove takes a velocity in units per second and applies gravity itself, so no
        /// Time.deltaTime scaling is needed here.
        /// </summary>
        void MovePlayer()
        {
            Movement playerMovement = player.GetComponent<Movement>();
            playerMovement.Controller.SimpleMove(moveDirection * moveSpeed);

            // Skipped during a switch so the sidestep look angle from the tween isn't overwritten
            // each frame.
            if (!isSwitchingLane)
            {
                Quaternion playerRot = playerMovement.transform.rotation;
                playerRot.eulerAngles = new Vector3(0f, 90f, 0f);
                playerMovement.transform.rotation = playerRot;
            }

            playerMovement.Animator.SetBool("IsMoving", true);
        }

        public void ShowTutorial()
        {
            // Eases timeScale from 1 to 0 over half a second; setIgnoreTimeScale lets the tween
            // itself keep running while game time stops.
            LeanTween.value(1f, 0f, 0.5f).setOnUpdate((float value) => Time.timeScale = value).setIgnoreTimeScale(true);
            MenuMgr.Instance.ShowCanvas(MenuCanvasType.MINIGAME_CANVAS);
            GameConfig.IS_FIRST_TIME_MINIGAME = false;
        }

        #region   Switching Lane
        /// <summary>
        /// Up or Left moves toward index 0 and Down or Right toward the last lane. At an edge the
        /// index is clamped and the method returns before any animation or tween. For example, with
        /// 3 lanes at index 2, a Right swipe keeps index 2 and does nothing.
        /// </summary>
        void SwitchLane(SwipeReader.SwipeDirection? swipeDirection)
        {
            if (swipeDirection == null) { return; }
            float angle = 0;

            if ((swipeDirection == SwipeReader.SwipeDirection.Up && swipeDirection != null) || (swipeDirection == SwipeReader.SwipeDirection.Left && swipeDirection != null))
            {
                angle = player.transform.eulerAngles.y - switchLookAngle;
                if (laneIndex > 0)
                {
                    laneIndex--;
                }
                else
                {
                    laneIndex = 0;
                    return;
                }
            }
            else if ((swipeDirection == SwipeReader.SwipeDirection.Down && swipeDirection != null) || (swipeDirection == SwipeReader.SwipeDirection.Right && swipeDirection != null))
            {
                angle = player.transform.eulerAngles.y + switchLookAngle;
                if (laneIndex < Lanes.Count - 1)
                {
                    laneIndex++;
                }
                else
                {
                    laneIndex = Lanes.Count - 1;
                    return;
                }
            }
            Animator playerAnimator = player.GetComponent<Movement>().Animator;
            playerAnimator.SetTrigger("Sidestep");
            playerAnimator.SetFloat("SidestepSpeed", SidestepAnimationMultiplier);

            // Cancels an unfinished lane tween so two moveZ tweens never drive the player at once.
            if (moveZTweenID != null)
            {
                LeanTween.cancel((int)moveZTweenID);
            }

            isSwitchingLane = true;
            // When the move ends, the player turns back to yaw 90 and isSwitchingLane clears, so
            // MovePlayer resumes holding the forward facing.
            moveZTweenID = LeanTween.moveZ(player, Lanes[laneIndex].position.z, switchLaneTime).setOnComplete(() =>
            {
                LeanTween.rotateY(player, 90f, switchRotationTime);
                isSwitchingLane = false;

            }).id;
            LeanTween.rotateY(player, angle, switchRotationTime);

        }

        #endregion
        /// <summary>
        /// Signals TutorialMgr's IsWaitDone when the minigame tutorial step is current, which
        /// completes that step's WaitForWaitDone check.
        /// </summary>
        void EndOfMiniGame()
        {
            if (TutorialMgr.Instance.CurrentTutorialSequence.name == "Tutorial5Minigame")
            {
                TutorialMgr.Instance.IsWaitDone = true;
            }

            if (stopEvent != null)
            {
                stopEvent.AnimationKeyed -= StopRunning;
            }

            minigameStarted = false;

            //If !Main Menu
            if (!GameController.Instance.IsMainMenu && !GameController.Instance.IsRestarting)
            {
                StartCoroutine(ProceedingToNextTile());
            }
            else
            {
                MinigameEnded();
                GameManager.Instance.GameType = GameMode.Encounter;
            }
        }

        /// <summary>
        /// Waits frame by frame while the player exists and is dead; a null or living player breaks
        /// out straight away.
        /// </summary>
        IEnumerator ProceedingToNextTile()
        {
            do
            {
                if (player == null || player.GetComponent<Health>().IsAlive) { break; }
                yield return null;
            }
            while (!player.GetComponent<Health>().IsAlive);

            // A one-second camera move to the tile's default view, skipped while restarting.
            if (!GameController.Instance.IsRestarting) { LeanTween.move(camera.gameObject, TileMgr.Instance.CurrentTile.CameraDefaultPos.position, 1); }
            if (player != null) { yield return player.GetComponent<Movement>().MoveTowardsTarget(TileMgr.Instance.CurrentTile.PlayerDefaultPos.position); }

            //After Moving, restore original bounds

            TileMgr.Instance.CurrentTile.GetPoints().RestrictedBounds.EnableBounds(true);
            TileMgr.Instance.CurrentTile.GetPoints().TileBoundary.SetActiveBoundary(true);

            MinigameEnded();
            GameManager.Instance.GameType = GameMode.Encounter;
        }

        /// <summary>
        /// Stops the pending start walk first so it can't set minigameStarted after the reset, then
        /// runs the normal end path and snaps the camera to the player.
        /// </summary>
        public void ResetMinigame()
        {
            isMoving = true;

            if (m_coroutineToReset != null)
            {
                StopCoroutine(m_coroutineToReset);
            }

            EndOfMiniGame();

            //Set Camera back to To the Player
            if (player != null)
            {
                Vector2 target = (Vector2)player.transform.position + cameraOffset;
                Vector3 targetPos = new Vector3(target.x, target.y, camera.transform.position.z);
                camera.transform.position = targetPos;
            }
            // Cleared only after EndOfMiniGame, which reads both flags to pick the immediate end
            // path.
            GameController.Instance.IsRestarting = false;
            GameController.Instance.IsMainMenu = false;
        }

        void OnDrawGizmos()
        {

        }


    }

}
