/*
 * Declares the camera manager: lifecycle calls, zoom setup, scene load and open hooks, and left
 * and right insets. It converts positions to bounds and moves the camera instantly or by tween,
 * along X or to a full position, with an optional completion callback.
 */
using FenbeVex.Core;
using FenbeVex.LocationSystem;
using UnityEngine;

namespace FenbeVex.SceneSystem
{
    public interface ICameraManager
    {
        void Init();
        void Uninit();

        void SetZoomParameters(float cameraZoomSize, float cameraZoomYPosition);

        Camera Cam { get; }
        
        void HandleSceneLoaded(SceneSwitchParams para);

        void HandleSceneOpen();

        float rightInset { get; set; }

        float leftInset { get; set; }

        void CheckForNewPosition(float targetPositionX, int targetWidth);

        void MoveCameraToDoor(LocationConfig door, bool moveCharacter);

        float GetBoundsPositionXGlobal(float value);

        float GetBoundsPositionX(float value);
        float GetBoundsPositionY(float value);

        void MoveCameraTo(float positionX);

        /// <summary>
        /// checkForDistance defaults to true and completeAction to null, so a plain call passes
        /// only the target.
        /// </summary>
        void TweenCameraTo(float tweenPositionX, bool checkForDistance = true, System.Action completeAction = null);

        void TweenCameraTo(Vector3 tweenPosition, bool checkForDistance = true, System.Action completeAction = null);

        void ResetPosition();

        Vector3 Position { get; set; }

        void UpdateCameraStartViewPosition(float xPos);

    }
}
