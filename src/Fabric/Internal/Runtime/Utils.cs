/*
 * Writes debug-level messages to the Android system log through the Java android.util.Log class.
 */
using UnityEngine;

namespace Fabric.Internal.Runtime
{
    public static class Utils
    {
        public static void Log(string kit, string message)
        {
            AndroidJavaClass Log = new AndroidJavaClass("android.util.Log");
            Log.CallStatic<int>("d", kit, message);
        }
    }
}
