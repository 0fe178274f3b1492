/*
 * A button widget that dispatches a reusable RomanceDialogButtonEvent when clicked. SetData must
 * run before the click to fill in the character id and position; the position is the transform's
 * position at SetData time, not at click time.
 */
using FenbeVex.Game.Events;
using FenbeVex.QuestEngine.UI;
using FenbeVex.UI;
using UnityEngine;


namespace Hollywood.Views.QuestsViews
{
    public class RomanceDialogButtonView : UIView, IRomanceDialogButtonView
    {
        [SerializeField] private ExtendedButton clickButton;

        private RomanceDialogButtonEvent romanceDialogButtonEvent;

        public override void Init()
        {
            base.Init();
            romanceDialogButtonEvent = new RomanceDialogButtonEvent();
            clickButton.onClick.AddListener(OnClick);
        }

        public override void Uninit()
        {
            clickButton.onClick.RemoveAllListeners();
        }

        public void SetData(string characterId)
        {
            romanceDialogButtonEvent.characterId = characterId;
            romanceDialogButtonEvent.position = transform.position;
        }

        public override void OnClick()
        {
            romanceDialogButtonEvent.Dispatch();
        }
    }
}
