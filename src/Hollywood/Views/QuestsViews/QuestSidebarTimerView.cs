/*
 * Shows a quest's countdown on the StandardText on the same object. Init must run before Quest is
 * assigned: it fetches the text and gives it to the injected Timer, whose completion callback
 * stops the timer and blanks the text. Each Quest assignment reads the seconds left and either
 * restarts the countdown or blanks it. OnDestroy uninitialises the timer.
 */
using FenbeVex.Utilities;
using FenbeVex.UI;
using FenbeVex.QuestEngine.Models;
using FenbeVex.IoC.MCVS;




using FenbeVex.IoC;
using FenbeVex.Utilities.TimeUtils;



namespace Hollywood.Views.QuestsViews
{
	public class QuestSidebarTimerView : View
    {
		[Inject] private ITimeProvider timeProvider;

		private StandardText timerText;

        [Inject] private Timer timer;


        private QuestModel quest;
        public QuestModel Quest
        {
            get { return quest; }
            set
            {
                quest = value;
                // Every assignment restarts the timer with a fresh seconds value; QuestTimerWidget
                // assigns the quest once per second.
                UpdateTimer();
            }
        }


        public override void Init()
        {
            base.Init();
            this.timerText = this.GetComponent<StandardText>();

            this.timer.Init(timerText, TimerCompleteCallbackHandler, string.Empty);
        }

        private void TimerCompleteCallbackHandler()
        {
            this.Hide();
        }


        private void UpdateTimer()
        {
            // quest must be non-null by now; zero or negative seconds hide the countdown.
            int timeLeft = quest.SecondsLeft(timeProvider);

            if (timeLeft > 0)
            {
                Show(timeLeft);
            }
            else
            {
                Hide();
            }
        }

        private void Show(int timeLeft)
        {
            timer.StartTimer(timeLeft);
        }

        private void Hide()
        {
            timer.StopTimer();
            timerText.text = string.Empty;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (timer != null)
            {
                timer.Uninit();
            }
        }
    }
}
