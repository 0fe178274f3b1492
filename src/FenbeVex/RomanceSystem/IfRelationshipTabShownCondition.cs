/*
 * Becomes true when a RelationshipInterestTabViewEvent is raised. OnInit registers the handler
 * with the injected event manager. OnCheck alone always reports false, so the only true result is
 * the one yielded by the handler when the event arrives.
 */
using ParadoxNotion.Design;
using FenbeVex.Game.Events;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;

namespace FenbeVex.RomanceSystem
{
    public class IfRelationshipTabShownCondition : RomanceCondition
    {
        [Inject]
        private IEventManager eventManager;

        protected override string info
        {
            get
            {
                return $"Relationship tab shown";
            }
        }

        protected override string OnInit()
        {
            this.eventManager.AddListener<RelationshipInterestTabViewEvent>(this.RelationshipInterestTabViewEventHandler);
            return null;
        }

        protected override bool OnCheck()
        {
            return false;
        }

        private void RelationshipInterestTabViewEventHandler(RelationshipInterestTabViewEvent e)
        {
            this.YieldReturn(true);
        }
    }
}
