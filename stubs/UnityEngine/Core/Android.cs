// Stand-in for the engine's Android bridge (AndroidJavaObject/Class/Proxy, AndroidJNI): a device stand-in.
// Its answers come from StandInSettings (permission granted or refused, SDK level, free disk space);
// a Java class that the device doesn't know answers with default values and a warning.
using System;
using System.Linq;

namespace UnityEngine
{
    public struct jvalue { public IntPtr l; public int i; public long j; public bool z; }

    public class AndroidJavaException : Exception { public AndroidJavaException(string message) : base(message) { } }

    public partial class AndroidJavaObject : IDisposable
    {
        internal readonly string className;
        internal readonly object[] ctorArgs;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; ctorArgs = args; }

        public void Call(string methodName, params object[] args) { AndroidDevice.Answer(this, methodName, args, typeof(void)); }
        public T Call<T>(string methodName, params object[] args) { return (T)AndroidDevice.Answer(this, methodName, args, typeof(T)); }
        public void CallStatic(string methodName, params object[] args) { AndroidDevice.Answer(this, methodName, args, typeof(void)); }
        public T CallStatic<T>(string methodName, params object[] args) { return (T)AndroidDevice.Answer(this, methodName, args, typeof(T)); }
        public T Get<T>(string fieldName) { return (T)AndroidDevice.Answer(this, fieldName, new object[0], typeof(T)); }
        public T GetStatic<T>(string fieldName) { return (T)AndroidDevice.Answer(this, fieldName, new object[0], typeof(T)); }
        /// <summary>
        /// The value is ignored in this stub, unlike Unity, which writes the Java field, so a later
        /// Get here doesn't see it.
        /// </summary>
        public void Set<T>(string fieldName, T value) { }
        public void SetStatic<T>(string fieldName, T value) { }
        /// <summary>
        /// Always IntPtr.Zero in this stub, where Unity gives the object's JNI reference.
        /// </summary>
        public IntPtr GetRawObject() { return IntPtr.Zero; }
        public IntPtr GetRawClass() { return IntPtr.Zero; }
        public void Dispose() { }
    }

    public partial class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public partial class AndroidJavaProxy
    {
        public readonly string javaInterface;
        public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }
        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            var m = GetType().GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == args.Length);
            if (m == null) throw new Exception("No such proxy method: " + javaInterface + "." + methodName);
            return m.Invoke(this, args) as AndroidJavaObject;
        }
        public virtual AndroidJavaObject Invoke(string methodName, AndroidJavaObject[] javaArgs) { return Invoke(methodName, javaArgs.Cast<object>().ToArray()); }
    }

    public static class AndroidJNI
    {
        /// <summary>
        /// Always IntPtr.Zero in this stub, unlike Unity, which looks the class up through JNI; the
        /// method-ID and object calls below also give zero.
        /// </summary>
        public static IntPtr FindClass(string name) { return IntPtr.Zero; }
        public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args) { return IntPtr.Zero; }
        // The one string the game asks for this way is the app's files folder (File.getAbsolutePath): the persistent data folder.
        public static string CallStringMethod(IntPtr obj, IntPtr methodID, jvalue[] args) { return Application.persistentDataPath; }
    }

    public static class AndroidJNIHelper
    {
        public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature) { return IntPtr.Zero; }
    }

    // The device's answers, by Java class and member name.
    static class AndroidDevice
    {
        const int PermissionGranted = 0, PermissionDenied = -1;

        // Permissions the user granted when asked, kept until the engine is reset.
        static readonly System.Collections.Generic.HashSet<string> granted = new System.Collections.Generic.HashSet<string>();
        static AndroidDevice() { EngineHost.ResetHooks += () => granted.Clear(); }

        internal static object Answer(AndroidJavaObject target, string member, object[] args, Type result)
        {
            switch (target.className + "." + member)
            {
                case "com.unity3d.player.UnityPlayer.currentActivity": return new AndroidJavaObject("android.app.Activity");
                case "android.os.Build$VERSION.SDK_INT": return StandInSettings.AndroidSdkInt;
                case "android.app.Activity.checkSelfPermission":
                case "android.support.v4.content.ContextCompat.checkSelfPermission":
                    return StandInSettings.Permissions == "granted" || granted.Contains((string)args[0]) ? PermissionGranted : PermissionDenied;
                case "android.app.Activity.requestPermissions":
                    // The device answers through the activity's permission result, forwarded to the proxy.
                    var proxy = args.OfType<AndroidJavaProxy>().FirstOrDefault();
                    var grants = StandInSettings.Permissions != "denied";
                    foreach (var permission in args.OfType<string[]>().SelectMany(p => p))
                    {
                        if (grants) granted.Add(permission);
                        proxy?.Invoke(grants ? "onPermissionGranted" : "onPermissionDenied", new object[] { permission });
                    }
                    return null;
                case "android.os.StatFs.getAvailableBytes": return StandInSettings.FreeDiskBytes;
                case "android.util.Log.d":
                    Debug.Log("[android] " + string.Join(": ", args.Select(a => a?.ToString())));
                    return 0;
            }
            Debug.LogWarning("Android device stand-in: no answer for " + target.className + "." + member);
            // A member not listed above gives null, or the default of a value type such as 0 for
            // int, after a warning; Unity would call into Java and throw AndroidJavaException for
            // a member that doesn't exist.
            return result == typeof(void) || !result.IsValueType ? null : Activator.CreateInstance(result);
        }
    }
}
