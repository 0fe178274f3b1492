/*
 * Popup that lists saved games and reports the chosen index. Assigning Model rebuilds the content
 * anchor with one SaveGameWidget per entry. Selecting a widget deselects the previous one, records
 * its index in selectedItem and enables the OK button that Init disabled. OK then raises
 * onItemSelected with that index, and does nothing while nothing is selected.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using FenbeVex.UI;
using FenbeVex.Core.UI;
using FenbeVex.IoC;
using FenbeVex.Utilities;

namespace Hollywood.Views.SaveGames
{
    /**
* View for select saved game
*/
    public class SaveGameView : PopupView
    {
        public event Action<int> onItemSelected;
        public int? selectedItem { get; private set; }

        public SavedGameViewModel Model { set { SetModel(value); } }

        [SerializeField]
        private StandardText header1;

        [SerializeField]
        private StandardText header2;

        [SerializeField]
        private HorizontalLayoutGroup contentAnchor;

        /**
        * Injections
        */
        [Inject]
        private IWidgetManager widgetManager;

        // Buttons
        private ExtendedButton buttonOK;

        public override void Init()
        {
            base.Init();
            // Every selection handler enables buttonOK, so Init must run before any widget can be
            // selected.
            buttonOK = popupNextButtonWidget.As<ExtendedButton>();
            buttonOK.interactable = false;
        }

        public override void OkButtonClicked()
        {
            if (!selectedItem.HasValue)
                return;
            
            onItemSelected.Dispatch(selectedItem.Value);
        }

        private void SetModel(SavedGameViewModel value)
        {
            // Removes children
            contentAnchor.transform.RemoveChildren();
            
            var savedGames = value.savedGames;
            // One variable is shared by all selection closures of this model, so only the most
            // recently selected widget keeps its stroke.
            SaveGameWidget lastSelectedWidget = null;
            for (var i = 0; i < savedGames.Count; i++)
            {
                var data = savedGames[i];
                // The loop index is copied on each iteration so every closure keeps its own value;
                // picking the third widget, for example, sets selectedItem to 2.
                var index = i;

                var saveGame = widgetManager.Show<SaveGameWidget>(this.contentAnchor.transform, false, false);
                saveGame.Data = data;
                saveGame.OnSelected += (() => {
                    // Makes unselected the last selected widget.
                    if (lastSelectedWidget != null)
                        lastSelectedWidget.Selected = false;

                    // Selects the current widget.
                    saveGame.Selected = true;
                    lastSelectedWidget = saveGame;
                    selectedItem = index;
                    buttonOK.interactable = true;
                });
            }
        }
    }
}
