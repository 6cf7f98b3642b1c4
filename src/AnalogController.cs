using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Floating joystick: a press moves the whole stick to the touch point, dragging moves the handle
/// within radius, and AnalogInput holds the direction with each axis in [-1, 1].
/// </summary>
public class AnalogController : MonoBehaviour
{
    /// <summary>
    /// Static so any script can read input without a reference; if several instances exist, the
    /// last writer wins.
    /// </summary>
    public static Vector2 AnalogInput { get; private set; }

    private Image handle;
    [SerializeField]
    private Canvas canvas;
    [SerializeField]
    private Image analogArea;
    [SerializeField]
    private AnalogHandle analogHandle;
    [SerializeField]
    private AnalogTouchArea analogTouchArea;
    [SerializeField]
    private RectTransform analogRect;
    [SerializeField]
    private Vector3 analogPos;
    [SerializeField]
    private Image analogClampArea;

    [SerializeField]
    private float radius;

    private void Awake()
    {
        // Awake runs before OnEnable, so handle is ready when OnEnable resets its position.
        handle = analogHandle.GetComponent<Image>();

        analogHandle.Dragging += OnDrag;
        analogHandle.EndedDrag += OnEndDrag;
        analogTouchArea.Dragging += OnDrag;
        analogTouchArea.EndedDrag += OnEndDrag;
        // Only the touch area repositions the stick on press; the handle only reports drags and
        // releases.
        analogTouchArea.StartDrag += OnSetPosition;
    }

    private void OnEnable()
    {
        // Clears stale input when the object is re-enabled mid-drag, since no end-drag event
        // arrives while disabled.
        handle.rectTransform.localPosition = Vector2.zero;
        AnalogInput = Vector2.zero;
    }

    private void Start()
    {
        // Define the analog stick radius by dividing the image's width by two
        radius = analogArea.rectTransform.rect.width * canvas.scaleFactor / 2f;
        // Get the position of the analog stick
        analogPos = analogRect.localPosition;
    }

    // A function that normalizes the values
    // We have to do this because we are using scaled values according to the canvas
    // Usual normalization is out of the question, because we are clamping the magnitude
    private float Normalize(float input, float max, float min)
    {
        // Maps [min, max] onto [-1, 1]; with min = 100 and max = 300, an input of 250 gives (250 -
        // 200) / 100 = 0.5.
        float average = (min + max) / 2f;
        float range = (max - min) / 2;
        float normalizedInput = (input - average) / range;
        return normalizedInput;
    }

    // Floating Joystick
    // Sets the position of the Joystick
    // We clamp it so that the Joystick will remain inside the screen even
    // when the touch is near the edge
    private void OnSetPosition(PointerEventData eventData)
    {
        // Cancels the pending reset from OnEndDrag so it cannot snap the stick back after a new
        // press.
        LeanTween.cancel(gameObject);
        transform.position = eventData.pressPosition;
        // The bounds span the full rect size on each side of the clamp area's position, not half
        // of it.
        float minX = analogClampArea.transform.position.x - analogClampArea.rectTransform.rect.size.x;
        float maxX = analogClampArea.transform.position.x + analogClampArea.rectTransform.rect.size.x;
        float minY = analogClampArea.transform.position.y - analogClampArea.rectTransform.rect.size.y;
        float maxY = analogClampArea.transform.position.y + analogClampArea.rectTransform.rect.size.y;
        // Clamping happens after the move, so a press near the screen edge still places the stick
        // inside the clamp area.
        transform.position = new Vector2(Mathf.Clamp(transform.position.x, minX, maxX), Mathf.Clamp(transform.position.y, minY, maxY));
    }


    // Functions to be called for the on drag events
    private void OnDrag(PointerEventData data)
    {
        // A drag can begin before the delayed reset fires; cancelling keeps the stick where the
        // player is touching.
        LeanTween.cancel(gameObject);
        //Get the pointer position
        Vector2 pos = data.position;
        //Get the Analog Background position
        Vector2 dir = analogArea.rectTransform.position;

        // Get the direction pointer position will translate to a direction from the 
        //center of the Analog Background
        dir = pos - dir;
        //Clamp the magnitude
        dir = Vector2.ClampMagnitude(dir, radius);

        //Set the pointer's position to the clamped direction
        pos = dir + (Vector2)analogArea.rectTransform.position;
        // The handle follows the finger but never leaves the circle of radius around the
        // background centre.
        handle.rectTransform.position = pos;

        //Start fading the analog to be visible
        analogArea.GetComponent<Image>().CrossFadeAlpha(1, 0.3f, true);
        analogHandle.GetComponent<Image>().CrossFadeAlpha(1, 0.3f, true);

        //Normalize the values to [-1, 1]
        float x = Normalize(pos.x, analogArea.rectTransform.position.x + radius, analogArea.rectTransform.position.x - radius);
        // Since pos is clamped to radius around the centre, each axis stays in [-1, 1]; a diagonal
        // at full reach gives about (0.707, 0.707), not (1, 1).
        float y = Normalize(pos.y, analogArea.rectTransform.position.y + radius, analogArea.rectTransform.position.y - radius);


        AnalogInput = new Vector2() { x = x, y = y };
    }

    private void OnEndDrag(PointerEventData data)
    {
        // Both the handle and the touch area call this on pointer up and on end drag, so it can
        // run twice per release; each call restarts the reset timer.
        LeanTween.cancel(gameObject);
        //Reset the positions
        handle.rectTransform.localPosition = Vector2.zero;
        AnalogInput = Vector2.zero;
        //Start fading
        analogArea.GetComponent<Image>().CrossFadeAlpha(0.2f, 0.3f, true);
        analogHandle.GetComponent<Image>().CrossFadeAlpha(0.2f, 0.3f, true);

        // The stick returns to its resting spot only after the 0.3 second fade, so the jump is not
        // visible.
        LeanTween.delayedCall(gameObject,0.3f,()=> 
        {
            analogArea.GetComponent<Image>().rectTransform.localPosition = analogPos;
            analogHandle.GetComponent<Image>().rectTransform.localPosition = Vector3.zero;
        });
    }
}
