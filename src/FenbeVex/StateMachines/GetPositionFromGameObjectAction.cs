/*
 * Declares an empty MonoBehaviour component with no fields or behavior.
 */
using UnityEngine;

namespace FenbeVex.StateMachines
{
	public class GetPositionFromGameObjectAction : MonoBehaviour {
	}
}
