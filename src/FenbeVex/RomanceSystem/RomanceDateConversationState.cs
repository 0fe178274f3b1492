/*
 * Date conversation stages; None is first and so the default.
 */
namespace FenbeVex.RomanceSystem
{
    public enum RomanceDateConversationState
    {
        None,
        CallToDate,
        StartDate,
        FinishDate,
        CollectedDate,
        FailDate
    }
}
