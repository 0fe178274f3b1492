// Stand-in for TextMeshPro (TMPro): TMP_Text, TextMeshProUGUI, TMP_FontAsset and the style enums. Nothing is drawn;
// the text and its settings are kept.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    [Flags]
    public enum FontStyles { Normal = 0, Bold = 1, Italic = 2, Underline = 4, LowerCase = 8, UpperCase = 16, SmallCaps = 32, Strikethrough = 64, Superscript = 128, Subscript = 256, Highlight = 512 }

    public enum FontWeight { Thin = 100, ExtraLight = 200, Light = 300, Regular = 400, Medium = 500, SemiBold = 600, Bold = 700, Heavy = 800, Black = 900 }

    public enum TextAlignmentOptions
    {
        TopLeft = 257, Top = 258, TopRight = 260, Left = 513, Center = 514, Right = 516, BottomLeft = 1025, Bottom = 1026, BottomRight = 1028
    }

    public class TMP_FontAsset : ScriptableObject
    {
        static TMP_FontAsset defaultAsset;

        public Material material;
        // The characters the font has glyphs for; no glyph data is loaded here, and a font that lists none covers every character.
        [SerializeField] string m_Characters;

        // The font that text without a font of its own takes, as TextMeshPro takes the default font of its settings.
        internal static TMP_FontAsset Default
        {
            get
            {
                if (defaultAsset == null)
                {
                    defaultAsset = CreateInstance<TMP_FontAsset>();
                    defaultAsset.name = "Default Font Asset";
                }
                return defaultAsset;
            }
        }

        public bool HasCharacter(char character) { return string.IsNullOrEmpty(m_Characters) || m_Characters.IndexOf(character) >= 0; }

        public bool HasCharacters(string text, out List<char> missingCharacters)
        {
            missingCharacters = new List<char>();
            foreach (var c in text ?? "") if (!HasCharacter(c) && !missingCharacters.Contains(c)) missingCharacters.Add(c);
            return missingCharacters.Count == 0;
        }
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = string.Empty;
        [SerializeField] protected TMP_FontAsset m_fontAsset = TMP_FontAsset.Default;
        [SerializeField] protected Material m_sharedMaterial;
        [SerializeField] protected float m_fontSize = 36f;
        [SerializeField] protected float m_fontSizeMin = 18f;
        [SerializeField] protected float m_fontSizeMax = 72f;
        [SerializeField] protected bool m_enableAutoSizing;
        [SerializeField] protected FontStyles m_fontStyle = FontStyles.Normal;
        [SerializeField] protected FontWeight m_fontWeight = FontWeight.Regular;
        [SerializeField] protected TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;
        [SerializeField] protected Color32 m_outlineColor = new Color32(0, 0, 0, 255);
        [SerializeField] protected float m_outlineWidth;
        [SerializeField] protected float m_lineSpacing;

        public virtual string text { get { return m_text; } set { if (m_text == value) return; m_text = value; SetVerticesDirty(); } }
        public TMP_FontAsset font { get { return m_fontAsset; } set { if (m_fontAsset == value) return; m_fontAsset = value; UpdateFontAsset(); } }
        // The font's material unless one was set.
        public virtual Material fontSharedMaterial
        {
            get { return m_sharedMaterial != null ? m_sharedMaterial : m_fontAsset != null ? m_fontAsset.material : null; }
            set { m_sharedMaterial = value; }
        }
        public float fontSize { get { return m_fontSize; } set { m_fontSize = value; SetVerticesDirty(); } }
        public float fontSizeMin { get { return m_fontSizeMin; } set { m_fontSizeMin = value; } }
        public float fontSizeMax { get { return m_fontSizeMax; } set { m_fontSizeMax = value; } }
        public bool enableAutoSizing { get { return m_enableAutoSizing; } set { m_enableAutoSizing = value; SetVerticesDirty(); } }
        public FontStyles fontStyle { get { return m_fontStyle; } set { m_fontStyle = value; SetVerticesDirty(); } }
        public FontWeight fontWeight { get { return m_fontWeight; } set { m_fontWeight = value; SetVerticesDirty(); } }
        public TextAlignmentOptions alignment { get { return m_textAlignment; } set { m_textAlignment = value; SetVerticesDirty(); } }
        public Color32 outlineColor { get { return m_outlineColor; } set { m_outlineColor = value; } }
        public float outlineWidth { get { return m_outlineWidth; } set { m_outlineWidth = value; } }
        public float lineSpacing { get { return m_lineSpacing; } set { m_lineSpacing = value; SetVerticesDirty(); } }
        // Nothing is laid out; the preferred size is a plain estimate from the text and the font size.
        public float preferredWidth { get { return TextSize.Width(m_text, m_fontSize); } }

        // A text without a font takes the default one, as TextMeshPro does when it loads its font.
        public void UpdateFontAsset()
        {
            if (m_fontAsset == null) m_fontAsset = TMP_FontAsset.Default;
            SetAllDirty();
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
