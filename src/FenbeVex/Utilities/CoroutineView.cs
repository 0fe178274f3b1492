/*
 * Empty MonoBehaviour used only as CoroutineExecutor's host for coroutines.
 */
using UnityEngine;

namespace FenbeVex.Utilities {
	public class CoroutineView : MonoBehaviour {
		
	}
}
