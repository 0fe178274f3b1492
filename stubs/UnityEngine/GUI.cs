// Stand-in for the engine's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUISkin, GUIContent, GUILayoutOption):
// nothing is drawn and nothing is pressed, so buttons answer false and fields give back what they were passed.
namespace UnityEngine
{
    public class GUIContent
    {
        public string text;
        public GUIContent() { }
        public GUIContent(string text) { this.text = text; }
    }

    public class GUIStyle
    {
        public int fontSize = 13;
        // The size the content's text would take: half the font size a character, 1.2 of it a line.
        public Vector2 CalcSize(GUIContent content)
        {
            var text = content != null ? content.text : null;
            return new Vector2(UI.TextSize.Width(text, fontSize), UI.TextSize.Height(text, fontSize));
        }
    }

    public class GUISkin : ScriptableObject
    {
        readonly System.Collections.Generic.Dictionary<string, GUIStyle> styles = new System.Collections.Generic.Dictionary<string, GUIStyle>();
        public GUIStyle GetStyle(string styleName)
        {
            GUIStyle s;
            if (!styles.TryGetValue(styleName, out s)) styles[styleName] = s = new GUIStyle();
            return s;
        }
    }

    public sealed class GUILayoutOption { }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        static GUISkin skinValue, defaultSkin;
        public static Color color { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        // Set to null, the skin falls back to the default one, as the engine's does.
        public static GUISkin skin
        {
            get { return skinValue != null ? skinValue : defaultSkin != null ? defaultSkin : (defaultSkin = ScriptableObject.CreateInstance<GUISkin>()); }
            set { skinValue = value; }
        }
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) { return clientRect; }
    }

    public static class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static bool Button(string text, params GUILayoutOption[] options) { return false; }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return false; }
        public static string TextArea(string text, params GUILayoutOption[] options) { return text; }
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(); }
    }
}
