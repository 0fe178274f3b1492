/*
 * Loads a romance dialog button view through the resource manager at the character's DialogPos
 * child and initialises it. The view is then moved under the spawn parent, and its GameObject is
 * saved to the blackboard before the task ends with success.
 */
using NodeCanvas.Framework;
using Hollywood.Views.RomanceViews;
using FenbeVex.IoC;
using FenbeVex.ResourcesEngine;
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
    public class InstantiateRomanceDialogButtonAction : RomanceAction
    {
        [BlackboardOnly]
        public BBParameter<GameObject> spawnParent;
        [BlackboardOnly]
        public BBParameter<Transform> characterTransform;
        [BlackboardOnly]
        public BBParameter<GameObject> saveDialogButtonAs;

        [Inject]
        private IResourceManager resManager;

        protected override string info
        {
            get { return "Instantiate dialog button at " + spawnParent + " as " + saveDialogButtonAs; }
        }

        protected override void OnExecute()
        {
            // This is a direct child lookup, so characterTransform must have a DialogPos child,
            // which becomes the transform the view is loaded at.
            var transform = characterTransform.value.Find("DialogPos");
            var newCharacterDialog = resManager.LoadAndInstantiate<IRomanceDialogButtonView>(transform, false);
            // Init runs before reparenting, while the view still sits under DialogPos.
            newCharacterDialog.Init();
            // worldPositionStays is true, so the world position is kept under the new parent rather
            // than the local values.
            newCharacterDialog.transform.SetParent(spawnParent.value.transform, true);
            saveDialogButtonAs.value = newCharacterDialog.gameObject;
            EndAction(true);
        }
    }
}
