/*
 * Mutable holders for two or three values; the three-value class extends the pair, so it can stand
 * where a pair of the same first two types is expected.
 */
namespace FenbeVex.Core.Patterns.Tuples
{
    /// <summary>
    /// A pair of values.
    /// </summary>
    public class MZTuple<T1, T2>
    {
        public T1 v1;
        public T2 v2;

        public MZTuple(T1 v1, T2 v2)
        {
            this.v1 = v1;
            this.v2 = v2;
        }
    }

    /// <summary>
    /// Three values.
    /// </summary>
    public class MZTuple<T1, T2, T3> : MZTuple<T1, T2>
    {
        public T3 v3;

        public MZTuple(T1 v1, T2 v2, T3 v3) : base(v1, v2)
        {
            this.v3 = v3;
        }
    }
}
