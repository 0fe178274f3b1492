// Stand-in only (no engine counterpart): the screen and the pointer. DescribeScreen prints the active UI as text;
// Click delivers a pointer click to a named object through the raycasters and ExecuteEvents, as the engine's input does.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        // Active objects in hierarchy order: roots as they were made, then children by sibling index.
        static IEnumerable<GameObject> ActiveInOrder()
        {
            foreach (var root in AllObjects.Where(g => g.transform.parent == null && g.activeInHierarchy).ToList())
                foreach (var go in root.SelfAndDescendants())
                    if (go.activeInHierarchy) yield return go;
        }

        static bool UnderCanvas(GameObject go)
        {
            for (var t = go.transform; t != null; t = t.parent) if (t.GetComponent<Canvas>() != null) return true;
            return false;
        }

        // One line per active object under a canvas that shows a text or takes input: its path, its texts in quotes,
        // its control and state, and "(disabled)" when it does not take clicks.
        public static string DescribeScreen()
        {
            var sb = new StringBuilder();
            foreach (var go in ActiveInOrder())
            {
                if (!UnderCanvas(go)) continue;
                var texts = go.GetComponents<UI.Graphic>().Where(g => g.enabled)
                    .Select(g => g is Text ? ((Text)g).text : g is TMP_Text ? ((TMP_Text)g).text : null)
                    .Where(s => !string.IsNullOrEmpty(s)).ToList();
                var selectable = go.GetComponents<Selectable>().FirstOrDefault(s => s.enabled);
                if (texts.Count == 0 && selectable == null) continue;
                sb.Append(go.transform.Path());
                foreach (var s in texts) sb.Append(" \"").Append(s.Replace("\n", "\\n")).Append('"');
                if (selectable != null)
                {
                    sb.Append(' ').Append(Describe(selectable));
                    if (!selectable.IsInteractable()) sb.Append(" (disabled)");
                }
                sb.Append('\n');
            }
            return sb.ToString();
        }

        static string Describe(Selectable s)
        {
            if (s is Button) return "[button]";
            if (s is Toggle) return ((Toggle)s).isOn ? "[toggle on]" : "[toggle off]";
            if (s is InputField) return "[input \"" + ((InputField)s).text + "\"]";
            if (s is Slider) return "[slider " + ((Slider)s).value + "]";
            if (s is Dropdown)
            {
                var d = (Dropdown)s;
                return "[dropdown " + (d.value < d.options.Count ? "\"" + d.options[d.value].text + "\"" : "") + "]";
            }
            return "[" + s.GetType().Name + "]";
        }

        // Finds the active object whose path is `path` (else one whose path ends with "/" + path), presses and
        // releases the pointer on it and clicks; true when a click handler ran. When a raycaster on the object's canvases is
        // active, the click goes to what the raycasters hit, so a raycaster that filters hits (or a CanvasGroup that blocks
        // raycasts) can stop it.
        public static bool Click(string path)
        {
            var target = Find(path);
            if (target == null) return false;
            var data = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };
            data.standInTarget = target;
            var hit = target;
            var raycasters = BaseRaycaster.active.Where(r => r.IsActive() && target.transform.IsChildOf(r.transform)).ToList();
            if (raycasters.Count > 0)
            {
                var results = new List<RaycastResult>();
                foreach (var r in raycasters) r.Raycast(data, results);
                if (results.Count == 0) return false;
                hit = results[0].gameObject;
            }
            var pressed = ExecuteEvents.ExecuteHierarchy(hit, data, ExecuteEvents.pointerDownHandler);
            var clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(hit);
            data.pointerPress = pressed ?? clickHandler;
            ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            return clickHandler != null && clickHandler == data.pointerPress && ExecuteEvents.Execute(clickHandler, data, ExecuteEvents.pointerClickHandler);
        }
    
        // Of several active objects at that path, the first that takes input (an enabled, interactable Selectable), as
        // a user clicks what takes the click; else the first.
        static GameObject Find(string path)
        {
            var all = ActiveInOrder().ToList();
            var found = all.Where(g => g.transform.Path() == path).ToList();
            if (found.Count == 0) found = all.Where(g => g.transform.Path().EndsWith("/" + path)).ToList();
            return found.FirstOrDefault(g => g.GetComponents<Selectable>().Any(s => s.enabled && s.IsInteractable())) ?? found.FirstOrDefault();
        }

        // Types `text` into the active, interactable input field at `path` (found as Click finds it), as the user does;
        // true when there was one.
        public static bool Type(string path, string text)
        {
            var target = Find(path);
            var field = target == null ? null : target.GetComponent<InputField>();
            if (field == null || !field.IsInteractable()) return false;
            field.Type(text);
            return true;
        }
    }
}
