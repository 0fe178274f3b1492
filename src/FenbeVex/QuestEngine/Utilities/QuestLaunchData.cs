/*
 * Holds a quest config together with an integer timestamp.
 */
using FenbeVex.QuestEngine.Configs;

namespace FenbeVex.QuestEngine.Utilities
{
    public class QuestLaunchData
    {
        public QuestConfig config;
        public int timestamp;
    }
}
