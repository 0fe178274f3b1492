/*
 * Becomes true when a RomanceInterestTabViewEvent is raised. OnInit registers the handler with the
 * injected event manager. OnCheck alone always reports false, so the true result arrives only
 * through YieldReturn when the event fires.
 */
using ParadoxNotion.Design;
using FenbeVex.Game.Events;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;

namespace FenbeVex.RomanceSystem
{
    public class IfRomanceTabShownCondition : RomanceCondition
    {
        [Inject]
        private IEventManager eventManager;

        protected override string info
        {
            get
            {
                return $"Romance tab shown";
            }
        }

        protected override string OnInit()
        {
            this.eventManager.AddListener<RomanceInterestTabViewEvent>(this.RomanceInterestTabViewEventHandler);
            return null;
        }

        protected override bool OnCheck()
        {
            return false;
        }

        private void RomanceInterestTabViewEventHandler(RomanceInterestTabViewEvent e)
        {
            this.YieldReturn(true);
        }
    }
}
