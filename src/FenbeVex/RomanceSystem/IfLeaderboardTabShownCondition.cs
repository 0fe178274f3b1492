/*
 * Becomes true when a RomanceLeaderboardTabViewEvent is raised. OnInit registers the handler with
 * the injected event manager, and returning null there signals a successful init. OnCheck alone
 * always reports false, so the true result arrives only through YieldReturn when the event fires.
 */
using ParadoxNotion.Design;
using FenbeVex.Game.Events;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;

namespace FenbeVex.RomanceSystem
{
    public class IfLeaderboardTabShownCondition : RomanceCondition
    {
        [Inject]
        private IEventManager eventManager;

        protected override string info
        {
            get
            {
                return $"Leaderboard tab shown";
            }
        }

        protected override string OnInit()
        {
            this.eventManager.AddListener<RomanceLeaderboardTabViewEvent>(this.RomanceLeaderboardTabViewEventHandler);
            return null;
        }

        protected override bool OnCheck()
        {
            return false;
        }

        private void RomanceLeaderboardTabViewEventHandler(RomanceLeaderboardTabViewEvent e)
        {
            this.YieldReturn(true);
        }
    }
}
