/*
 * Declares a factory that builds a pin state from an int id.
 */
namespace Hollywood.Views.QuestsViews.CashQuest
{
    public interface IPinStateFactory
    {
        IPinState CreateStateById(int id);
    }
}
