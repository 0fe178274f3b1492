/*
 * Menu entry under Behavior Tree/Parallel, adding nothing beyond BehaviorNode.
 */
using NodeEditorFramework;

namespace FenbeVex.BehaviorTree
{
	[Node(false, "Behavior Tree/Parallel/Parallel Node")]
	public class ParallelNode : BehaviorNode
	{
	}
}
