using NodeCanvas.Framework;
using Hollywood.Views.RomanceViews;
using FenbeVex.IoC;
using FenbeVex.ResourcesEngine;
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
    /// <summary>
    /// Spawns the romance dialog button at the character's DialogPos anchor and moves it under a
    /// separate parent.
    /// </summary>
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
            var transform = characterTransform.value.Find("DialogPos");
            // Instantiated under DialogPos first so it starts at that anchor's position.
            var newCharacterDialog = resManager.LoadAndInstantiate<IRomanceDialogButtonView>(transform, false);
            newCharacterDialog.Init();
            // worldPositionStays is false, so local values are kept under the new parent rather
            // than the world position.
            newCharacterDialog.transform.SetParent(spawnParent.value.transform, false);
            saveDialogButtonAs.value = newCharacterDialog.gameObject;
            EndAction(true);
        }
    }
}
