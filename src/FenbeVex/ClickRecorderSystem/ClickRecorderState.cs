/*
 * Three click recorder states; Idle is the zero default, then Recording and Playing.
 */
namespace FenbeVex.ClickRecorderSystem
{
    public enum ClickRecorderState
    {
        Idle,
        Recording,
        Playing,
    }
}
