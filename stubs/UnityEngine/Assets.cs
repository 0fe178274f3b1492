// Stand-in for the engine's assets: ScriptableObject, Resources, AssetBundle (+request), TextAsset, JsonUtility, Sprite, Texture,
// Texture2D, RenderTexture, Material, Shader, Mesh, Font (and EngineHost.Placeholder). Data assets are JSON files under data/ read by
// the engine's serialization rule; art has no data and loads as blank named objects; a prefab is a blank placeholder GameObject with
// its component.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public partial class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = Blank(type);
            so.SendCreationMessages();
            return so;
        }

        internal static ScriptableObject Blank(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            AssetData.SerializedDefaults(so, 0);
            return so;
        }

        internal void SendCreationMessages()
        {
            foreach (var message in new[] { "Awake", "OnEnable" })
            {
                for (var t = GetType(); t != typeof(ScriptableObject); t = t.BaseType)
                {
                    var m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                    if (m == null) continue;
                    try { m.Invoke(this, null); }
                    catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, this); }
                    break;
                }
            }
        }
    }

    public partial class TextAsset : Object
    {
        byte[] data;

        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { data = bytes; }

        public string text { get { return Encoding.UTF8.GetString(data); } }
        public byte[] bytes { get { return data; } }
        public override string ToString() { return text; }
    }

    public partial class Font : Object
    {
    }

    public partial class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        public static int PropertyToID(string name)
        {
            lock (ids)
            {
                int id;
                if (!ids.TryGetValue(name, out id)) ids[name] = id = ids.Count + 1;
                return id;
            }
        }
    }

    // Keeps the values set on it, by property id.
    public partial class Material : Object
    {
        readonly Dictionary<int, object> values = new Dictionary<int, object>();

        public Shader shader;
        public int renderQueue = 2000;

        internal Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            renderQueue = source.renderQueue;
            values = new Dictionary<int, object>(source.values);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }
        public void SetColor(int id, Color value) { values[id] = value; }
        public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }
        public Color GetColor(int id) { object v; return values.TryGetValue(id, out v) ? (Color)v : Color.white; }
        public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
        public void SetFloat(int id, float value) { values[id] = value; }
        public void SetTexture(string name, Texture value) { SetTexture(Shader.PropertyToID(name), value); }
        public void SetTexture(int id, Texture value) { values[id] = value; }
    }

    public partial class Mesh : Object
    {
        [SerializeField] string[] blendShapes = new string[0];

        public int blendShapeCount { get { return blendShapes.Length; } }
        public string GetBlendShapeName(int shapeIndex) { return blendShapes[shapeIndex]; }
        public int GetBlendShapeIndex(string blendShapeName) { return Array.IndexOf(blendShapes, blendShapeName); }
    }

    public partial class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    // Keeps the image bytes it is given; width and height come from the PNG or JPEG header.
    public partial class Texture2D : Texture
    {
        internal Texture2D() : this(2, 2) { }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// This stub reads only the width and height from a PNG or JPEG header and keeps no pixel
        /// data. Unity instead decodes the image and replaces the texture's pixels.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            int w, h;
            if (data == null || !ImageSize(data, out w, out h)) return false;
            width = w;
            height = h;
            return true;
        }

        /// <summary>
        /// This stub's ReadPixels is empty and copies nothing, unlike Unity, which reads pixels
        /// from the active render target into the texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        /// <summary>
        /// This stub's Apply is empty, unlike Unity, which uploads the texture's changed pixels to
        /// the GPU.
        /// </summary>
        public void Apply() { }

        static bool ImageSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return true;
            }
            if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8) return false;
            for (int i = 2; i + 9 < d.Length;)
            {
                if (d[i] != 0xFF) return false;
                int marker = d[i + 1], length = (d[i + 2] << 8) | d[i + 3];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    h = (d[i + 5] << 8) | d[i + 6];
                    w = (d[i + 7] << 8) | d[i + 8];
                    return true;
                }
                i += 2 + length;
            }
            return false;
        }
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Depth = 1,
        Default = 7
    }

    public partial class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        public int depth;
        public RenderTextureFormat format;

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
        }

        /// <summary>
        /// This stub's Release is empty, unlike Unity, which frees the render texture's GPU
        /// resources.
        /// </summary>
        public void Release() { }
    }

    public partial class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = texture == null ? "" : texture.name };
        }
    }

    public partial class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get { return allAssets.FirstOrDefault(); } }
        public Object[] allAssets { get; internal set; }
    }

    // Reads <data>/Resources/<path>.<ext>; a loaded asset is kept, so the same path gives the same object.
    public static partial class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        static Resources() { EngineHost.ResetHooks += () => cache.Clear(); }

        static string Root { get { return Path.Combine(StandInSettings.DataFolder, "Resources"); } }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path)) return null;
            var isPrefab = typeof(Component).IsAssignableFrom(systemTypeInstance);
            var key = path + "|" + (isPrefab ? typeof(GameObject) : systemTypeInstance).FullName;
            Object asset;
            if (cache.TryGetValue(key, out asset) && asset != null)
            {
                if (!isPrefab) return asset;
                var component = ((GameObject)asset).GetComponent(systemTypeInstance);
                if (component != null) return component;
            }
            return AssetData.Make(systemTypeInstance, FindFile(path), null, path, Load, made => cache[key] = made);
        }

        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var dir = Path.Combine(Root, path);
            var result = new List<Object>();
            var single = FindFile(path);
            if (single != null) result.Add(Load(path, systemTypeInstance));
            if (Directory.Exists(dir))
            {
                foreach (var f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                {
                    var rel = Path.GetRelativePath(Root, f).Replace('\\', '/');
                    result.Add(Load(rel.Substring(0, rel.Length - Path.GetExtension(rel).Length), systemTypeInstance));
                }
            }
            return result.Where(o => o != null && systemTypeInstance.IsInstanceOfType(o)).Distinct().ToArray();
        }

        /// <summary>
        /// This stub always returns a new blank object named after the file, unlike Unity, which
        /// returns the actual built-in asset and gives null with an error for an unknown path.
        /// </summary>
        public static T GetBuiltinResource<T>(string path) where T : Object
        {
            var asset = (T)Activator.CreateInstance(typeof(T), true);
            asset.name = Path.GetFileNameWithoutExtension(path);
            return asset;
        }

        /// <summary>
        /// This stub searches only live GameObjects, their components and assets cached by
        /// Resources.Load, unlike Unity, which returns every loaded object of the type, including
        /// other assets and hidden objects.
        /// </summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            var gameObjects = EngineHost.objects.Where(o => !o.IsDestroyedObject).ToList();
            return gameObjects.Cast<Object>().Concat(gameObjects.SelectMany(o => o.components)).Concat(cache.Values)
                .Where(o => o is T && !o.IsDestroyedObject).Cast<T>().Distinct().ToArray();
        }

        /// <summary>
        /// This stub unloads nothing and returns an operation that is already complete, unlike
        /// Unity, which unloads unreferenced assets over later frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }

        static string FindFile(string path)
        {
            var full = Path.Combine(Root, path);
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            return Directory.GetFiles(dir, Path.GetFileName(full) + ".*").OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
        }
    }

    // A bundle is a JSON manifest (a file, or bundle.json in a folder):
    // {"assets":[{"name":"Assets/.../Config.asset","type":"Full.TypeName","file":"data file beside the manifest","data":{inline data},
    //   "subAssets":["sprite names"]}],"scenes":["Assets/.../Scene.unity"]}
    // A prefab entry names its component type; an entry with neither file nor data is a blank asset (or a placeholder prefab).
    public partial class AssetBundle : Object
    {
        class Entry
        {
            public string name;
            public string type;
            public string file;
            public JToken data;
            public string[] subAssets = new string[0];
        }

        class Manifest
        {
            public Entry[] assets = new Entry[0];
            public JToken[] scenes = new JToken[0];     // a scene's path, or {"name": path, "data": {"$objects": ...}}
        }

        static readonly List<AssetBundle> loaded = new List<AssetBundle>();
        readonly Dictionary<string, Object[]> assets = new Dictionary<string, Object[]>();
        string source, folder;
        Manifest manifest;

        static AssetBundle() { EngineHost.ResetHooks += () => loaded.Clear(); }

        public static AssetBundle LoadFromFile(string path)
        {
            var full = Path.GetFullPath(path);
            var file = Directory.Exists(full) ? Path.Combine(full, "bundle.json") : full;
            if (loaded.Any(b => b.source == file))
            {
                Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            Manifest manifest;
            try { manifest = JsonConvert.DeserializeObject<Manifest>(File.ReadAllText(file)); }
            catch (Exception e)
            {
                Debug.LogError("Unable to read header from archive file: " + path + " (" + e.Message + ")");
                return null;
            }
            if (manifest == null) return null;
            var bundle = new AssetBundle { source = file, folder = Path.GetDirectoryName(file), manifest = manifest, name = Path.GetFileName(full) };
            loaded.Add(bundle);
            return bundle;
        }

        public string[] GetAllAssetNames() { return manifest.assets.Select(a => a.name.ToLowerInvariant()).ToArray(); }
        public string[] GetAllScenePaths() { return manifest.scenes.Select(ScenePath).ToArray(); }

        static string ScenePath(JToken scene) { return scene.Type == JTokenType.Object ? scene.Value<string>("name") : (string)scene; }

        // A scene that no builder makes (a location) holds the objects that its entry in a loaded bundle describes.
        internal static void BuildScene(string name, SceneManagement.SceneData scene)
        {
            foreach (var bundle in loaded.ToList())
                foreach (var entry in bundle.manifest.scenes.Where(e => e.Type == JTokenType.Object))
                {
                    var path = ScenePath(entry);
                    if (path == name || Path.GetFileNameWithoutExtension(path) == name)
                        AssetData.AddParts(null, scene, entry["data"]?["$objects"] as JObject, Resolve);
                }
        }

        Entry Find(string name)
        {
            return manifest.assets.FirstOrDefault(a => string.Equals(a.name, name, StringComparison.OrdinalIgnoreCase))
                ?? manifest.assets.FirstOrDefault(a => string.Equals(Path.GetFileName(a.name), name, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(Path.GetFileNameWithoutExtension(a.name), name, StringComparison.OrdinalIgnoreCase));
        }

        // The main asset followed by its sub-assets (the sprites of a texture or an atlas).
        Object[] Objects(Entry entry)
        {
            Object[] objects;
            if (assets.TryGetValue(entry.name, out objects)) return objects;
            var file = entry.file == null ? null : Path.Combine(folder, entry.file);
            var ext = file == null ? "" : Path.GetExtension(file).ToLowerInvariant();
            var type = entry.type != null ? AssetData.FindType(entry.type) : ext == ".png" || ext == ".jpg" ? typeof(Texture2D) : file != null || entry.data != null ? typeof(TextAsset) : typeof(GameObject);
            if (type == null) throw new Exception("Unknown type " + entry.type + " of asset " + entry.name);
            var prefab = typeof(Component).IsAssignableFrom(type);
            var main = AssetData.Make(prefab ? typeof(GameObject) : type, file, entry.data == null ? null : entry.data.ToString(), entry.name, Resolve, made => assets[entry.name] = new[] { made }, prefab ? type : null);
            var list = new List<Object> { main };
            var texture = main as Texture2D;
            if (entry.subAssets.Length > 0 || texture != null)
            {
                foreach (var sub in entry.subAssets.Length > 0 ? entry.subAssets : new[] { main.name })
                {
                    var sprite = texture != null ? Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f)) : new Sprite();
                    sprite.name = sub;
                    list.Add(sprite);
                }
            }
            assets[entry.name] = objects = list.ToArray();
            return objects;
        }

        // A reference inside bundle data names an asset of a loaded bundle, else a Resources path.
        static Object Resolve(string name, Type type)
        {
            foreach (var bundle in loaded.ToList())
            {
                var asset = bundle.Find(name) != null ? bundle.LoadAsset(name, type) : null;
                if (asset != null) return asset;
            }
            return Resources.Load(name, type);
        }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
        public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }

        public Object LoadAsset(string name, Type type)
        {
            var entry = Find(name);
            return entry == null ? null : Pick(Objects(entry), type).FirstOrDefault();
        }

        public T[] LoadAssetWithSubAssets<T>(string name) where T : Object
        {
            var entry = Find(name);
            return entry == null ? new T[0] : Pick(Objects(entry), typeof(T)).Cast<T>().ToArray();
        }

        static IEnumerable<Object> Pick(Object[] objects, Type type)
        {
            foreach (var o in objects)
            {
                if (type.IsInstanceOfType(o)) yield return o;
                else if (o is GameObject && typeof(Component).IsAssignableFrom(type) && ((GameObject)o).GetComponent(type) != null) yield return ((GameObject)o).GetComponent(type);
            }
        }

        /// <summary>
        /// This stub loads the asset at once and returns a request that is already done, unlike
        /// Unity, where the request completes over later frames.
        /// </summary>
        public AssetBundleRequest LoadAssetAsync(string name)
        {
            var asset = LoadAsset(name);
            var request = new AssetBundleRequest { allAssets = asset == null ? new Object[0] : new[] { asset } };
            request.Complete();
            return request;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (var o in assets.Values.SelectMany(a => a)) DestroyImmediate(o);
            assets.Clear();
            loaded.Remove(this);
            destroyed = true;
        }
    }

    public static partial class EngineHost
    {
        // Stand-in only: a blank placeholder prefab (in no scene) with the component, as Resources gives for "Namespace/TypeName";
        // Instantiate it to put it in a scene.
        public static GameObject Placeholder(Type componentType) { return AssetData.Placeholder(componentType, componentType.Name); }
    }

    public static partial class JsonUtility
    {
        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint) { return AssetData.ToJson(obj, prettyPrint); }
        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

        public static object FromJson(string json, Type type)
        {
            // This stub creates and fills a ScriptableObject, unlike Unity, whose FromJson throws
            // for types derived from UnityEngine.Object and needs FromJsonOverwrite for them.
            var obj = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : Activator.CreateInstance(type, true);
            AssetData.Populate(obj, json, Resources.Load);
            return obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite) { AssetData.Populate(objectToOverwrite, json, Resources.Load); }
    }

    // The engine's serialization rule over Newtonsoft.Json, the making of assets from data files, and prefab placeholders.
    internal static class AssetData
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new EngineContractResolver(),
            Converters = { new ReferenceConverter() },
            ObjectCreationHandling = ObjectCreationHandling.Replace
        });
        [ThreadStatic] static Func<string, Type, Object> resolve;

        internal static Type FindType(string fullName)
        {
            lock (types)
            {
                Type t;
                if (!types.TryGetValue(fullName, out t))
                    types[fullName] = t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fullName, false)).FirstOrDefault(x => x != null);
                return t;
            }
        }

        static bool IsEngineType(Type t) { return t.Namespace != null && (t.Namespace.StartsWith("UnityEngine") || t.Namespace.StartsWith("TMPro")); }

        // An asset of `type` from a data file (null when there is none); `path` names it; references in its data load through `load`.
        internal static Object Make(Type type, string file, string inline, string path, Func<string, Type, Object> load, Action<Object> keep, Type prefabComponent = null)
        {
            var ext = file == null ? "" : Path.GetExtension(file).ToLowerInvariant();
            var isImage = ext == ".png" || ext == ".jpg" || ext == ".jpeg";
            var name = Path.GetFileNameWithoutExtension(path);
            var json = inline ?? (ext == ".json" && !typeof(TextAsset).IsAssignableFrom(type) ? File.ReadAllText(file) : null);
            var declared = json != null && json.TrimStart().StartsWith("{") ? JObject.Parse(json).Value<string>("$type") : null;
            var declaredType = declared == null ? null : FindType(declared);
            if (type == typeof(Object) && IsConcreteComponent(declaredType)) type = typeof(GameObject);
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var named = prefabComponent ?? declaredType ?? FindType(path.Replace('/', '.'));
                var componentType = IsConcreteComponent(named) && (type == typeof(GameObject) || type.IsAssignableFrom(named)) ? named : IsConcreteComponent(type) ? type : null;
                if (componentType == null && type != typeof(GameObject)) return null;
                var go = componentType == null ? NewPlaceholder(name) : Placeholder(componentType, name);
                if (json != null) load = AddParts(go.transform, null, JObject.Parse(json)["$objects"] as JObject, load);
                keep(go);
                if (json != null && componentType != null)
                {
                    Populate(go.GetComponent(componentType), json, load);
                    DropReplacedPlaceholders(go.GetComponent(componentType));
                }
                return type == typeof(GameObject) ? (Object)go : go.GetComponent(type);
            }
            if (declaredType != null && type.IsAssignableFrom(declaredType)) type = declaredType;
            Object asset = null;
            if (inline != null && typeof(TextAsset).IsAssignableFrom(type))
                asset = new TextAsset(inline);
            else if (file != null && (typeof(TextAsset).IsAssignableFrom(type) || type == typeof(Object) && !isImage && declared == null))
                asset = new TextAsset(File.ReadAllBytes(file));
            else if (isImage && (type.IsAssignableFrom(typeof(Texture2D)) || type == typeof(Sprite)))
            {
                var texture = new Texture2D(2, 2) { name = name };
                texture.LoadImage(File.ReadAllBytes(file));
                asset = type == typeof(Sprite) ? Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f)) : (Object)texture;
            }
            else if (!type.IsAbstract && type != typeof(Object) && (json != null || IsEngineType(type)))
            {
                var so = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.Blank(type) : null;
                asset = so ?? (Object)Activator.CreateInstance(type, true);
                asset.name = name;
                keep(asset);
                if (json != null) Populate(asset, json, load);
                if (so != null) so.SendCreationMessages();
            }
            if (asset != null)
            {
                asset.name = name;
                keep(asset);
            }
            return asset;
        }

        // A placeholder child made for a field that the data then points at another object ("./path") is dropped, as the
        // engine's prefab holds no such child.
        static void DropReplacedPlaceholders(Component c)
        {
            foreach (var f in Object.SerializedFields(c.GetType()))
            {
                var child = c.transform.Find(f.Name);
                var value = f.GetValue(c) as Object;
                var valueObject = value as GameObject ?? (value as Component)?.gameObject;
                if (child != null && child.gameObject.placeholder && valueObject != null && valueObject != child.gameObject)
                    Object.DestroyImmediate(child.gameObject);
            }
        }

        static bool IsConcreteComponent(Type t) { return t != null && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract; }

        // A prefab that is not written: a GameObject in no scene with the component; its serialized GameObject and component
        // fields (and theirs, one level down) hold blank placeholder children named after the fields, so Instantiate clones them along.
        // Placeholders carry RectTransforms, as the game's prefabs are mostly UI.
        internal static GameObject Placeholder(Type componentType, string name)
        {
            var go = NewPlaceholder(name);
            go.AddComponent(componentType);
            FillReferences(go, 2);
            return go;
        }

        // A prefab's data may name the child objects and engine components that its code expects, by path under the
        // root ("" is the root): "$objects": {"": ["UnityEngine.Canvas"], "cluePanel/Cell": []}. A component given as
        // {"$type": "...", field: value} also gets its serialized fields. A location scene's data does the same with
        // paths from the scene's roots (root null). A reference "./path" names the object at that path (made when
        // missing), or its component of the field's type; the returned loader resolves those, then asks `load`.
        internal static Func<string, Type, Object> AddParts(Transform root, SceneManagement.SceneData scene, JObject parts, Func<string, Type, Object> load)
        {
            Func<string, Type, Object> local = (name, type) => name.StartsWith("./") ? PartRef(PathObject(root, scene, name.Substring(2)), type) : load(name, type);
            if (parts == null) return local;
            var made = new List<KeyValuePair<Transform, JToken>>();
            foreach (var part in parts.Properties())
            {
                var t = PathObject(root, scene, part.Name);
                if (t == null) continue;
                foreach (var item in part.Value)
                {
                    var fields = item as JObject;
                    var type = FindType(fields != null ? fields.Value<string>("$type") : (string)item);
                    if (type == null) continue;
                    if (t.gameObject.GetComponent(type) == null) t.gameObject.AddComponent(type);
                }
                made.Add(new KeyValuePair<Transform, JToken>(t, part.Value));
            }
            // Fields are read once every named object exists, so that they can refer to each other.
            foreach (var pair in made)
            {
                foreach (var fields in pair.Value.OfType<JObject>())
                {
                    var type = FindType(fields.Value<string>("$type"));
                    if (type != null) Populate(pair.Key.gameObject.GetComponent(type), fields.ToString(), local);
                }
                FillReferences(pair.Key.gameObject, 1);
            }
            return local;
        }

        // The object at `path` under root (a root of the scene when root is null), made as a blank placeholder when missing.
        static Transform PathObject(Transform root, SceneManagement.SceneData scene, string path)
        {
            var t = root;
            foreach (var childName in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var child = t != null ? t.Find(childName)
                    : EngineHost.LiveObjects().Where(g => g.sceneData == scene && g.transform.parent == null && g.name == childName).Select(g => g.transform).FirstOrDefault();
                if (child == null)
                {
                    // A scene's new root is made in the scene being built; a child joins its parent.
                    var go = t != null ? NewPlaceholder(childName) : new GameObject(childName, typeof(RectTransform)) { placeholder = true };
                    child = go.transform;
                    if (t != null) child.SetParent(t, false);
                }
                t = child;
            }
            return t;
        }

        static Object PartRef(Transform t, Type type)
        {
            if (t == null) return null;
            if (type == typeof(GameObject) || type == typeof(Object)) return t.gameObject;
            if (!typeof(Component).IsAssignableFrom(type)) return null;
            return t.gameObject.GetComponent(type) ?? (IsConcreteComponent(type) ? t.gameObject.AddComponent(type) : null);
        }

        static GameObject NewPlaceholder(string name)
        {
            var go = EngineHost.NewAsset(name);
            go.AddComponent<RectTransform>();
            go.placeholder = true;
            return go;
        }

        static void FillReferences(GameObject go, int depth)
        {
            foreach (var c in go.components.ToList())
            {
                if (c is Transform || IsEngineType(c.GetType())) continue;
                SerializedDefaults(c, 0);
                if (depth == 0) continue;
                FillFields(c, depth);
            }
        }

        static void FillFields(Component c, int depth)
        {
            var go = c.gameObject;
            var names = new HashSet<string>();
            // As the engine serializes one field of a name: a base class's field that a subclass hides stays empty.
            foreach (var f in Object.SerializedFields(c.GetType()).Where(f => names.Add(f.Name)))
            {
                var ft = f.FieldType;
                if (f.GetValue(c) as Object != null || ft.IsAbstract || ft.IsInterface || !(ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))) continue;
                if (depth < 0 && ft != typeof(GameObject) && go.GetComponentInParent(ft) != null) continue;
                var child = NewPlaceholder(f.Name);
                var value = ft == typeof(GameObject) ? (object)child : child.AddComponent(ft);
                if (depth > 0) FillReferences(child, depth - 1);
                child.transform.SetParent(go.transform, false);
                f.SetValue(c, value);
            }
        }

        // As the engine deserializes a prefab's fields before Awake: a placeholder's component whose references the
        // fill above left empty (deeper than its levels) gets its placeholders just before its Awake.
        internal static void FillBeforeAwake(Component c)
        {
            if (c is Transform || IsEngineType(c.GetType())) return;
            FillFields(c, -1);
        }

        // The engine's rule for serializable field types.
        internal static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableElement(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableElement(t.GetGenericArguments()[0]);
            if (t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t) || t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return (IsEngineType(t) && t.IsValueType) || t.IsDefined(typeof(SerializableAttribute), false);
        }

        static bool IsSerializableElement(Type t) { return !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializable(t); }

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            var names = new HashSet<string>();
            return Object.SerializedFields(type).Where(f => IsSerializable(f.FieldType) && names.Add(f.Name));
        }

        // As after the engine's deserialization: serialized strings, arrays, lists and serializable class fields are never null.
        internal static void SerializedDefaults(object target, int depth)
        {
            if (target == null || depth > 7) return;
            foreach (var f in Fields(target.GetType()))
            {
                var t = f.FieldType;
                var v = f.GetValue(target);
                if (v == null)
                {
                    if (t == typeof(string)) v = "";
                    else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                    else if (!typeof(Object).IsAssignableFrom(t) && t.IsClass && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                        v = Activator.CreateInstance(t, true);
                    if (v != null) f.SetValue(target, v);
                }
                if (v == null || v is Object || v is string || t.IsValueType) continue;
                if (v is IEnumerable) { foreach (var item in (IEnumerable)v) if (item != null && !(item is Object) && item.GetType().IsClass && !(item is string)) SerializedDefaults(item, depth + 1); }
                else SerializedDefaults(v, depth + 1);
            }
        }

        internal static void Populate(object target, string json, Func<string, Type, Object> load)
        {
            var saved = resolve;
            resolve = load;
            try
            {
                using (var reader = new JsonTextReader(new StringReader(json)))
                    serializer.Populate(reader, target);
            }
            finally { resolve = saved; }
            SerializedDefaults(target, 0);
        }

        internal static string ToJson(object obj, bool pretty)
        {
            if (obj == null) return "";
            var writer = new StringWriter();
            serializer.Serialize(new JsonTextWriter(writer) { Formatting = pretty ? Formatting.Indented : Formatting.None }, obj);
            return writer.ToString();
        }

        class EngineContractResolver : DefaultContractResolver
        {
            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                return Fields(type).Select(f =>
                {
                    var p = CreateProperty(f, MemberSerialization.Fields);
                    p.PropertyName = f.Name;
                    p.Ignored = false;
                    p.Readable = p.Writable = true;
                    p.ShouldSerialize = null;
                    p.Required = Required.Default;
                    return p;
                }).ToList();
            }

            protected override JsonContract CreateContract(Type objectType)
            {
                var contract = base.CreateContract(objectType);
                if (contract is JsonObjectContract && objectType.GetConstructor(Type.EmptyTypes) == null && !objectType.IsValueType)
                    // The engine makes a class without a parameterless constructor without running one.
                    contract.DefaultCreator = () => objectType.GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                        ? Activator.CreateInstance(objectType, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(objectType);
                return contract;
            }
        }

        // A field that refers to another asset holds that asset's path; reading it loads the asset.
        class ReferenceConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) { return typeof(Object).IsAssignableFrom(objectType); }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer s)
            {
                // This stub reads a reference as an asset path string and loads that asset, unlike
                // Unity's JsonUtility, which stores references as instance IDs.
                var token = JToken.Load(reader);
                if (token.Type != JTokenType.String) return null;
                var path = (string)token;
                return string.IsNullOrEmpty(path) || resolve == null ? null : resolve(path, objectType);
            }

            // The object given to ToJson is written out; objects it refers to are written as their names.
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer s)
            {
                // This stub writes a referenced object as its name, unlike Unity's JsonUtility,
                // which writes references as instance IDs.
                var o = value as Object;
                if (o == null) writer.WriteNull();
                else if (writer.Path != "") writer.WriteValue(o.name);
                else
                {
                    writer.WriteStartObject();
                    foreach (var f in Fields(value.GetType()))
                    {
                        writer.WritePropertyName(f.Name);
                        s.Serialize(writer, f.GetValue(value));
                    }
                    writer.WriteEndObject();
                }
            }
        }
    }
}
