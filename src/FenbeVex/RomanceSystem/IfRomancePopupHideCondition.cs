/*
 * Becomes true when a RomancePopupEvent reports the popup as hidden. OnInit registers the handler
 * with the injected event manager. OnCheck alone always returns false, so the result arrives only
 * through YieldReturn.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using FenbeVex.Game.Events;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;

namespace FenbeVex.RomanceSystem
{
    public class IfRomancePopupHideCondition : RomanceCondition
    {
        [Inject]
        private IEventManager eventManager;

        protected override string info
        {
            get
            {
                return $"Romance popup hide";
            }
        }

        protected override string OnInit()
        {
            this.eventManager.AddListener<RomancePopupEvent>(this.RomancePopupEventHandler);
            return null;
        }

        protected override bool OnCheck()
        {
            return false;
        }

        private void RomancePopupEventHandler(RomancePopupEvent e)
        {
            // Events for a shown popup are ignored, and nothing is yielded for them.
            if (!e.shown)
            {
                this.YieldReturn(true);
            }
        }
    }
}
