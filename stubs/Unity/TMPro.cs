// Stand-in for the TextMesh Pro API (headless), not its code. Texts keep their text; sizes are estimated from it.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum FontStyles { Normal = 0, Bold = 1, Underline = 4 }
    public enum TextAlignmentOptions { TopLeft, TopRight, Left, Center, MidlineLeft, MidlineRight }

    public struct TMP_CharacterInfo
    {
        public char character;
    }

    public class TMP_TextInfo
    {
        public int characterCount;
        public TMP_CharacterInfo[] characterInfo;
    }

    public class TMP_Text : MaskableGraphic
    {
        string m_text = "";
        public virtual string text { get { return m_text; } set { m_text = value; if (UnityEngine.Headless.Host.TextSet != null) UnityEngine.Headless.Host.TextSet(this, value); } }
        public FontStyles fontStyle { get; set; }
        public float fontSize { get; set; } = 36;
        public TextAlignmentOptions alignment { get; set; }
        public bool enableAutoSizing { get; set; }
        public bool enableWordWrapping { get; set; } = true;
        public float paragraphSpacing { get; set; }
        public float characterSpacing { get; set; }
        public float lineSpacing { get; set; }
        public float alpha { get { return color.a; } set { Color c = color; c.a = value; color = c; } }

        // Rich-text tags are not shown, so they are not measured.
        static string Shown(string s) { return Regex.Replace(s ?? "", "<[^>]*>", ""); }
        public TMP_TextInfo GetTextInfo(string text)
        {
            string s = Shown(text);
            return new TMP_TextInfo { characterCount = s.Length, characterInfo = s.Select(ch => new TMP_CharacterInfo { character = ch }).ToArray() };
        }
        public TMP_TextInfo textInfo { get { return GetTextInfo(text); } }
        /// <summary>
        /// Empty here, as textInfo is rebuilt from the text on each read, whereas TextMesh Pro
        /// regenerates the mesh and the text info in this call.
        /// </summary>
        public virtual void ForceMeshUpdate() { }

        // An estimate: half the font size per character of the longest line, 1.2 font sizes per line.
        public Vector2 GetPreferredValues(string text)
        {
            string[] lines = Shown(text).Split('\n');
            return new Vector2(0.5f * fontSize * lines.Max(l => l.Length), 1.2f * fontSize * lines.Length);
        }
        public Vector2 GetPreferredValues() { return GetPreferredValues(text); }
        public float preferredWidth { get { return GetPreferredValues().x; } }
        public float preferredHeight { get { return GetPreferredValues().y; } }
        public Bounds bounds { get { Vector2 s = GetPreferredValues(); return new Bounds(Vector3.zero, new Vector3(s.x, s.y, 0)); } }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text
    {
        public int sortingOrder { get; set; }
        public Renderer renderer { get { return GetComponent<Renderer>() ?? gameObject.AddComponent<Renderer>(); } }
    }
}
