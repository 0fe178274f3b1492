/*
 * A serializable entry that ties a mood to a title, a 0 to 1 range value, a color and a sprite.
 */
using System;
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
	[Serializable]
	public class RomanceCharacterMoodConfig
	{
		public string title;
		public RomanceMood mood;
		[Range(0f, 1f)]
		public float range;
		public Color color;
		public Sprite sprite;
	}
}
