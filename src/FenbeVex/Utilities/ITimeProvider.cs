using System;
using System.Diagnostics;
using FenbeVex.Configs;
using FenbeVex.IoC;
using Newtonsoft.Json;

namespace FenbeVex.Utilities
{
	public interface ITimeProvider
	{
		event Action<float> OnTickUpdate;
		event Action<float> OnLateTickUpdate;
		event Action<float> OnSecondUpdate;

		TimeUtils.TimeProviderModel Model { get; set; }
		Stopwatch Stopwatch { get; }

		DateTime Now { get; }
		/// <summary>
		/// CreateTimeoutTask takes milliseconds while GetTimeLeft takes seconds; keep the units
		/// apart.
		/// </summary>
		int Timestamp { get; }

		/// Asking when is timer done.
		int GetTimeLeft(int startedAt, int timeInSeconds);

		/// Log time
		void LogTime(string name);

		/// Creates a timeout task, which executes onTimeout
		TimeUtils.ITimeoutTask CreateTimeoutTask(int timeoutInMilliseconds, Action onTimeout);

		void Update();
		void LateUpdate();
	}
}
