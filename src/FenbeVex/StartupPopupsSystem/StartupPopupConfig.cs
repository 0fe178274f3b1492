/*
 * Serialized settings for one startup popup: a disable flag, a quest config and a custom popup
 * reference.
 */
using FenbeVex.Core.Utilities.Bridge;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.UI;
using UnityEngine;

namespace FenbeVex.StartupPopupsSystem
{
    public class StartupPopupConfig : LanveTor
    {        
        [Tooltip("Quest condition")]
        public bool disable;
        public QuestConfig questCondition;
        public CustomPopupRef customPopupRef;
    }
}
