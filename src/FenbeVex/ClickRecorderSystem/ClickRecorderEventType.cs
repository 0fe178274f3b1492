/*
 * Four click recorder events: record button clicked, record click, play and delete.
 */
namespace FenbeVex.ClickRecorderSystem
{
    public enum ClickRecorderEventType
    {
        RecordButtonClicked,
        RecordClick,
        PlayRecord,
        DeleteRecord
    }
}
