/*
 * Assignment helpers that write a new value only when it differs from the current one, and return
 * true when a write happened.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FenbeVex.UI {
	internal static class MZSetPropertyUtility {
		public static bool SetColor(ref Color currentValue, Color newValue) {
			// Compares the four channels with exact float equality, so a difference of even 0.0001
			// counts as a change.
			if (currentValue.r == newValue.r && currentValue.g == newValue.g && currentValue.b == newValue.b && currentValue.a == newValue.a)
				return false;

			currentValue = newValue;
			return true;
		}

		public static bool SetStruct<T>(ref T currentValue, T newValue) where T : struct {
			if (EqualityComparer<T>.Default.Equals(currentValue, newValue))
				return false;

			currentValue = newValue;
			return true;
		}

		public static bool SetClass<T>(ref T currentValue, T newValue) where T : class {
			// Two nulls count as equal and return false. Otherwise the comparison uses
			// currentValue.Equals, so a type's own equality decides.
			if ((currentValue == null && newValue != null) || (currentValue != null && !currentValue.Equals(newValue))) {
				currentValue = newValue;
				return true;
			}
			return false;
		}
	}
}
