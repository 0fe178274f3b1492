/*
 * Context is set to 3, so value 2 is unused and BigContext becomes 4.
 */
namespace FenbeVex.DialogEngine.Scripts
{
    public enum DialogTypeEnum
    {
        Standard,
        Internal,
        Context = 3,
        BigContext
    }
}
