/*
 * Romance conversation kinds, with values 0 to 2: Intro, Chat and Date.
 */
namespace FenbeVex.RomanceSystem
{
    public enum RomanceConversationType
    {
        Intro,
        Chat,
        Date
    }
}
