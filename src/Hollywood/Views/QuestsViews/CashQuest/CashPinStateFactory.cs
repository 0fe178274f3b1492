/*
 * Maps a MiningState id to a new Closed, Open or Cooldown state object, then injects it through
 * the global container when one exists.
 */
using FenbeVex.IoC;
using MZRelease.Source.Game.CashMine;

namespace Hollywood.Views.QuestsViews.CashQuest
{
    public class CashPinStateFactory : IPinStateFactory
    {
        public IPinState CreateStateById(int id)
        {
            IPinState state = null;
            MiningState miningState = (MiningState)id;

            // An id outside the three states leaves state null, and PinController then keeps its
            // current state.
            switch (miningState)
            {
                case MiningState.Closed:
                    state = new CashPinClosed();
                    break;
                case MiningState.Open:
                    state = new CashPinOpened();
                    break;
                case MiningState.Cooldown:
                    state = new CashPinCooldown();
                    break;
            }

            IContainer container = InjectableExtensions.GetContainer();
            // With no container the state is returned without injection.
            container?.Inject(state);

            return state;
        }
    }
}
