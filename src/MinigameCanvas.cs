/*
 * A tutorial overlay for the minigame. On enable it makes the dimmer, instructions, arrows and
 * hand transparent. If GameConfig.IS_FIRST_TIME_MINIGAME is set, it then dims the background,
 * starts looping arrow and hand animations, and fades the rest in after 0.3 s. Every tween ignores
 * time scale, so it runs whatever Time.timeScale is. A directional swipe, or a click on the dimmer
 * button, tweens Time.timeScale back to GameConfig.GAME_TIME_SCALE over 0.5 s and hides all
 * canvases.
 */
using UnityEngine;
using UnityEngine.UI;

public class MinigameCanvas : MenuCanvas
{
	/* ------------------------------------ Editable variable start ------------------------------------ */ 

	[Header("[Animation]")]
	[SerializeField]
	private float arrowMoveDuration = 1f;
	[SerializeField]
	private float arrowMoveDistance = 5f;
	/// <summary>
	/// Vertical travel of each hand swipe; AnimateHand flips its sign on every cycle.
	/// </summary>
	[SerializeField]
	private float handDistance = 35f;

	[SerializeField]
	private Image upArrow;
	[SerializeField]
	private Image downArrow;
	[SerializeField]
	private Image hand;

	/// <summary>
	/// Target alpha that backgroundDimmer fades to.
	/// </summary>
	[Range(0f, 1f)]
	[SerializeField]
	private float dimValue = 0.4f;

	[SerializeField]
	private Image backgroundDimmer;
	[SerializeField]
	private Text instructions;

	/* ------------------------------------ Editable variable end -------------------------------------- */ 

	private SwipeReader swipeReader;

	// Start is called before the first frame update
	void Start()
	{
		// Looked up once here and used in every Update, so a SwipeReader must be in the scene when
		// this canvas starts.
		swipeReader = FindObjectOfType<SwipeReader>();
	  }

	// OnEnable is called before Start
	private void OnEnable() {
		// Everything starts invisible, so nothing of the tutorial shows when the first-time flag
		// is off.
		SetAlpha(backgroundDimmer, 0f);
		SetAlpha(instructions, 0f);
		SetAlpha(upArrow, 0f);
		SetAlpha(downArrow, 0f);
		SetAlpha(hand, 0f);

		if (GameConfig.IS_FIRST_TIME_MINIGAME) {
			AnimateArrow(upArrow, upArrow.rectTransform.localPosition, true);
			AnimateArrow(downArrow, downArrow.rectTransform.localPosition, false);
			AnimateHand(handDistance, hand.rectTransform.localPosition);

			// Cancels tweens tagged with this object, such as a FadeInElements call still pending
			// from an earlier enable, before scheduling a new one.
			LeanTween.cancel(this.gameObject);
			LeanTween.alpha(backgroundDimmer.rectTransform, dimValue, 0.2f).setIgnoreTimeScale(true);
			// The 0.3 s delay lets the 0.2 s dim finish before the instructions and arrows appear.
			LeanTween.delayedCall(this.gameObject, 0.3f, FadeInElements).setIgnoreTimeScale(true);
		}

		// Turns the child button back on, since a dimmer click turns it off.
		GetComponentInChildren<MButton>().IsInteractable = true;
	}

	// Update is called once per frame
	void Update()
	{
		if (swipeReader.DetectDirectionalSwipe() != null) {
			// Ignoring time scale keeps the ramp from being slowed by the very scale it is
			// changing.
			LeanTween.value(Time.timeScale, GameConfig.GAME_TIME_SCALE, 0.5f)
				.setOnUpdate((float value) => Time.timeScale = value)
				.setIgnoreTimeScale(true);

			Singleton<MenuMgr>.Instance.HideAllCanvas();
		}
	}

	public override void OnButtonClick(string name)
	{
		base.OnButtonClick(name);
        // This path first cancels this object's tweens and tags the new ramp with it. It then
        // makes the child button non-interactable, searching inactive children too, until OnEnable
        // turns it back on.
        if (name.Contains("BackgroundDim")) {
			LeanTween.cancel(this.gameObject);
			LeanTween.value(this.gameObject, Time.timeScale, GameConfig.GAME_TIME_SCALE, 0.5f)
				.setOnUpdate((float value) => Time.timeScale = value)
				.setIgnoreTimeScale(true);

			Singleton<MenuMgr>.Instance.HideAllCanvas();
			GetComponentInChildren<MButton>(true).IsInteractable = false;
		}
	}

	private void FadeInElements() {
		LeanTween.alphaText(instructions.rectTransform, 1f, 0.2f).setIgnoreTimeScale(true);
		LeanTween.alpha(upArrow.rectTransform, 1f, 0.2f).setIgnoreTimeScale(true);
		LeanTween.alpha(downArrow.rectTransform, 1f, 0.2f).setIgnoreTimeScale(true);
		LeanTween.alpha(hand.rectTransform, 1f, 0.2f).setIgnoreTimeScale(true);
	}

	/// <summary>
	/// Moves the arrow by plus or minus arrowMoveDistance from its current local Y and loops. For
	/// example, at y 100 with distance 5, the up arrow swings between 100 and 105 and the down
	/// arrow between 100 and 95.
	/// </summary>
	private void AnimateArrow(Image arrow, Vector3 startPos, bool up) {
		float direction = up ? arrowMoveDistance : -arrowMoveDistance;
		LeanTween.moveLocalY(arrow.gameObject, arrow.rectTransform.localPosition.y + direction, arrowMoveDuration)
			.setEase(LeanTweenType.easeInOutCubic)
			.setLoopPingPong()
			.setIgnoreTimeScale(true);
	}

	/// <summary>
	/// Each cycle puts the hand back at startPos, opaque and at 1.5x scale. It shrinks to 1x in 0.2
	/// s while moving by distance over 0.7 s. After 1 s it fades to 0.001 alpha over 0.3 s, then
	/// calls itself with the distance negated. With 35, it goes up 35, then down 35, from the same
	/// start each time.
	/// </summary>
	private void AnimateHand(float distance, Vector3 startPos) {
		hand.rectTransform.localScale = Vector3.one * 1.5f;
		hand.rectTransform.localPosition = startPos;
		SetAlpha(hand, 1f);

		LeanTween.scale(hand.rectTransform, Vector2.one, 0.2f).setIgnoreTimeScale(true);
		LeanTween.moveY(hand.rectTransform, startPos.y + distance, 0.7f).setIgnoreTimeScale(true);
		LeanTween.alpha(hand.rectTransform, 0.001f, 0.3f).setDelay(1f).setOnComplete(() =>
			AnimateHand(-distance, startPos)
		).setIgnoreTimeScale(true);
	}

	/// <summary>
	/// Graphic.color is a struct property, so the color is copied, its alpha changed and the copy
	/// written back.
	/// </summary>
	public static void SetAlpha(Graphic graphic, float to) {
		Color color = graphic.color;
		color.a = to;
		graphic.color = color;
	}
}
