/*
 * Passes the blackboard list of characters to the injected hide task and runs it. The action stays
 * running until the task's completion callback calls EndAction.
 */
using FenbeVex.Configs;
using FenbeVex.Game.Characters;
using FenbeVex.IoC;
using NodeCanvas.Framework;
using System.Collections.Generic;

namespace FenbeVex.StateMachines
{
	public class HideAllCharactersExceptAction : GameAction
	{
		[BlackboardOnly]
		public BBParameter<List<CharacterConfig>> characters;

		[Inject]
		IHideAllCharactersExceptTask hideAllCharactersExceptTask;

		protected override string info { get { return "Hide all characters but " + characters; } }

		protected override void OnExecute()
		{
			// Set before Run so the task reads this list when it starts.
			hideAllCharactersExceptTask.Characters = characters.value;
			hideAllCharactersExceptTask.Run (() => {
				EndAction (true);
			});
		}
	}
}
