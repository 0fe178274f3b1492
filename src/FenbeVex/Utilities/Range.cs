/*
 * Inclusive integer range: with min 2 and max 5, both 2 and 5 pass InRange.
 */
namespace FenbeVex.Utilities
{
    public class Range
    {
        public int min;
        public int max;

        public Range()
        {
        }

        public bool InRange(int val)
        {
            return val >= min && val <= max;
        }
    }
}
