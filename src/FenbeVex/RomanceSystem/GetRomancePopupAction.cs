/*
 * Subscribes to RomancePopupEvent and then finishes immediately. The popup view is therefore
 * written to the blackboard later, whenever such an event is raised, rather than while this action
 * runs.
 */
namespace FenbeVex.RomanceSystem
{
    using FenbeVex.Game.Events;
    using FenbeVex.IoC;
    using Hollywood.Views.RomanceViews;
    using FenbeVex.IoC.Events;
    using NodeCanvas.Framework;

    public class GetRomancePopupAction : RomanceAction
    {
        [Inject]
        private IEventManager eventManager;

        [BlackboardOnly]
        public BBParameter<IRomancePopup> saveRomancePopupAs;

        protected override string info
        {
            get { return string.Format("Save " + saveRomancePopupAs); }
        }

        protected override void OnExecute()
        {
            eventManager.AddListener<RomancePopupEvent>(RomancePopupEventHandler);

            EndAction(true);
        }

        /// <summary>
        /// Stores the event's view. If that assignment throws, the handler unsubscribes itself, so
        /// later events are no longer received.
        /// </summary>
        private void RomancePopupEventHandler(RomancePopupEvent e)
        {
            try
            {
                saveRomancePopupAs.value = e.view;
            }
            catch
            {
                eventManager.RemoveListener<RomancePopupEvent>(RomancePopupEventHandler);
            }
        }
    }
}
