/*
 * Declares a sequence of pin waves with counts of waves left, finished pins and total pins.
 * GetNext fetches the following wave.
 */
namespace FenbeVex.Game.DynamicPins
{
    public interface IPinWavesModel<DataType> where DataType : class
    {
        int WavesLeft { get; }
        int FinishedPins { get; }
        int TotalPins { get; }
        IPinWave<DataType> GetNext();
    }
}
