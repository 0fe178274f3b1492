/*
 * Four behavior states: Visiting, Succeded, Failed and Runnung; Visiting is the default.
 */
namespace FenbeVex.BehaviorTree
{
    public enum BehaviorState
    {
        Visiting,
        Succeded,
        Failed,
        Runnung
    }
}
