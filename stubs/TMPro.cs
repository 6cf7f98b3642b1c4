// Stand-in for TextMesh Pro (namespace TMPro): text components holding text, colour and alpha; input fields; dropdowns.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>A text on a canvas: its string, and its colour whose alpha is also reachable as alpha.</summary>
    public class TMP_Text : Graphic
    {
        [SerializeField]
        private string m_text = "";

        public string text
        {
            get { return m_text; }
            set { m_text = value ?? ""; }
        }

        public float alpha
        {
            get { return color.a; }
            set
            {
                Color c = color;
                c.a = value;
                color = c;
            }
        }

        public void SetText(string sourceText)
        {
            text = sourceText;
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    /// <summary>A one-line text box; characterValidation says what the player may type into it.</summary>
    public class TMP_InputField : MonoBehaviour
    {
        public enum CharacterValidation
        {
            None,
            EmailAddress,
        }

        [SerializeField]
        private string m_text = "";

        [SerializeField]
        private CharacterValidation m_characterValidation;

        public string text
        {
            get { return m_text; }
            set { m_text = value ?? ""; }
        }

        public CharacterValidation characterValidation
        {
            get { return m_characterValidation; }
            set { m_characterValidation = value; }
        }
    }

    /// <summary>A drop-down list; the game only holds a reference to one.</summary>
    public class TMP_Dropdown : MonoBehaviour
    {
    }

    public static class TMPro_ExtensionMethods
    {
        /// <summary>The characters as a string, up to the first '\0' if the buffer has one.</summary>
        public static string ArrayToString(this char[] chars)
        {
            int end = System.Array.IndexOf(chars, '\0');
            return end < 0 ? new string(chars) : new string(chars, 0, end);
        }
    }
}
