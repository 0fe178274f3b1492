/*
 * Orbits this camera around a pivot using the device gyroscope. Each frame, the unbiased rotation
 * rate is scaled and accumulated into a pitch and yaw rotation clamped to the configured angle
 * range. The camera is then placed at its starting distance from the pivot along that rotation,
 * facing the pivot. Start enables gyroscope input and OnDestroy disables it.
 */
using UnityEngine;

namespace Graphic.Effects
{
	public class GyroscopeCameraController : MonoBehaviour
	{
		[SerializeField]
		private Transform pivot;
		[SerializeField]
		private Vector2 minDeltaAngle;
		[SerializeField]
		private Vector2 maxDeltaAngle;
		private float distance;
		private Quaternion currentRotation = Quaternion.Euler(0, 0, 0);

		[SerializeField]
		private float moveMultiplier = 1.0f;

		void Start()
		{
			Input.gyro.enabled = true;
			distance = (pivot.position - transform.position).magnitude;
		}

		void OnDestroy()
		{
			Input.gyro.enabled = false;
		}

		void Update()
		{
			float deltaX = -Input.gyro.rotationRateUnbiased.x * moveMultiplier;

			float deltaY = -Input.gyro.rotationRateUnbiased.y * moveMultiplier;

			var deltaRotation = Quaternion.Euler(deltaX, deltaY, 0.0f);
			var newRotation = currentRotation * deltaRotation;

			var eulerAngles = newRotation.eulerAngles;
			// Euler angles come back in the range 0 to 360, so they are mapped to -180 to 180
			// before clamping. For example, 350 becomes -10, which a minimum of -20 keeps.
			float x = Mathf.Max(minDeltaAngle.x, Mathf.Min(normalizeAngle(eulerAngles.x), maxDeltaAngle.x));
			float y = Mathf.Max(minDeltaAngle.y, Mathf.Min(normalizeAngle(eulerAngles.y), maxDeltaAngle.y));
			currentRotation = Quaternion.Euler(x, y, 0.0f);

			var look = currentRotation * Vector3.forward * distance;
			// The camera sits behind the pivot along the rotated forward axis, at the distance
			// measured in Start.
			transform.position = pivot.position - look;
			transform.LookAt(pivot);
		}

		private float normalizeAngle(float angle)
		{
			return angle > 180.0f ? angle - 360.0f : angle;
		}
	}
}
