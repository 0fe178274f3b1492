/*
 * Common base class for the game's NodeCanvas actions. It has no members and carries the
 * FenbeVex/StateMachines editor category.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace FenbeVex.StateMachines
{
	[Category("FenbeVex/StateMachines")]
	public class GameAction : ActionTask
	{
	}
}
