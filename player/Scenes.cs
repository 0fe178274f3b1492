using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The game's two scenes as the host would load them: built in code, since scene files are not part of the
    /// scripts. Scene 0 ("Start") holds AndroidGameStart, GameStart, the splash and its camera; scene 1 ("Main") the GameContext object.
    /// </summary>
    public static class Scenes
    {
        public static void Register()
        {
            EngineHost.RegisterScene(0, "Start", BuildStart);
            EngineHost.RegisterScene(1, "Main", BuildMain);
        }

        static void BuildStart()
        {
            var splash = new GameObject("SplashImage");
            var camera = new GameObject("SplashCamera");
            var gameStart = new GameObject("GameStart") { tag = "Start" }.AddComponent<GameStart>();
            // The gate destroys its own object once the game starts, so it stands apart from GameStart.
            var androidStart = new GameObject("AndroidGameStart").AddComponent<AndroidGameStart>();
            Wire(gameStart, "splashImageGameObject", splash);
            Wire(gameStart, "cameraObject", camera);
            Wire(androidStart, "gameStart", gameStart);
        }

        static void BuildMain()
        {
            // The composition root, once the game's shell is in the build; its serialized views are blank
            // placeholders, since the scene's art is not part of the scripts.
            var contextType = typeof(GameStart).Assembly.GetType("Hollywood.Contexts.GameContext");
            if (contextType == null) return;
            new GameObject("AudioManager");
            new GameObject("PhotoBoothRoot");
            var context = new GameObject("GameContext");
            var component = context.AddComponent(contextType);
            FillPlaceholders(component);
            // The scene's main font asset (GameController checks a saved player name against it).
            Wire(component, "mainFont", Resources.Load("Fonts/MainFont", typeof(TMPro.TMP_FontAsset)));
        }

        // The fields of scene 1's objects that refer to prefabs (the code instantiates them), not to objects of the scene.
        static readonly string[] PrefabFields = { "errorConfirmPopupPrefab", "sendReportPopup" };

        // Every serialized field of a component or GameObject type gets an object of its own, as a child: the prefab
        // that data/ describes for that type, or a blank placeholder. A field that refers to a prefab gets the prefab
        // itself, inactive and in no scene, as in the engine.
        public static void FillPlaceholders(Component component)
        {
            for (var t = component.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsPublic && !f.GetCustomAttributes(typeof(SerializeField), true).Any()) continue;
                    if (f.GetValue(component) as UnityEngine.Object != null) continue;
                    var isComponent = typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract;
                    if (f.FieldType != typeof(GameObject) && !isComponent) continue;
                    if (isComponent && PrefabFields.Contains(f.Name))
                    {
                        f.SetValue(component, Resources.Load(f.FieldType.FullName.Replace('.', '/'), f.FieldType));
                        continue;
                    }
                    var go = isComponent
                        ? (GameObject)UnityEngine.Object.Instantiate(Resources.Load(f.FieldType.FullName.Replace('.', '/'), typeof(GameObject)), component.transform)
                        : new GameObject(f.Name, typeof(RectTransform));
                    go.name = f.Name;
                    go.transform.SetParent(component.transform, false);
                    f.SetValue(component, isComponent ? (object)go.GetComponent(f.FieldType) : go);
                }
            }
        }

        static void Wire(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }
    }
}
