/*
 * Shows and edits a fake-time offset split into seconds, minutes, hours, days, weeks and months.
 * Init wires every button, copies the six stored offsets from TimeProviderModel and builds the
 * shown date from timeProvider.Now plus those offsets. Each plus or minus handler changes one
 * counter and clamps it to 0..9999. It may also shift the shown date by one unit. Save then sends
 * all six counters in a TimeOffsetCommand, and UpdateDate refreshes the labels. Reset zeroes every
 * counter and goes back to timeProvider.Now.
 */
namespace FenbeVex.QuateVel.View
{
    using FenbeVex.Controller;
    using FenbeVex.Utilities;
    using FenbeVex.Utilities.TimeUtils;
    using FenbeVex.Game.Controller.Commands.Cheats;
    using FenbeVex.IoC.MCVS;
    using System;
    using UnityEngine;
    using IoC;
    using UI;

    public class FakeTimeView : View
    {

        [Inject]
        ITimeProvider timeProvider;

        [Inject]
        TimeProviderModel timeProviderModel;

        [Inject]
        ICommandExecutor commandExecutor;

        public UnityEngine.UI.Text dateText;
        public UnityEngine.UI.Text secText;
        public UnityEngine.UI.Text minText;
        public UnityEngine.UI.Text houText;
        public UnityEngine.UI.Text daysText;
        public UnityEngine.UI.Text weeksText;
        public UnityEngine.UI.Text monthsText;

        public UnityEngine.UI.Button secMinButton;
        public UnityEngine.UI.Button secPlusButton;
        public UnityEngine.UI.Button minMinButton;
        public UnityEngine.UI.Button minPlusButton;
        public UnityEngine.UI.Button houMinButton;
        public UnityEngine.UI.Button houPlusbutton;
        public UnityEngine.UI.Button daysMinButton;
        public UnityEngine.UI.Button daysPlusbutton;
        public UnityEngine.UI.Button weeksMinButton;
        public UnityEngine.UI.Button weeksPlusbutton;
        public UnityEngine.UI.Button monthssMinButton;
        public UnityEngine.UI.Button monthsPlusbutton;

        public UnityEngine.UI.Button resetButton;

        /// <summary>
        /// Working copies of the offsets; they are what Save sends and what the labels show.
        /// </summary>
        int sec;
        int min;
        int hou;
        int days;
        int weeks;
        int months;

        /// <summary>
        /// Date shown in dateText; the handlers move it one step at a time instead of recomputing
        /// it from the counters.
        /// </summary>
        DateTime now;

        public override void Init()
        {
            base.Init();
            secMinButton.onClick.AddListener(() => OnSecMinButton());
            secPlusButton.onClick.AddListener(() => OnSecPlusButton());
            minMinButton.onClick.AddListener(() => OnMinMinButton());
            minPlusButton.onClick.AddListener(() => OnMinPlusButton());
            houMinButton.onClick.AddListener(() => OnHouMinButton());
            houPlusbutton.onClick.AddListener(() => OnHouPlusButton());
            daysMinButton.onClick.AddListener(() => OnDaysMinButton());
            daysPlusbutton.onClick.AddListener(() => OnDaysPlusButton());
            weeksMinButton.onClick.AddListener(() => OnWeeksMinButton());
            weeksPlusbutton.onClick.AddListener(() => OnWeeksPlusButton());
            monthssMinButton.onClick.AddListener(() => OnMonthsMinButton());
            monthsPlusbutton.onClick.AddListener(() => OnMonthsPlusButton());
            resetButton.onClick.AddListener(() => OnResetClicked());

            // Counters start from the values held in TimeProviderModel rather than from zero.
            sec = timeProviderModel.SecOffset;
            min = timeProviderModel.MinOffset;
            hou = timeProviderModel.HourOffset;
            days = timeProviderModel.DaysOffset;
            weeks = timeProviderModel.WeeksOffset;
            months = timeProviderModel.MonthsOffset;

            now = timeProvider.Now;
            // Months go first because month lengths vary: from Jan 30 of a non-leap year, one
            // month then one day gives Mar 1, while one day then one month would give Feb 28.
            // Weeks are added as 7 days each.
            now = now.AddMonths(months);
            now = now.AddDays(weeks * 7);
            now = now.AddDays(days);
            now = now.AddHours(hou);
            now = now.AddMinutes(min);
            now = now.AddSeconds(sec);

            UpdateDate();
        }

