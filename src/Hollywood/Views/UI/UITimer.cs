/*
 * Shows a seconds timer that redraws on each OnSecondUpdate tick of the injected time provider. It
 * counts down to, or up from, a target timestamp and deactivates itself once the computed time is
 * no longer positive.
 */
using FenbeVex.IoC;
using FenbeVex.UI;
using FenbeVex.Utilities;
using FenbeVex.Utilities.TimeUtils;
using UnityEngine;

namespace Hollywood.Views.UI
{
	public class UITimerData
	{
		public int timeInSeconds;
		public bool countdown;
	}

	public class UITimer : MonoBehaviour, Injectable
	{
		[SerializeField] private StandardText valueText;

		[Inject]
		ITimeFormatter timeFormatter;

		[Inject]
		ITimeProvider timeProvider;

		int target;
		bool countdown;

		void Awake()
		{
			// Injection happens in Awake, which Unity runs before OnEnable, so timeProvider is
			// already set when the tick handler subscribes.
			this.InjectMono();
		}

		void OnEnable()
		{
			if (timeProvider != null)
			{
				timeProvider.OnSecondUpdate += OnSecondUpdateHandler;
			}
		}

		void OnDisable()
		{
			if (timeProvider != null)
			{
				timeProvider.OnSecondUpdate -= OnSecondUpdateHandler;
			}
		}

		public void SetData(UITimerData data)
		{
			// For a countdown the target is now plus the given seconds; otherwise it is now minus
			// them. For example, at timestamp 1000 a 60-second countdown targets 1060 and shows 30
			// at 1030, while a count-up targets 940 and shows 90 at 1030.
			var direction = (data.countdown) ? 1 : -1;
			target = timeProvider.Timestamp + direction * data.timeInSeconds;
			countdown = data.countdown;
			UpdateView();
			gameObject.SetActive(true);
		}

		public void Stop()
		{
			// The check on gameObject guards against the object having already been destroyed.
			if(gameObject) gameObject.SetActive(false);
		}

		void OnSecondUpdateHandler(float delta)
		{
			UpdateView();
		}

		void UpdateView()
		{
			var time = (countdown) ? target - timeProvider.Timestamp : timeProvider.Timestamp - target;
			if(time <= 0)
			{
				Stop();
			}
			if(valueText == null)
			{
				Stop();
				return;
			}
			valueText.text = timeFormatter.formatTime(time, true);
		}
	}
}
