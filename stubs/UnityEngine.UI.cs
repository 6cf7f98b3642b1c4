// Stand-in for the engine's UI (UnityEngine.UI, and Canvas, CanvasGroup and Sprite of UnityEngine): components that keep
// their state (text, colour and alpha, sprite, fill, interactable, value, listeners) and draw nothing.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>A picture from the art; here a blank placeholder that has a name.</summary>
    public class Sprite : Object
    {
    }

    /// <summary>The root of a UI tree. Nothing is scaled: one canvas unit is one screen pixel.</summary>
    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }

        public float scaleFactor => 1f;
    }

    /// <summary>Fades a UI tree as a whole: alpha in 0..1.</summary>
    public class CanvasGroup : Behaviour
    {
        [SerializeField]
        private float m_alpha = 1f;

        public float alpha
        {
            get { return m_alpha; }
            set { m_alpha = Mathf.Clamp01(value); }
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// Something visible on a canvas: a colour whose alpha is its opacity. CrossFadeAlpha moves that
    /// alpha to a target over a time, frame by frame, while the graphic is active and enabled.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : MonoBehaviour
    {
        [SerializeField]
        private Color m_color = Color.white;

        private bool m_fading;
        private float m_fadeFrom;
        private float m_fadeTo;
        private float m_fadeDuration;
        private float m_fadeElapsed;
        private bool m_fadeIgnoreTimeScale;

        public Color color
        {
            get { return m_color; }
            set { m_color = value; }
        }

        public RectTransform rectTransform => GetComponent<RectTransform>();

        /// <summary>Fades the alpha to alpha over duration seconds (unscaled time if ignoreTimeScale); 0 sets it at once.</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            m_fading = false;
            if (duration <= 0f)
            {
                SetAlpha(alpha);
                return;
            }
            m_fading = true;
            m_fadeFrom = m_color.a;
            m_fadeTo = alpha;
            m_fadeDuration = duration;
            m_fadeElapsed = 0f;
            m_fadeIgnoreTimeScale = ignoreTimeScale;
        }

        private void Update()
        {
            if (!m_fading)
            {
                return;
            }
            m_fadeElapsed += m_fadeIgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
            float t = Mathf.Clamp01(m_fadeElapsed / m_fadeDuration);
            SetAlpha(m_fadeFrom + (m_fadeTo - m_fadeFrom) * t);
            if (t >= 1f)
            {
                m_fading = false;
            }
        }

        private void SetAlpha(float alpha)
        {
            Color c = m_color;
            c.a = alpha;
            m_color = c;
        }
    }

    /// <summary>A sprite on a canvas; fillAmount (0..1) is how much of a filled bar shows.</summary>
    public class Image : Graphic
    {
        [SerializeField]
        private Sprite m_sprite;

        [SerializeField]
        private float m_fillAmount = 1f;

        public Sprite sprite
        {
            get { return m_sprite; }
            set { m_sprite = value; }
        }

        public float fillAmount
        {
            get { return m_fillAmount; }
            set { m_fillAmount = Mathf.Clamp01(value); }
        }
    }

    /// <summary>The engine's plain UI text.</summary>
    public class Text : Graphic
    {
        [SerializeField]
        private string m_text = "";

        public string text
        {
            get { return m_text; }
            set { m_text = value ?? ""; }
        }
    }

    /// <summary>A button: a click the host delivers calls onClick while the button is interactable, active and enabled.</summary>
    public class Button : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField]
        private bool m_interactable = true;

        private readonly UnityEvent m_onClick = new UnityEvent();

        public bool interactable
        {
            get { return m_interactable; }
            set { m_interactable = value; }
        }

        public UnityEvent onClick => m_onClick;

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (m_interactable && enabled && gameObject.activeInHierarchy)
            {
                m_onClick.Invoke();
            }
        }
    }

    /// <summary>A slider whose value runs from 0 to 1; a change of value calls onValueChanged with the new value.</summary>
    public class Slider : MonoBehaviour
    {
        [SerializeField]
        private float m_value;

        private readonly UnityEvent<float> m_onValueChanged = new UnityEvent<float>();

        public float value
        {
            get { return m_value; }
            set
            {
                float v = Mathf.Clamp01(value);
                if (v == m_value)
                {
                    return;
                }
                m_value = v;
                m_onValueChanged.Invoke(v);
            }
        }

        public UnityEvent<float> onValueChanged => m_onValueChanged;
    }

    /// <summary>
    /// A scroll view. verticalNormalizedPosition is where the content stands: 1 at the top, 0 at the
    /// bottom, beyond either end while it is out of its range.
    /// </summary>
    public class ScrollRect : MonoBehaviour
    {
        public enum MovementType
        {
            Unrestricted,
            Elastic,
        }

        [SerializeField]
        private MovementType m_movementType = MovementType.Elastic;

        [SerializeField]
        private float m_verticalNormalizedPosition = 1f;

        public MovementType movementType
        {
            get { return m_movementType; }
            set { m_movementType = value; }
        }

        public float verticalNormalizedPosition
        {
            get { return m_verticalNormalizedPosition; }
            set { m_verticalNormalizedPosition = value; }
        }
    }

    /// <summary>Sizes its object to its content when enabled; here only its enabled state is kept.</summary>
    public class ContentSizeFitter : MonoBehaviour
    {
    }
}

namespace UnityEngine.UIElements
{
    // src/Inventory.cs imports this engine namespace and uses nothing from it; a namespace is only seen
    // across assemblies when it holds a type, so it holds this one, hidden.
    internal static class NamespaceMarker
    {
    }
}