        public void UpdateDate()
        {
            // DateTime.ToString formats with the current culture.
            dateText.text = now.ToString();
            secText.text = sec.ToString();
            minText.text = min.ToString();
            houText.text = hou.ToString();
            daysText.text = days.ToString();
            weeksText.text = weeks.ToString();
            monthsText.text = months.ToString();
        }

        public void OnResetClicked()
        {
            // Every counter returns to zero and the date to the provider's current time, and Save
            // then sends a TimeOffsetCommand with six zero offsets.
            sec = 0;
            min = 0;
            hou = 0;
            days = 0;
            weeks = 0;
            months = 0;
            now = timeProvider.Now;
            UpdateDate();
            Save();
        }

        void Save()
        {
            // Arguments go in the order months, weeks, days, hours, minutes, seconds, the reverse
            // of the fields' declaration order.
            commandExecutor.Execute(new TimeOffsetCommand(months, weeks, days, hou, min, sec));
        }

        public void OnSecMinButton()
        {
            sec--;
            // Clamping keeps the counter in 0..9999, so minus at 0 leaves it at 0; the shown date
            // moves by one second only while the clamped counter is strictly between 0 and 9999.
            sec = Mathf.Clamp(sec, 0, 9999);
            if (sec > 0 && sec < 9999) now = now.AddSeconds(-1);
            // Save runs on every press, even when the clamp left the counter unchanged.
            Save();
            UpdateDate();
        }

        public void OnSecPlusButton()
        {
            sec++;
            sec = Mathf.Clamp(sec, 0, 9999);
            if (sec > 0 && sec < 9999) now = now.AddSeconds(1);
            Save();
            UpdateDate();
        }

        public void OnMinMinButton()
        {
            min--;
            min = Mathf.Clamp(min, 0, 9999);
            if (min > 0 && min < 9999) now = now.AddMinutes(-1);
            Save();
            UpdateDate();
        }

        public void OnMinPlusButton()
        {
            min++;
            min = Mathf.Clamp(min, 0, 9999);
            if (min > 0 && min < 9999) now = now.AddMinutes(1);
            Save();
            UpdateDate();
        }

        public void OnHouMinButton()
        {
            hou--;
            hou = Mathf.Clamp(hou, 0, 9999);
            if (hou > 0 && hou < 9999) now = now.AddHours(-1);
            Save();
            UpdateDate();
        }

        public void OnHouPlusButton()
        {
            hou++;
            hou = Mathf.Clamp(hou, 0, 9999);
            if (hou > 0 && hou < 9999) now = now.AddHours(1);
            Save();
            UpdateDate();
        }

        public void OnDaysMinButton()
        {
            days--;
            days = Mathf.Clamp(days, 0, 9999);
            if (days > 0 && days < 29) now = now.AddDays(-1);
            Save();
            UpdateDate();
        }

        public void OnDaysPlusButton()
        {
            days++;
            days = Mathf.Clamp(days, 0, 9999);
            if (days > 0 && days < 9999) now = now.AddDays(1); ;
            Save();
            UpdateDate();
        }

        public void OnWeeksMinButton()
        {
            weeks--;
            weeks = Mathf.Clamp(weeks, 0, 9999);
            // A week step shifts the shown date by 7 days.
            if (weeks > 0 && weeks < 9999) now = now.AddDays(-7);
            Save();
            UpdateDate();
        }

        public void OnWeeksPlusButton()
        {
            weeks++;
            weeks = Mathf.Clamp(weeks, 0, 9999);
            if (weeks > 0 && weeks < 9999) now = now.AddDays(7);
            Save();
            UpdateDate();
        }

        public void OnMonthsMinButton()
        {
            months--;
            months = Mathf.Clamp(months, 0, 9999);
            // AddMonths clamps the day to the target month's length, so minus then plus can land
            // on a different day: Mar 31 minus one month is Feb 28 or 29, and plus one month then
            // gives Mar 28 or 29.
            if (months > 0 && months < 9999) now = now.AddMonths(-1);
            Save();
            UpdateDate();
        }

        public void OnMonthsPlusButton()
        {
            months++;
            months = Mathf.Clamp(months, 0, 9999);
            if (months > 0 && months < 9999) now = now.AddMonths(1);
            Save();
            UpdateDate();
        }

    }
}
