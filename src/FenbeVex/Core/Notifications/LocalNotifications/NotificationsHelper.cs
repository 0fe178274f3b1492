/*
 * A MonoBehaviour kept alive across scene loads that turns Unity's OnApplicationPause callback
 * into two events, one raised on pause and one on resume.
 */
using System;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.Core.Notifications.LocalNotifications
{
	public class NotificationsHelper : MonoBehaviour
	{
		public event Action OnPausedApplication;
		public event Action OnResumedApplication;
		
		private void Awake()
		{
			DontDestroyOnLoad(gameObject);
		}

		private void OnApplicationPause(bool pauseStatus)
		{
			if (pauseStatus)
			{
				OnPausedApplication.Dispatch();
			}
			else
			{
				OnResumedApplication.Dispatch();
			}
		}
	}
}
