/*
 * Shows the saved click recordings as a list of item views and turns their play and delete clicks
 * into ClickRecorderEvent dispatches. Init creates one event object and resolves the
 * ClickRecorderViewModel; UpdatePanel clears the content panel and instantiates one item per saved
 * entry, passing this view's handlers as callbacks. Both handlers act only when the model state is
 * Idle, and play also raises hideDebugEvent before dispatching.
 */
using System;
using FenbeVex;
using FenbeVex.IoC;
using FenbeVex.UI;
using FenbeVex.Utilities;
using FenbeVex.ClickRecorderSystem;
using UnityEngine;

namespace FenbeVex.QuateVel.View
{
    public class ClickRecoderView : UIView
    {
        [SerializeField] ClickRecoderViewItem clickRecoderViewItemPrefab;
        [SerializeField] Transform contentPanel;

        [Inject] ILogger logger;

        /// <summary>
        /// One event instance is reused: each dispatch overwrites its type and recorderItem.
        /// </summary>
        ClickRecorderEvent clickRecorderEvent;
        ClickRecorderViewModel clickRecorderModel;

        public event Action hideDebugEvent;

        public override void Init()
        {
            base.Init();
            clickRecorderEvent = new ClickRecorderEvent();
            clickRecorderModel = this.Resolve<ClickRecorderViewModel>();
        }

        public void UpdatePanel()
        {
            contentPanel.RemoveChildren();
            // Incremented before use, so the first item is numbered 1, the second 2, and so on.
            var index = 0;

            foreach (var item in clickRecorderModel.savedItems)
            {
                index++;
                var currentItem = item;

                var view = Instantiate(clickRecoderViewItemPrefab, contentPanel);
                // Injection runs before Init and SetData so the item's injected fields are set
                // before it is configured or clicked.
                view.InjectMono();
                view.Init();
                view.SetData(index, currentItem, PlayItemClicked, DeleteItemClicked);
        }
        }

        private void PlayItemClicked(RecorderItem recordItem)
        {
            logger.Log($". PlayItemClicked.state: {clickRecorderModel.state}");
            
			// Play and delete are ignored unless the recorder is in Idle state, so a session
			// cannot start while another is recording or playing.
			if (clickRecorderModel.state == ClickRecorderState.Idle)
			{
                // Raised before the play event is dispatched.
                hideDebugEvent.Dispatch();

                // click Recorder System
				clickRecorderEvent.type = ClickRecorderEventType.PlayRecord;
				clickRecorderEvent.recorderItem = recordItem;
				clickRecorderEvent.Dispatch();
                logger.Log($". clickRecorderEvent.Dispatch()");
			}
        }

        private void DeleteItemClicked(RecorderItem recordItem)
        {
            logger.Log($". DeleteItemClicked.state: {clickRecorderModel.state}");

            if (clickRecorderModel.state == ClickRecorderState.Idle)
            {
                // The delete request goes out as the same event object with its type switched to
                // DeleteRecord.
                clickRecorderEvent.type = ClickRecorderEventType.DeleteRecord;
                clickRecorderEvent.recorderItem = recordItem;
                clickRecorderEvent.Dispatch();

                // update panel
                UpdatePanel();
            }
        }
    }
}
