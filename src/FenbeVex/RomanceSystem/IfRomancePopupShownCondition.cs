/*
 * Becomes true when a RomancePopupEvent reports the popup as shown. The handler stores the popup
 * view from the event in a blackboard variable. OnInit registers the handler with the injected
 * event manager, and OnCheck alone always returns false.
 */
using Hollywood.Views.RomanceViews;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using FenbeVex.Game.Events;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;

namespace FenbeVex.RomanceSystem
{
    public class IfRomancePopupShownCondition : RomanceCondition
    {
        [BlackboardOnly]
        public BBParameter<IRomancePopup> saveRomancePopupAs;

        [Inject]
        private IEventManager eventManager;

        protected override string info
        {
            get
            {
                return $"Romance popup shown and save as {this.saveRomancePopupAs}";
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
            if (e.shown)
            {
                // The view is saved before yielding, so nodes that run on the true result can
                // already read it. Hide events leave the variable unchanged.
                this.saveRomancePopupAs.value = e.view;
                this.YieldReturn(true);
            }
        }
    }
}
