// Stand-in for the engine's cameras, renderers, particle systems and animators: plain state, nothing is drawn or animated.
// An Animator runs its controller's states and transitions on the frame loop's time and raises their animation events.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // An orthographic camera: screen and world points convert through its transform, orthographicSize and the screen size.
    public partial class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public int cullingMask = -1;
        public RenderTexture targetTexture;

        public static Camera main
        {
            get
            {
                var cameras = FindObjectsOfType<Camera>().Where(c => c.enabled).ToList();
                return cameras.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? cameras.FirstOrDefault();
            }
        }

        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
        public float aspect { get { return (float)pixelWidth / pixelHeight; } }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var local = transform.InverseTransformPoint(position);
            return new Vector3((local.x / (orthographicSize * aspect) + 1f) * pixelWidth / 2f, (local.y / orthographicSize + 1f) * pixelHeight / 2f, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var local = new Vector3((position.x * 2f / pixelWidth - 1f) * orthographicSize * aspect, (position.y * 2f / pixelHeight - 1f) * orthographicSize, position.z);
            return transform.TransformPoint(local);
        }

        public void Render() { }
    }

    public partial class Renderer : Component
    {
        Material[] ownMaterials;

        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;
        public Material[] sharedMaterials = new Material[0];

        public Material sharedMaterial { get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; } }

        // Like the engine: the first read gives this renderer its own copies of the shared materials.
        public Material[] materials
        {
            get { return ownMaterials ?? (ownMaterials = sharedMaterials.Select(m => m == null ? null : new Material(m)).ToArray()); }
        }
    }

    public partial class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public partial class SkinnedMeshRenderer : Renderer
    {
        readonly Dictionary<int, float> blendShapeWeights = new Dictionary<int, float>();

        public Mesh sharedMesh;
        public Transform[] bones = new Transform[0];
        public bool updateWhenOffscreen;

        public void SetBlendShapeWeight(int index, float value) { blendShapeWeights[index] = value; }
    }

    public partial class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public enum AnimatorCullingMode
    {
        AlwaysAnimate = 0,
        CullUpdateTransforms = 1,
        CullCompletely = 2
    }

    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9
    }

    [Serializable]
    public partial class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;
        public float defaultFloat;
        public int defaultInt;
        public bool defaultBool;

        public int nameHash { get { return Animator.StringToHash(name); } }
    }

    // Animation data that a controller asset may carry: its clips and parameters; and, as plain data (no curves), its
    // states (each with its clip's length and the events it raises by function name and time), the entry state (else
    // the first) and the transitions between states.
    public partial class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
        public AnimatorControllerParameter[] parameters = new AnimatorControllerParameter[0];
        public AnimatorStateData[] states = new AnimatorStateData[0];
        public string defaultState;
        public AnimatorTransitionData[] transitions = new AnimatorTransitionData[0];
    }

    // Stand-in only: a state of a controller's data. A looping state starts over (and raises its events again) at its end.
    [Serializable]
    public class AnimatorStateData
    {
        public string name;
        public float length;
        public bool loop;
        public AnimationEvent[] events = new AnimationEvent[0];
    }

    // Stand-in only: a transition from a state ("" or "Any": from any state) to another, taken when every condition
    // holds ("If"/"IfNot" a bool or trigger; "Greater", "Less", "Equals", "NotEqual" a number against threshold), and,
    // with hasExitTime (or no conditions), once the state has played exitTime of its length. A trigger it uses is reset.
    [Serializable]
    public class AnimatorTransitionData
    {
        public string from;
        public string to;
        public AnimatorConditionData[] conditions = new AnimatorConditionData[0];
        public bool hasExitTime;
        public float exitTime = 1f;
    }

    [Serializable]
    public class AnimatorConditionData
    {
        public string parameter;
        public string mode = "If";
        public float threshold;
    }

    public partial class AnimationClip : Object
    {
        public float length;
        public AnimationEvent[] events = new AnimationEvent[0];

        public void AddEvent(AnimationEvent evt) { events = events.Concat(new[] { evt }).OrderBy(e => e.time).ToArray(); }
    }

    [Serializable]
    public partial class AnimationEvent
    {
        public string functionName;
        public float floatParameter;
        public int intParameter;
        public string stringParameter;
        public float time;
    }

    public partial struct AnimatorStateInfo
    {
        internal string stateName;
        public int fullPathHash { get { return Animator.StringToHash(stateName ?? ""); } }
        public float length { get; internal set; }
        public float normalizedTime { get; internal set; }
        public bool IsName(string name) { return name == stateName; }
    }

    // Keeps the parameter values and the state played. With a controller's state data it runs on the frame loop's time
    // (EngineHost ticks it after Update): the state's time passes, its events reach the object's components (as
    // SendMessage does), and transitions whose conditions hold move it to the next state.
    public partial class Animator : Behaviour
    {
        readonly Dictionary<int, object> values = new Dictionary<int, object>();
        readonly Dictionary<int, string> stateNames = new Dictionary<int, string>();
        AnimatorStateInfo state;
        AnimatorStateData current;
        float stateTime;
        internal static readonly List<Animator> running = new List<Animator>();

        public RuntimeAnimatorController runtimeAnimatorController;
        public AnimatorCullingMode cullingMode;

        public AnimatorControllerParameter[] parameters
        {
            get { return runtimeAnimatorController == null ? new AnimatorControllerParameter[0] : runtimeAnimatorController.parameters.ToArray(); }
        }

        public bool isInitialized { get { return isActiveAndEnabled; } }

        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (var b in System.Text.Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return (int)~crc;
        }

        object Get(int id)
        {
            object v;
            if (values.TryGetValue(id, out v)) return v;
            var p = parameters.FirstOrDefault(x => x.nameHash == id);
            if (p == null) return null;
            return p.type == AnimatorControllerParameterType.Float ? p.defaultFloat : p.type == AnimatorControllerParameterType.Int ? (object)p.defaultInt : p.defaultBool;
        }

        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id) { values[id] = true; }
        public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { values[id] = false; }
        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { values[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { return Get(id) as bool? ?? false; }
        public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
        public void SetInteger(int id, int value) { values[id] = value; }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { return Get(id) as int? ?? 0; }

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            stateNames[StringToHash(stateName)] = stateName;
            Enter(stateName, normalizedTime);
        }
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            string stateName;
            if (!stateNames.TryGetValue(stateNameHash, out stateName) && runtimeAnimatorController != null)
                stateName = runtimeAnimatorController.states.Select(x => x.name).FirstOrDefault(n => StringToHash(n ?? "") == stateNameHash);
            Enter(stateName, normalizedTime);
        }

        // A state's length is that of its state data, else of the controller's clip of the same name. Played at a
        // normalized time, the state starts there without raising the events before it.
        void Enter(string stateName, float normalizedTime = 0f)
        {
            var clip = runtimeAnimatorController == null ? null : runtimeAnimatorController.animationClips.FirstOrDefault(c => c != null && c.name == stateName);
            current = runtimeAnimatorController == null ? null : runtimeAnimatorController.states.FirstOrDefault(x => x.name == stateName);
            state = new AnimatorStateInfo { stateName = stateName, length = current != null ? current.length : clip == null ? 0f : clip.length };
            stateTime = Math.Max(0f, normalizedTime) * state.length;
            entered = stateTime == 0f;
        }
        bool entered;

        // As the engine does on enable, an Animator stands in its controller's entry state from the start.
        internal override void OnHierarchyActivated()
        {
            base.OnHierarchyActivated();
            if (!running.Contains(this)) running.Add(this);
            EnterDefault();
        }

        void EnterDefault()
        {
            var controller = runtimeAnimatorController;
            if (state.stateName == null && controller != null && controller.states.Length > 0)
                Enter(string.IsNullOrEmpty(controller.defaultState) ? controller.states[0].name : controller.defaultState);
        }

        // One frame of the controller: time, events, and at most one transition.
        internal void Tick(float deltaTime)
        {
            if (!isActiveAndEnabled) return;
            EnterDefault();
            var controller = runtimeAnimatorController;
            if (current == null) return;
            var from = entered ? -1f : stateTime;
            entered = false;
            stateTime += deltaTime;
            RaiseEvents(from, stateTime);
            if (current.loop && current.length > 0 && stateTime >= current.length)
            {
                stateTime -= current.length;
                RaiseEvents(-1f, stateTime);
            }
            state.normalizedTime = current.length > 0 ? stateTime / current.length : 1f;
            var next = controller.transitions.FirstOrDefault(t => (string.IsNullOrEmpty(t.from) || t.from == "Any" || t.from == current.name) && CanTake(t));
            if (next == null) return;
            // A trigger (a parameter not declared otherwise) is used up by the transition.
            foreach (var c in next.conditions)
                if (values.ContainsKey(StringToHash(c.parameter)) && !parameters.Any(p => p.name == c.parameter && p.type != AnimatorControllerParameterType.Trigger))
                    values[StringToHash(c.parameter)] = false;
            Enter(next.to);
        }

        bool CanTake(AnimatorTransitionData t)
        {
            if ((t.hasExitTime || t.conditions.Length == 0) && stateTime < t.exitTime * current.length) return false;
            foreach (var c in t.conditions)
            {
                var v = Get(StringToHash(c.parameter));
                var number = v is float ? (float)v : v is int ? (int)v : 0f;
                bool holds;
                switch (c.mode)
                {
                    case "If": holds = v as bool? ?? false; break;
                    case "IfNot": holds = !(v as bool? ?? false); break;
                    case "Greater": holds = number > c.threshold; break;
                    case "Less": holds = number < c.threshold; break;
                    case "Equals": holds = number == c.threshold; break;
                    case "NotEqual": holds = number != c.threshold; break;
                    default: holds = false; break;
                }
                if (!holds) return false;
            }
            return true;
        }

        // The events of the current state whose time lies in (from, to], sent to the components of this object.
        void RaiseEvents(float from, float to)
        {
            var state = current;
            foreach (var e in state.events.Where(x => x.time > from && x.time <= to).OrderBy(x => x.time).ToList())
            {
                foreach (var c in gameObject.GetComponents<MonoBehaviour>())
                {
                    var m = EngineHost.FindMethod(c.GetType(), e.functionName);
                    if (m == null) continue;
                    var ps = m.GetParameters();
                    var t = ps.Length == 0 ? null : ps[0].ParameterType;
                    EngineHost.CallMessage(c, e.functionName, t == null ? null : t == typeof(float) ? e.floatParameter : t == typeof(int) ? e.intParameter : t == typeof(string) ? e.stringParameter : t == typeof(AnimationEvent) ? (object)e : null);
                }
                if (current != state || !isActiveAndEnabled) return;
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return state; }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return default(AnimatorStateInfo); }
        public bool IsInTransition(int layerIndex) { return false; }

        public void Rebind()
        {
            values.Clear();
            state = default(AnimatorStateInfo);
            current = null;
        }
    }
}
