/*
 * Condition that passes with about even odds, as Random.value lies between 0 and 1.
 */
using NodeEditorFramework;
using UnityEngine;

namespace FenbeVex.BehaviorTree
{
	[Node(false, "Behavior Tree/Condition/Demo Condition Node")]
	public class DemoConditionNode : ConditionNode
	{
		protected override bool Condition()
		{
			return Random.value < 0.5f;
		}
	}
}
