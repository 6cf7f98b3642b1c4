// Stand-in for the engine's UI event system (UnityEngine.EventSystems): the current EventSystem, pointer event data,
// and the handler interfaces that the host calls on the object it taps or drags.
namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    /// <summary>One pointer's event, in screen pixels: where it is now and where it went down.</summary>
    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem)
        {
        }

        public Vector2 position { get; set; }

        public Vector2 pressPosition { get; set; }
    }

    /// <summary>
    /// The scene's event system. Nothing is drawn, so the host says whether the pointer is over a UI
    /// element by setting pointerOverUI; the game asks through IsPointerOverGameObject.
    /// </summary>
    public class EventSystem : MonoBehaviour
    {
        private static EventSystem s_current;

        /// <summary>Set by the host while the pointer (any finger) is over a UI element.</summary>
        public bool pointerOverUI;

        /// <summary>The enabled event system; one is made on first use if the scene has none.</summary>
        public static EventSystem current
        {
            get
            {
                if (s_current == null)
                {
                    s_current = new GameObject("EventSystem").AddComponent<EventSystem>();
                }
                return s_current;
            }
        }

        private void OnEnable()
        {
            s_current = this;
        }

        public bool IsPointerOverGameObject()
        {
            return pointerOverUI;
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            return pointerOverUI;
        }
    }
}
