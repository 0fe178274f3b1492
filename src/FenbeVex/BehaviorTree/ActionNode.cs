/*
 * Abstract base that marks behavior nodes as actions; it adds no members of its own.
 */
using NodeEditorFramework;
using UnityEngine;
using FenbeVex.Utilities;

namespace FenbeVex.BehaviorTree
{
	public abstract class ActionNode : BehaviorNode
	{
	}
}
