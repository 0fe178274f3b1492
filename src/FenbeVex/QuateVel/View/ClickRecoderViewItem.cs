/*
 * Represents one row of the recordings list: it shows a numbered label built from the recording's
 * start timestamp and passes clicks on the row's button or its delete button to the callbacks
 * given in SetData. Init wires both buttons, and SetData must follow before any click, since the
 * handlers dispatch the stored item to the stored callbacks.
 */
using System;
using FenbeVex.IoC;
using FenbeVex.UI;
using FenbeVex.ClickRecorderSystem;
using FenbeVex.Utilities;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

namespace FenbeVex.QuateVel.View
{
    public class ClickRecoderViewItem : UIView
    {
        [SerializeField] Text recordNameText;
        [SerializeField] public Button deleteItemButton;

        [Inject] ILogger logger;

        public event Action<RecorderItem> playItemClickedEvent;
        public event Action<RecorderItem> deleteItemClicked;

        RecorderItem recorderItem;

        public override void Init()
        {
            base.Init();
            // The play click uses the button field inherited from UIView; the delete click uses
            // its own serialized button.
            button.onClick.AddListener(PlayItemClicked);
            deleteItemButton.onClick.AddListener(DeleteItemClicked);
        }

        public void SetData(
            int index,
            RecorderItem recorderItem,
            Action<RecorderItem> playItemClickedEvent,
            Action<RecorderItem> deleteItemClicked)
        {
            this.recorderItem = recorderItem;
            // Assignment replaces any earlier subscribers, so each row holds exactly the pair of
            // callbacks from its last SetData call.
            this.playItemClickedEvent = playItemClickedEvent;
            this.deleteItemClicked = deleteItemClicked;

            DateTime startTime = Utilities.TimeUtils.TimeUtilities.FromTimestamp(recorderItem.startTime);
            // Example: index 2 with startTime 500 gives "2. Record_500.mz ( " followed by that
            // timestamp converted to local time and " )".
            string text = index + ". Record_" + recorderItem.startTime + ".mz" + " ( " + startTime.ToLocalTime() + " )";

            recordNameText.text = text;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            button.onClick.RemoveAllListeners();
            deleteItemButton.onClick.RemoveAllListeners();
        }

        void PlayItemClicked()
        {
            logger.Log(". PlayItemClicked");
            playItemClickedEvent.Dispatch(recorderItem);
        }

        void DeleteItemClicked()
        {
            logger.Log(". DeleteItemClicked");
            deleteItemClicked.Dispatch(recorderItem);
        }
    }
}
