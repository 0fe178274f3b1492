/*
 * Caches configs by id and loads each one through the resource manager on first request; for
 * example, Path "Items" and id "sword" load "Items/sword".
 */
namespace FenbeVex.Configs
{
	using System.Collections.Generic;
	using IoC;
	using ResourcesEngine;
	using UnityEngine;

	public abstract class ConfigCollection<T> : IConfigCollection<T> where T: Object
	{
		[Inject] private IResourceManager resourceManager = null;

		private Dictionary<string, T> configs = new Dictionary<string, T>();

		public abstract string Path { get;}

		public T GetConfig(string id)
		{
			T conf;
			if (!this.configs.TryGetValue(id, out conf))
			{
				conf = this.resourceManager.Load<T>(this.Path + "/" + id);
				// A null load result is cached as well, so it is not retried.
				this.configs.Add(id, conf);
			}
			return conf;
		}

		public void AddConfig(string id, T config)
		{
			this.configs[id] = config;
		}
	}
}
