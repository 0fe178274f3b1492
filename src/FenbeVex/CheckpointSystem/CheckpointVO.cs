/*
 * Mutable key and value pair for one checkpoint; Clone returns a separate instance holding the
 * same key and value.
 */
using System;
using FenbeVex.Core.Patterns.Clone;
using Newtonsoft.Json;

namespace FenbeVex.CheckpointSystem
{
	[Serializable]
	public class CheckpointVO : ICloneable<CheckpointVO>
	{
		public string key;
		public int value;

		public CheckpointVO(string key, int value)
		{
			this.key = key;
			this.value = value;
		}

		public CheckpointVO Clone()
		{
			return new CheckpointVO(key, value);
		}
	}
}
