/*
 * Romantic interest values; Man is 0 and so the default.
 */
namespace FenbeVex.RelationshipSystem
{
    public enum RomanticInterest
    {
        Man    = 0,
        Woman  = 1,
        None   = 2,
        Romance = 3
    }
}
