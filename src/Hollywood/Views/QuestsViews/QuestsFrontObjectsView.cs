/*
 * On Awake, initialises and injects itself, then dispatches a GameObjectEvent carrying this type
 * and its transform so listeners can find this object.
 */
using FenbeVex.Game.Events;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using FenbeVex.IoC.MCVS;

namespace Hollywood.Views.QuestsViews
{
    public class QuestsFrontObjectsView : View
    {
        [Inject]
        private IEventManager eventManager;

        private void Awake()
        {
            this.Init();
            // Injection has to run before the check below, or eventManager stays null and no event
            // is sent.
            this.InjectMono();

            if (eventManager != null)
            {
                var gameObjectEvent = new GameObjectEvent();
                gameObjectEvent.type = this.GetType();
                gameObjectEvent.transform = transform;
                gameObjectEvent.Dispatch();
            }
        }
    }
}
