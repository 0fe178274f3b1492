using UnityEngine;

namespace FenbeVex.QuestEngine.Configs
{
    /// <summary>
    /// Translated into integer: left=1, right=0
    /// </summary>
    public enum DirectionEnum
    { 
        /// <summary>
        /// Facing right
        /// </summary>
        Right=0,
        /// <summary>
        /// Facing left
        /// </summary>
        Left=1
    }
}
