using System;
using UnityEngine;

namespace FenbeVex.AndroidPermissionsSystem
{
    /// <summary>
    /// Receives the answer to a permission request, one call per permission; Android may call it
    /// outside the main thread.
    /// </summary>
    public class AndroidPermissionCallback : AndroidJavaProxy
    {
        private readonly Action<string> onGranted;
        private readonly Action<string> onDenied;

        public AndroidPermissionCallback(Action<string> onGranted, Action<string> onDenied)
            : base("com.unity3d.plugin.PermissionCallback")
        {
            this.onGranted = onGranted;
            this.onDenied = onDenied;
        }

        public void onPermissionGranted(string permissionName)
        {
            if (onGranted != null)
                onGranted(permissionName);
        }

        public void onPermissionDenied(string permissionName)
        {
            if (onDenied != null)
                onDenied(permissionName);
        }
    }
}
