/*
 * Romance dialog options with explicit values; None is 0 and the default.
 */
namespace FenbeVex.RomanceSystem
{
    public enum RomanceDialogOption
    {
        None = 0,
        Kiss = 1,
        Hug = 2,
        Invite = 3
    }
}
