/*
 * Declares an Init that takes one location by ref, so it may replace the caller's variable, along
 * with a second location.
 */
using FenbeVex.UserSystem;

namespace FenbeVex.LocationSystem
{
    public interface IAbstractChangeLocationButtonViewUtility
    {
        void Init(ref LocationConfig location, LocationConfig tempLocation);
    }
}
