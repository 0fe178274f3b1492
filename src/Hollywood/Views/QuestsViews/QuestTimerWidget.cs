/*
 * Sidebar widget that keeps a quest's countdown current and opens the skip popup. SetQuest stores
 * the quest, runs the per-second handler once at once, and then subscribes it to the time
 * provider. Each tick shows the speed-up icon and background only while the quest is not Active,
 * and pushes the quest into the child timer view, which restarts its countdown. It also
 * deactivates the widget once no seconds remain. OnDestroy unsubscribes the handler.
 */
using FenbeVex.Utilities;
using FenbeVex.UI;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Configs;

using UnityEngine.UI;

using FenbeVex.IoC;


namespace Hollywood.Views.QuestsViews
{
    public class QuestTimerWidget : UIView
	{
        [UnityEngine.SerializeField]
        private QuestSidebarTimerView questSidebarTimerView;

        [Inject]
        private ITimeProvider timeProvider;
        [Inject]
        private PopUpManager popUpManager;

        private QuestModel quest;
        private Image background;
        private Image speedupIcon;


        public override void Init()
        {
            base.Init();

            // The child timer must be initialised before SetQuest pushes a quest into it.
            questSidebarTimerView.Init();

            ExtendedButton btn = this.gameObject.GetComponent<ExtendedButton>();

            btn.onClick.AddListener(() => TimerClickHandler());

            background = this.gameObject.GetComponent<Image>();
            // Requires a child named "SpeedUpIcon" with an Image.
            speedupIcon = this.transform.Find("SpeedUpIcon").GetComponent<Image>();
        }

        void UpdateEverySecondHandler(float delta)
        {
            
			// True means the quest is not in the Active state, which is when skipping is offered.
			var state = quest.vo.state.type != QuestStateEnum.Active;
			
			speedupIcon.enabled = state;
			background.enabled = state;
            
            questSidebarTimerView.Quest = quest;

            this.gameObject.SetActive (quest.SecondsLeft (timeProvider) > 0);
        }
        
        /// <summary>
        /// Opens the skip popup only while the quest is not Active; otherwise clicks do nothing.
        /// </summary>
        public void TimerClickHandler()
		{
			if (quest.State != QuestStateEnum.Active)
			{
                var popup = popUpManager.Show<QuestTimerSkipPopup>(null, true, true, false);
                popup.SetData(quest);
			}
        }

        internal void SetQuest(QuestModel quest)
        {
            this.quest = quest;
            UpdateEverySecondHandler(0);     // Forzar actualizacion para timer instantaneo
            timeProvider.OnSecondUpdate += UpdateEverySecondHandler;
        }
        protected override void OnDestroy()
        {
            if(timeProvider != null)
                timeProvider.OnSecondUpdate -= UpdateEverySecondHandler;
            base.OnDestroy();
        }

    }
}
