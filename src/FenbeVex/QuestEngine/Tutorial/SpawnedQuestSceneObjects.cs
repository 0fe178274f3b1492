/*
 * Holds the dialog button views spawned for a quest scene, starting empty.
 */
using System.Collections.Generic;
using FenbeVex.QuestEngine.UI;

namespace FenbeVex.QuestEngine.Tutorial
{
    public class SpawnedQuestSceneObjects
    {
        public List<IDialogButtonView> dialogButtons = new List<IDialogButtonView>();
    }
}
