using UnityEngine;

namespace FenbeVex.Common.Parallax
{
    /// <summary>
    /// Marks the parallax background of a scene; popups find it to reach the world canvas above it.
    /// </summary>
    public class ParallaxBackground : MonoBehaviour
    {
    }
}
