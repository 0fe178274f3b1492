using UnityEngine;
using FenbeVex.DialogEngine.Scripts;
using FenbeVex.UserResourceEngine.Models;

namespace FenbeVex.LocationSystem
{
    /// <summary>
    /// Params used for opening a scene.
    /// </summary>
    public class SceneSwitchParams
    {
        public string sceneName;
        public LocationConfig currentLocation;
        public Rect sceneBounds;
        public GameObject prefab;
        public string message;
        public float loadingTime;
        /// <summary>
        /// Null means no camera position is requested; ChangeLocation sets it only when
        /// moveCameraAtLocation is on.
        /// </summary>
        public float? cameraX;
        /// <summary>
        /// The door the player used to enter this scene.
        /// </summary>
        public LocationConfig door;
        public SceneSwitchType sceneSwitchType;
        public bool fromTransition;
        public bool fromSameSceneTransition;
        public bool reload;
        public Conversation conversation;
        /// <summary>
        /// The switch type is the one value every instance must have, so it is required by the
        /// constructor and all other fields are optional.
        /// </summary>
        public SceneSwitchParams(SceneSwitchType sceneSwitchType)
        {
            this.sceneSwitchType = sceneSwitchType;
        }
    }
}
