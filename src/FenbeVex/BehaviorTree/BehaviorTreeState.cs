/*
 * A behavior tree is either Idle or Running; Idle is the zero default.
 */
namespace FenbeVex.BehaviorTree
{
    public enum BehaviorTreeState
    {
        Idle,
        Running
    }
}
