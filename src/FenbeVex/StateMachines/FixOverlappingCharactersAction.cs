/*
 * Calls FixCharacterPositions on the injected CharacterPositionUtility and ends with success as
 * soon as the call returns.
 */
using FenbeVex.IoC;
using FenbeVex.QuestEngine.Utilities;

namespace FenbeVex.StateMachines
{
	public class FixOverlappingCharactersAction : GameAction
	{
		[Inject]
		CharacterPositionUtility charcterPositionUtility;

		protected override string info { get { return "Fix Overlapping Characters"; } }

		protected override void OnExecute()
		{
			charcterPositionUtility.FixCharacterPositions ();

			EndAction (true);
		}
	}
}
