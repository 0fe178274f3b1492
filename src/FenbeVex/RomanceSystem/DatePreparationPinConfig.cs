/*
 * Plain config for one date-preparation pin: its title and the energy total needed to fill it.
 */
namespace FenbeVex.RomanceSystem
{
    public class DatePreparationPinConfig
    {
        public string Title;
        public int Energy;
    }
}
