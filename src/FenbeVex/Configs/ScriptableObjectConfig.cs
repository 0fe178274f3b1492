/*
 * Loads a scriptable object config from a fixed path the first time Value is read and reuses it
 * afterwards.
 */
namespace FenbeVex.Configs
{
	using IoC;
	using ResourcesEngine;
	using UnityEngine;

	public abstract class ScriptableObjectConfig<TConfigType> : IScriptableObjectConfig<TConfigType> where TConfigType : ScriptableObject
	{
		private TConfigType config;

		[Inject] private IResourceManager resourceManager = null;
		protected abstract string ConfigPath { get; }

		public TConfigType Value => this.config ?? (this.config = this.LoadConfig());

		private TConfigType LoadConfig()
		{
			// A null result is not cached, so the next read of Value retries the load.
			return this.resourceManager.LoadAsset<TConfigType>(this.ConfigPath);
		}
	}
}
