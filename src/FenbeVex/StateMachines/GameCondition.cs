/*
 * Empty base that files the game's conditions under one editor category.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;


namespace FenbeVex.StateMachines
{
	[Category ("FenbeVex/StateMachines")]
	public class GameCondition : ConditionTask
	{
	}
}
