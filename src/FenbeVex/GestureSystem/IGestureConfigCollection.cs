using FenbeVex.Configs;

namespace FenbeVex.GestureSystem
{
    /// <summary>
    /// Gesture configs by pin id.
    /// </summary>
    public interface IGestureConfigCollection : IConfigCollection<GestureConfig>
    {
    }
}
