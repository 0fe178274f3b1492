/*
 * A serializable pair of a location and the characters configured for it.
 */
using System;
using FenbeVex.Configs;
using FenbeVex.LocationSystem;

namespace FenbeVex.RomanceSystem
{
	[Serializable]
	public class RomanceLocation
	{
		public LocationConfig location;
		public CharacterConfig[] characters;
	}
}
