/*
 * Condition that passes while the blackboard CharacterConfig variable holds a value rather than
 * null.
 */
using FenbeVex.Configs;
using FenbeVex.StateMachines;
using NodeCanvas.Framework;

namespace FenbeVex.RomanceSystem
{
	public class IfCharacterNotNullCondition : GameCondition
	{
		[BlackboardOnly]
		public BBParameter<CharacterConfig> character;

		protected override string info {
			get {
				return string.Format ("Character not null " + character);
			}
		}

		protected override bool OnCheck ()
		{
			return character.value != null;
		}
	}
}
