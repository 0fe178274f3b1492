/*
 * Date conversation kinds; the enum declares no members, so only its default value exists.
 */
namespace FenbeVex.RomanceSystem
{
    public enum RomanceDateConversationType
    {
    }
}
