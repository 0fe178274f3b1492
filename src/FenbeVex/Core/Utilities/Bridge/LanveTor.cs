/*
 * Declares an empty ScriptableObject type with no fields or behavior.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace FenbeVex.Core.Utilities.Bridge {
	public class LanveTor : ScriptableObject {
	}
}
