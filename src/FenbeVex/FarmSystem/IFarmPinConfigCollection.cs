using FenbeVex.Configs;

namespace FenbeVex.FarmSystem
{
    /// <summary>
    /// Farm pin configs by pin id.
    /// </summary>
    public interface IFarmPinConfigCollection : IConfigCollection<FarmPinConfig>
    {
    }
}
