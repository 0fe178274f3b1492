using System;
using System.Reflection;
using Fabric.Runtime.Internal;
using UnityEngine;

namespace Fabric.Runtime
{
    public class Fabric
    {
        private static readonly Impl impl;

        static Fabric()
        {
            impl = Impl.Make ();
        }

        public static void Initialize ()
        {
    #if UNITY_ANDROID
            string kitClasses = impl.Initialize ();
            if (string.IsNullOrEmpty (kitClasses)) {
                return;
            }
            string[] kitList = kitClasses.Split (',');
            foreach (var kitMethod in kitList) {
                Fabric.Initialize (kitMethod);
            }
    #endif
        }

        internal static void Initialize(string kitMethod)
        {
            var splitAt = kitMethod.LastIndexOf ('.');
            var kitClassStr = kitMethod.Substring (0, splitAt);
            var kitMethodStr = kitMethod.Substring (splitAt + 1);
            Type kitClass = Type.GetType (kitClassStr);
            if (kitClass == null) {
                return;
            }
            MethodInfo methodInfo = kitClass.GetMethod (kitMethodStr, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Public);
            if (methodInfo == null) {
                return;
            }
            var kit = typeof(ScriptableObject).IsAssignableFrom (kitClass) ? ScriptableObject.CreateInstance(kitClass) : Activator.CreateInstance(kitClass);
            if (kit == null) {
                return;
            }

            methodInfo.Invoke (kit, new object[] { });
        }
    }
}
