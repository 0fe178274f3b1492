using UnityEngine;

using System;
using FenbeVex.AndroidPermissionsSystem;
using FenbeVex.Core.Tasks;
using Task = FenbeVex.Core.Tasks.Task;

/// <summary>
/// Startup gate on Android that asks for external storage read access before loading the first
/// scene.
/// </summary>
public class AndroidGameStart : MonoBehaviour
{    
    [SerializeField]
    GameStart gameStart;

    private const string STORAGE_PERMISSION = "android.permission.READ_EXTERNAL_STORAGE";
    private AndroidPermissionsManager androidPermissionsManager;

    private SimpleTaskQueue taskQueue = new SimpleTaskQueue();

    void Start()
    {
        // Also creates androidPermissionsManager on Android, which the request below relies on.
        bool isPermissionNeeded = RequestPermissionNeeded();

        if (isPermissionNeeded)
        {
            // The permission callbacks may arrive outside Unity's main thread, so scene loading
            // goes through the task queue that Update drains on the main thread.
            androidPermissionsManager.RequestPermission(new string[] { STORAGE_PERMISSION },
                new AndroidPermissionCallback(
                new Action<string>((grantedPermission) => {
                    taskQueue.Add(new Task(() => { gameStart.LoadStartScene(); }));
                }),
                new Action<string>((deniedPermission) => {
                    // A denial still starts the game, so it also runs without storage access.
                    taskQueue.Add(new Task(() => { gameStart.StartGame(); }));
                })));
        }
        else
        {
            // A granted permission reloads the start scene instead. The object is destroyed only
            // here, because the permission path still needs Update to drain the queue.
            gameStart.StartGame();
            Destroy(gameObject);
        }  
    }

    private void Update()
    {
        taskQueue.Update();
    }

    private bool RequestPermissionNeeded()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            androidPermissionsManager = new AndroidPermissionsManager();
            var permissionGranted = androidPermissionsManager.IsPermissionGranted(STORAGE_PERMISSION);
            if (!permissionGranted)
            {
                return true;
            }
        }

        return false;
    }  
}
