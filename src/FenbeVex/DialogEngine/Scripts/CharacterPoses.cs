/*
 * Serializable record pairing a character config with animation and blend name strings.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;
using FenbeVex.Configs;

namespace FenbeVex.DialogEngine.Scripts
{
	[Serializable]
	public class CharacterPoses
	{
		public CharacterConfig character;
		public string anim;
		public string blend;
	}
}
