/*
 * Declares a factory building a predate character model from data and a date config.
 */
namespace FenbeVex.RomanceSystem
{
    public interface IPredateModelFactory
    {
        IPredateCharacterModel Create(PredateData data, RomanceDateConfig dateConfig);
    }
}
