// Stand-in for the UI Extensions scroll snaps (namespace UnityEngine.UI.Extensions): horizontal and vertical page snaps.
// The pages are the children of the snap's own object, in order. A page change is at once for CurrentPage; the
// content then glides there over the next frames, and the snap reports that it is scrolling until it has arrived.
using UnityEngine;

namespace UnityEngine.UI.Extensions
{
    public abstract class ScrollSnapBase : MonoBehaviour
    {
        // How fast the content glides from page to page.
        private const float PagesPerSecond = 4f;

        // The page shown; set it before the first frame to choose the starting page.
        [SerializeField]
        private int m_currentPage;

        // Where the content stands, in pages (1.5 is halfway between pages 1 and 2).
        private float m_position;

        private bool m_scrolling;

        public int CurrentPage => m_currentPage;

        /// <summary>The pages, first to last.</summary>
        public GameObject[] ChildObjects
        {
            get
            {
                var pages = new GameObject[transform.childCount];
                for (int i = 0; i < pages.Length; i++)
                {
                    pages[i] = transform.GetChild(i).gameObject;
                }
                return pages;
            }
        }

        protected float Position => m_position;

        protected bool Scrolling => m_scrolling;

        /// <summary>Goes to the page of that index; a page that does not exist is ignored.</summary>
        public void ChangePage(int page)
        {
            if (page < 0 || page >= transform.childCount)
            {
                return;
            }
            m_currentPage = page;
            m_scrolling = m_position != page;
        }

        private void Start()
        {
            m_position = m_currentPage;
            m_scrolling = false;
        }

        private void Update()
        {
            if (!m_scrolling)
            {
                return;
            }
            // The frame after arriving still counts as scrolling, so that whoever follows the
            // content sees it standing on the page.
            if (m_position == m_currentPage)
            {
                m_scrolling = false;
                return;
            }
            float step = PagesPerSecond * Time.unscaledDeltaTime;
            float gap = m_currentPage - m_position;
            m_position = Mathf.Abs(gap) <= step ? m_currentPage : m_position + (gap > 0f ? step : -step);
        }
    }

    public class HorizontalScrollSnap : ScrollSnapBase
    {
        /// <summary>
        /// Where the content stands, mapped from the first page (1) through the middle (0) to the
        /// last page (-1); 0 while there is only one page.
        /// </summary>
        public float normalizeSpeed
        {
            get
            {
                int count = transform.childCount;
                return count <= 1 ? 0f : 1f - 2f * Position / (count - 1);
            }
        }

        public void GoToScreen(int screenIndex)
        {
            ChangePage(screenIndex);
        }

        public bool isScrolling()
        {
            return Scrolling;
        }
    }

    public class VerticalScrollSnap : ScrollSnapBase
    {
        /// <summary>Adds a page at the end.</summary>
        public void AddChild(GameObject page)
        {
            page.transform.SetParent(transform, false);
        }
    }
}
