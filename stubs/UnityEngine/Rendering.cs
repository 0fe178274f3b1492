// Stand-in for the engine's cameras, renderers, particle systems and animators: plain state, nothing is drawn or animated.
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

    // Animation data that a controller asset may carry: its clips and parameters.
    public partial class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
        public AnimatorControllerParameter[] parameters = new AnimatorControllerParameter[0];
    }

    public partial class AnimationClip : Object
    {
        public float length;
        public AnimationEvent[] events = new AnimationEvent[0];

        public void AddEvent(AnimationEvent evt) { events = events.Concat(new[] { evt }).OrderBy(e => e.time).ToArray(); }
    }

    public partial class AnimationEvent
    {
        public string functionName;
        public float floatParameter;
        public float time;
    }

    public partial struct AnimatorStateInfo
    {
        internal string stateName;
        public int fullPathHash { get { return Animator.StringToHash(stateName ?? ""); } }
        public float length { get; internal set; }
        public bool IsName(string name) { return name == stateName; }
    }

    // Keeps the parameter values and the state last played; no transitions run.
    public partial class Animator : Behaviour
    {
        readonly Dictionary<int, object> values = new Dictionary<int, object>();
        readonly Dictionary<int, string> stateNames = new Dictionary<int, string>();
        AnimatorStateInfo state;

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
            Enter(stateName);
        }
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            string stateName;
            stateNames.TryGetValue(stateNameHash, out stateName);
            Enter(stateName);
        }

        // A state's length is that of the controller's clip of the same name.
        void Enter(string stateName)
        {
            var clip = runtimeAnimatorController == null ? null : runtimeAnimatorController.animationClips.FirstOrDefault(c => c != null && c.name == stateName);
            state = new AnimatorStateInfo { stateName = stateName, length = clip == null ? 0f : clip.length };
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return state; }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return default(AnimatorStateInfo); }
        public bool IsInTransition(int layerIndex) { return false; }

        public void Rebind()
        {
            values.Clear();
            state = default(AnimatorStateInfo);
        }
    }
}
