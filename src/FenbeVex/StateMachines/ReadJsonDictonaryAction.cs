/*
 * Loads a TextAsset from a resource path and deserializes its text with Json.NET into a
 * string-to-string dictionary stored in the blackboard. If the asset is not found, the variable
 * keeps its old value. The action succeeds either way.
 */
using FenbeVex.IoC;
using FenbeVex.ResourcesEngine;
using Newtonsoft.Json;
using NodeCanvas.Framework;
using System.Collections.Generic;

namespace FenbeVex.StateMachines
{
	public class ReadJsonDictonaryAction : GameAction
	{
		public BBParameter<string> path;
		[BlackboardOnly]
		public BBParameter<Dictionary<string, string>> setJsonDictonaryAs;

		[Inject]
		IResourceManager resManager;

		protected override string info { get { return "Set " + setJsonDictonaryAs + " from " + path; } }

		protected override void OnExecute()
		{
			var json = resManager.Load<UnityEngine.TextAsset>(path.value);
			if (json != null)
			{
				// Malformed JSON makes Json.NET throw here, before EndAction is reached.
				var dictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(json.text);
				setJsonDictonaryAs.value = dictionary;
			}

			EndAction(true);
		}
	}
}
