/*
 * On first access, loads a text asset, deserializes the items array of its JSON object into the
 * config list, and caches the result.
 */
namespace FenbeVex.Configs
{
	using System.Collections.Generic;
	using IoC;
	using Newtonsoft.Json;
	using ResourcesEngine;
	using UnityEngine;

	public abstract class JsonConfigsList<T>:IConfigsList<T> where T: class
	{
		[Inject] private IResourceManager resourceManager = null;
		private IEnumerable<T> configs = null;

		protected abstract string AssetPath { get; }

		public IEnumerable<T> Configs => this.configs?? (this.configs = this.GetConfigs());

		private IEnumerable<T> GetConfigs()
		{
			var json = this.resourceManager.Load<TextAsset>(this.AssetPath);
			if (json == null)
			{
				// Returning null leaves the cache empty, so the next access tries to load again.
				return null;
			}

			Container c = JsonConvert.DeserializeObject<Container>(json.text);
			return c.items;
		}

		private class Container
		{
			public T[] items = null;
		}
	}
}
