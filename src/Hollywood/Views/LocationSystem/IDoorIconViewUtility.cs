using FenbeVex.LocationSystem;

namespace Hollywood.Views.LocationSystem
{
    /// <summary>
    /// Prepares a door icon's location before its door view is made.
    /// </summary>
    public interface IDoorIconViewUtility
    {
        void Init(ref LocationConfig location, LocationConfig tempLocation);
    }
}
