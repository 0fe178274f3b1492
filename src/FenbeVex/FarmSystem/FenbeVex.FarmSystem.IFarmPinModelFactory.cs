/*
 * Factory that creates a farm pin model from a name string.
 */
using FenbeVex.Patterns;

namespace FenbeVex.FarmSystem
{
    public interface IFarmPinModelFactory: IFactory
    {
        IFarmPinModel Create(string name);
    }
}
