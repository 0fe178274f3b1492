/*
 * A push notification provider that schedules nothing: it only logs calls through the injected
 * logger and reports a fixed token string.
 */
using FenbeVex.IoC;
using UnityEngine;

namespace FenbeVex.Core.Notifications.PushNotifications
{
	public class DummyPushNotificationProvider : IPushNotificationProvider, Injectable
	{
		[Inject]
		private ILogger logger;

		public void Init(bool notificationsEnabled)
		{
			logger.Log(GetType().Name, "Push notification inited");
		}

		public void SetNotificationsEnabled(bool enabled)
		{
			logger.Log(GetType().Name, "Push notifications enabled " + enabled);
		}

		public string TokenId => "DummyToken";
	}
}
