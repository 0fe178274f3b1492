/*
 * Impl subclass that Impl.Make returns on Android. It returns the string from a static Java
 * method, which Fabric.Initialize splits on commas.
 */
using UnityEngine;

namespace Fabric.Runtime.Internal
{
    class AndroidImpl : Impl
    {
        static readonly AndroidJavaClass FabricInitializer = new AndroidJavaClass(
            "io.fabric.unity.android.FabricInitializer");

        public AndroidImpl()
        {
        }

        public override string Initialize()
        {
            return FabricInitializer.CallStatic<string>("JNI_InitializeFabric");
        }
    }
}
