/*
 * Stores a new list holding character1 and then character2 in the blackboard. Null values are
 * added as they are, so the list always has exactly two entries.
 */
using FenbeVex.Configs;
using FenbeVex.IoC;
using NodeCanvas.Framework;
using System.Collections.Generic;

namespace FenbeVex.StateMachines
{
	public class GetCharactersListAction : GameAction
	{
		[BlackboardOnly]
		public BBParameter<List<CharacterConfig>> saveCharactersAs;
		[BlackboardOnly]
		public BBParameter<CharacterConfig> character1;
		[BlackboardOnly]
		public BBParameter<CharacterConfig> character2;

		protected override string info { get { return "Save " + saveCharactersAs; } }

		protected override void OnExecute()
		{
			var list = new List<CharacterConfig>();
			list.Add(character1.value);
			list.Add(character2.value);
			saveCharactersAs.value = list;
			EndAction (true);
		}
	}
}
