/*
 * Scales a Transform's localScale, either relative to its current value or to absolute values. An
 * omitted axis defaults to 1: ScaleBy then leaves it unchanged, and ScaleTo sets it to 1.
 */
using UnityEngine;

namespace FenbeVex.Utilities
{
    public static class TransformExtension
    {
        public static void ScaleBy(this Transform transform, float factorX = 1f, float factorY = 1f, float factorZ = 1f)
        {
            transform.localScale = new Vector3(transform.localScale.x * factorX, transform.localScale.y * factorY,
                transform.localScale.z * factorZ);
        }

        public static void ScaleTo(this Transform transform, float scaleX = 1f, float scaleY = 1f, float scaleZ = 1f)
        {
            transform.localScale = new Vector3(scaleX, scaleY, scaleZ);
        }
    }
}
