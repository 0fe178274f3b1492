/*
 * Shows the phone entry in the quest sidebar. It fires an "Available" or "Unavailable" animator
 * trigger depending on whether a new grind quest can start and no quest is active. The check runs
 * in Init and each time the object is enabled. Clicking raises onClick with this item and plays
 * the click sound. Uninit and OnDestroy both remove the button listener and drop every onClick
 * subscriber.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using FenbeVex.UI;
using FenbeVex.Utilities;
using FenbeVex.Core.UI;
using FenbeVex.Core;
using FenbeVex.IoC;
using FenbeVex.Audio;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.QuestEngine.Utilities;

namespace Hollywood.Views.QuestsViews.Sidebar.Quests
{
    public class QuestSidebarViewPhoneItem : UIView
    {
        public event Action<QuestSidebarViewPhoneItem> onClick;

        private QuestSidebarPhoneViewModel viewModel;

        [Inject]
        private IQuestUtilities questUtils;
        [Inject]
        private GlobalViewModel globalViewModel;

        [Inject]
        private AudioManager audioManager;

        [SerializeField] private Button questButton;
        [SerializeField] private GameObject notificationIcon;

        [SerializeField]
        private Animator animator;

        private void OnEnable()
        {
            UpdateActivation();
        }

        public override void Init()
        {
            base.Init();

            questButton.onClick.AddListener(OnClickedHandler);
            // The notification starts hidden; MyUpdate is what shows it when a grind quest can
            // start.
            notificationIcon.gameObject.SetActive(false);
            UpdateActivation();
        }

        public void UpdateActivation()
        {
            // OnEnable can run before injection, when questUtils is still null, so the check is
            // skipped then; Init repeats it.
            if (questUtils == null)
            {
                return;
            }

            var isQuestAvailable = questUtils.CanStartNewGrindQuest();

            if (!isQuestAvailable)
            {
                SetAvailable(false);
                return;
            }

            // Even when a grind quest could start, an active quest makes the phone item
            // unavailable.
            if (globalViewModel.quests.ActiveQuest != null)
            {
                SetAvailable(false);
                return;
            }
            SetAvailable(true);
        }

        private void MyUpdate()
        {
            var value = notificationIcon.activeSelf;

            var t = questUtils.CanStartNewGrindQuest();

            // The icon's active state is written only when it differs from the current result.
            if (value != t)
            {
                notificationIcon.gameObject.SetActive(t);
            }

        }

        public void OnClickedHandler()
        {
            onClick.Dispatch(this);
            audioManager.PlaySound(audioManager.Config.clickSound, false);
        }

        public override void Uninit()
        {
            base.Uninit();
            questButton.onClick.RemoveListener(OnClickedHandler);
            // Setting the event to null drops all subscribers so they are not kept by this view.
            onClick = null;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            questButton.onClick.RemoveListener(OnClickedHandler);
            onClick = null;
        }

        public void SetAvailable(bool value)
        {
            // Triggers are skipped on an inactive animator; OnEnable reapplies the state once the
            // object becomes active.
            if (animator != null && animator.gameObject.activeInHierarchy)
            {
                if (value)
                {
                    animator.SetTrigger("Available");
                }
                else
                {
                    animator.SetTrigger("Unavailable");
                }
            }
        }
    }
}
