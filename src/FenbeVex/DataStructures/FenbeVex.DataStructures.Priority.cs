/*
 * Priority levels from Low at 0 up to Immediate at 4.
 */
namespace FenbeVex.DataStructures
{
    public enum Priority
    {
        Low = 0,
        Normal = 1,
        High = 2,
        Urgent = 3,
        Immediate = 4,
    }
}
