/*
 * Picks which save file name GlobalModel uses and deletes the numbered save files. Start wires the
 * dropdown and the button, and OnDestroy removes their listeners.
 */
namespace FenbeVex.QuateVel.View
{
    using FenbeVex.FileStorageEngine.Scripts;
    using FenbeVex.IoC.MCVS;
    using IoC;
    using System.Collections.Generic;
    using UI;
    using UnityEngine;
    using UnityEngine.UI;

    public class SavedGameSelectorView : View
    {
        [SerializeField] Dropdown dropDpwn;
        [SerializeField] Button deleteAllButton;

        public void Start()
        {
            dropDpwn.onValueChanged.AddListener(DropDpwnValueChangedHandler);
            deleteAllButton.onClick.AddListener(DeleteAllButtonClicked);
        }

        void DeleteAllButtonClicked()
        {
            List<string> fileNames = new List<string>();
            fileNames.Add("GlobalModel.mz");
            // Eleven names in all: GlobalModel.mz plus GlobalModel1.mz to GlobalModel10.mz.
            for(int i = 1; i<11; i++)
            {
                fileNames.Add("GlobalModel" + i.ToString() + ".mz");
            }

            var fileStorageManager = this.Resolve<FileStorageManager>();
            fileStorageManager.DeleteAll(fileNames.ToArray());
        }

        void DropDpwnValueChangedHandler(int value)
        {
            // Index 0 maps to the unnumbered file and any other index n to GlobalModel{n}.mz, so
            // index 3 selects GlobalModel3.mz. modelFileName is static, so it is shared rather
            // than held per instance.
            if(value == 0)
            {
                Hollywood.Models.GlobalModel.modelFileName = "GlobalModel.mz";
            } else
            {
                Hollywood.Models.GlobalModel.modelFileName = "GlobalModel" + value.ToString() + ".mz";
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            dropDpwn.onValueChanged.RemoveAllListeners();
            deleteAllButton.onClick.RemoveAllListeners();
        }
    }
}
