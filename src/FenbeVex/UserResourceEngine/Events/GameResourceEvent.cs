using FenbeVex.IoC.Events;
using FenbeVex.UserResourceEngine.Configs;

namespace FenbeVex.UserResourceEngine.Events
{
    /// <summary>
    /// Sent to views to show, update or set resource amounts.
    /// </summary>
    public class GameResourceEvent : GameEvent
    {
        public enum GameResourceEventType
        {
            ShowDropItem, // a popup should be displayed whenever the reward is added
            UpdateView, // while revealing cards we update the counters and view progressively
            SetView // set the amount of resources user has 
        }

        public GameResourceEventType type;

        // a resource defined in a SO has its own id by default, this way we don't use this property
        public int id;

        public int value;

        public bool pending;

        private GameResourceConfig m_config;

        /// <summary>
        /// Assigning a non-null config also overwrites id with the config's id; assigning null
        /// keeps the old id.
        /// </summary>
        public GameResourceConfig config
        {
            get { return m_config;}
            set
            {
                m_config = value;
                if (m_config!= null)
                {
                    id = m_config.id;
                }
            }
        }
    }
}
