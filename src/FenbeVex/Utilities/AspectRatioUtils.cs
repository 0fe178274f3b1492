/*
 * Reduces a width and height to the smallest whole-number ratio found by multiplying the decimal
 * ratio upward. It also checks the screen shape for a narrow-ratio test.
 */
using System;
using UnityEngine;

namespace  FenbeVex.Utilities  {
	public class AspectRatioUtils {
		public AspectRatioUtils () {
		}

		public Vector2 GetAspectRatio (int x, int y) {
			float dec = (float)x / (float)y;
			int i = 0;
			while (true) {
				i+=1;
				// Stops at the first multiplier where the product, rounded to two decimals, equals
				// the nearest integer. For 1920x1080, dec is 1.777…; i from 1 to 8 fails, and i=9
				// gives 16.00, so the result is (16, 9).
				if (Math.Round (dec * i, 2) == Mathf.RoundToInt (dec * i)) {
					break;
				}
			}
			return new Vector2 ((float)Math.Round (dec * i, 2), i);
		}

		public Vector2 GetAspectRatio (Vector2 xy) {
			float dec = (float)xy.x / (float)xy.y;
			int i = 0;
			while (true) {
				i+=1;
				if (Math.Round (dec * i, 2) == Mathf.RoundToInt (dec * i)) {
					break;
				}
			}
			return new Vector2 ((float)Math.Round (dec * i, 2), i);
		}

		public Vector2 GetAspectRatio (int x, int y, bool debug) {
			float dec = (float)x / (float)y;
			int i = 0;
			while (true) {
				i+=1;
				if (Math.Round (dec * i, 2) == Mathf.RoundToInt (dec * i)) {
					break;
				}
			}

			// The logged value is the unrounded dec*i, so it can differ slightly from the returned
			// x.
			if (debug)
				Debug.Log ("Aspect ratio is " + dec * i + ":" + i + " (Resolution: " + x + "x" + y + ")");

			return new Vector2 ((float)Math.Round (dec * i, 2), i);
		}

		public Vector2 GetAspectRatio (Vector2 xy, bool debug) {
			float dec = (float)xy.x / (float)xy.y;
			int i = 0;
			while (true) {
				i+=1;
				if (Math.Round (dec * i, 2) == Mathf.RoundToInt (dec * i)) {
					break;
				}
			}

			if (debug)
				Debug.Log ("Aspect ratio is " + dec * i + ":" + i + " (Resolution: " + xy.x + "x" + xy.y + ")");

			return new Vector2 ((float)Math.Round (dec * i, 2), i);
		}

		/// <summary>
		/// True when the width-to-height ratio is below 1.5: 2048x1536 gives 1.33 (true), and
		/// 1920x1080 gives 1.78 (false).
		/// </summary>
		public bool IsIPad {
			get {
				float aspectRatio = (float)Screen.width / (float)Screen.height;

				if (aspectRatio < 1.5f)
					return true;

				return false;
			}
		}
	}
}
