/*
 * Empty LegacyNodeCanvas subclass giving behavior trees their own canvas type.
 */
using NodeEditorFramework;

namespace FenbeVex.BehaviorTree
{
	public class BehaviorTreeNodeCanvas : LegacyNodeCanvas {
	}
}
