using FenbeVex.Patterns;
using UnityEngine;

namespace FenbeVex.GameResourceSystem
{
    /// <summary>
    /// The game resource may not be available, and may contain required time that may not be available yet
    /// so we maintain two versions, user and required, to then compare and decide how to show a resource
    /// </summary>
    public class RequiredResourceViewData : IStruct
    {
        /// <summary>
        /// Both values are kept as display strings; userHas carries the outcome of the comparison.
        /// </summary>
        public Sprite sprite;
        public string userValue;
        public string requiredValue;
        public bool userHas;
    }
}
