/*
 * Distinguishes a plain dialog entry from an option.
 */
namespace FenbeVex.DialogEngine.Scripts
{
    public enum DialogType
    {
        Dialog,
        Option
    }
}
