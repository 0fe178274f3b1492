using UnityEngine;

namespace FenbeVex.Utilities
{
/// <summary>
/// Game object destroyer should be attached in order to cause a destruction after a given time
/// </summary>
    public class GameObjectDestroyer : MonoBehaviour
    {
        /// <summary>
        /// Destroy a game object, to which this script has been bound, after a given time span
        /// </summary>
        [SerializeField]
        private float destroyAfterSec;

        /// <summary>
        /// Start function destroys a game object, to which this script has been bound, after a given time span
        /// </summary>
        void Start()
        {
            // A value of 0 keeps the object. Any other value schedules one destruction when Start
            // runs.
            if (destroyAfterSec != 0.0f)
            {
                Destroy(gameObject, destroyAfterSec);
            }
        }
    }
}
