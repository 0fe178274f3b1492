/*
 * Config for moving to a location: a time value limited to 0–10 in the inspector, a message, the
 * target, an outdoor camera start location and a prefab excluded from JSON.
 */
using FenbeVex.Core.Utilities.Bridge;
using Newtonsoft.Json;
using UnityEngine;

namespace FenbeVex.LocationSystem
{
    public class LocationTransitionConfig : LanveTor
    {
        [Range(0, 10)]
        public float time;
        public string message;
        public LocationConfig location;
        [Tooltip("If you transition from indoor scene to an outdoor scene, choose the locationConfig where the camera should start when the outdoor scene is loaded")]
        public LocationConfig cameraStartLocation;

        [JsonIgnore]
        public GameObject prefab;
    }
}
