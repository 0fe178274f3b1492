/*
 * Wraps Android permission calls made through JNI. The current activity is fetched from
 * UnityPlayer once and cached, and checkSelfPermission and requestPermissions are then called on
 * it. The SDK level is read from Build.VERSION afresh on each call. Answers to a request do not
 * come back as a return value; they arrive later on the AndroidPermissionCallback that was passed
 * in.
 */
using UnityEngine;

namespace FenbeVex.AndroidPermissionsSystem
{
    /// <summary>
    /// Checks and requests Android runtime permissions through the current activity.
    /// </summary>
    public class AndroidPermissionsManager
    {
        /// <summary>
        /// Matches Android's PackageManager.PERMISSION_GRANTED, the value checkSelfPermission
        /// returns for a granted permission.
        /// </summary>
        private const int PERMISSION_GRANTED = 0;
        private const int PERMISSIONS_REQUEST_CODE = 1;

        private AndroidJavaObject activity;

        private AndroidJavaObject Activity
        {
            get
            {
                // Only the first access crosses into Java; the UnityPlayer class handle is
                // disposed, but the activity reference is kept for later calls.
                if (activity == null)
                {
                    using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                    {
                        activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                    }
                }
                return activity;
            }
        }

        public int GetAndroidSDKInt()
        {
            using (var version = new AndroidJavaClass("android.os.Build$VERSION"))
            {
                return version.GetStatic<int>("SDK_INT");
            }
        }

        public bool IsPermissionGranted(string permissionName)
        {
            return Activity.Call<int>("checkSelfPermission", permissionName) == PERMISSION_GRANTED;
        }

        public void RequestPermission(string[] permissionNames, AndroidPermissionCallback callback)
        {
            Activity.Call("requestPermissions", permissionNames, PERMISSIONS_REQUEST_CODE, callback);
        }
    }
}
