/*
 * Sidebar that shows the tutorial view model's current helper text in one item instantiated from a
 * prefab. UpdateWidgets clears the transform's children and creates that item. Init then writes
 * the current text and subscribes to helper-text changes. Each change updates the label and hides
 * the item when the text is null or empty, and OnDestroy unsubscribes when the view models still
 * exist.
 */
using FenbeVex.Utilities;
using FenbeVex.UI;
using FenbeVex.IoC;
using UnityEngine;
using FenbeVex.Game.ApplicationModels;

namespace Hollywood.Views.QuestsViews.Sidebar.HelperTexts
{
    public class HelperTextSidebar : UIView
    {
        [SerializeField]
        HelperTextItem itemPrefab;

        [Inject]
        GlobalViewModel globalViewModel;

        HelperTextItem helperView;
        
        public override void Init()
        {
            base.Init();
            // helperView is assigned only in UpdateWidgets or EditorUpdateWidgets, so one of them
            // must run before Init or this line meets a null item.
            this.helperView.Label.text = globalViewModel.tutorialViewModel.HelperText;
            globalViewModel.tutorialViewModel.OnHelperTextChanged += UpdateTextList;
        }

        public void SetText(string value)
        {
            helperView.Label.text = value;
        }

        public override void UpdateWidgets()
        {
            base.UpdateWidgets();
            transform.RemoveChildren();

            this.helperView = Instantiate(itemPrefab, transform);
        }

        public override void EditorUpdateWidgets()
        {
            UpdateWidgets();
            base.EditorUpdateWidgets();

            this.helperView = Instantiate(itemPrefab, transform);
        }

        public void UpdateTextList()
        {
            var text = globalViewModel.tutorialViewModel.HelperText;

            helperView.gameObject.SetActive(!string.IsNullOrEmpty(text));
            helperView.Label.text = text;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (globalViewModel != null && globalViewModel.tutorialViewModel != null)
                globalViewModel.tutorialViewModel.OnHelperTextChanged -= UpdateTextList;
        }
    }

    public class HelperTextSidebarRight : HelperTextSidebar
    {

    }
}
