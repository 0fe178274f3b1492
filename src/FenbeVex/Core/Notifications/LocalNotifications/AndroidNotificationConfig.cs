namespace FenbeVex.Core.Notifications.LocalNotifications
{
    /// <summary>
    /// Helper-класс, предоставляющий доступ к основным параметрам для настройки времени срабатывания локального ПУШа на платформе Android
    /// </summary>
    internal class AndroidNotificationConfig
    {
        /// <summary>
        /// -1 when a new notification is scheduled; the KitKat path passes the id already stored
        /// for the group instead.
        /// </summary>
        public int requestCode;

        public int secondsFromNow;

        public string text;

        public string action;

        public string groupKey;

        public string groupSummaryText;

        public bool isGroupSummary;

        /// <summary>
        /// Путь к спрайту в Assets/Plugins/Android/res
        /// </summary>
        public const string smallIcon = "small_icon";

        /// <summary>
        /// Путь к спрайту в Assets/Plugins/Android/res
        /// </summary>
        public const string bigIcon = "big_icon";

        /// <summary>
        /// Passed unchanged to every scheduled notification, the same as both icon names.
        /// </summary>
        public const int color = -7829368;

        /// <summary>
        /// Plain field copy with no checks. A null or empty groupKey is accepted.
        /// </summary>
        public AndroidNotificationConfig(int requestCode, int secondsFromNow, string text, string action, string groupKey, string groupSummaryText, bool isGroupSummary)
        {
            this.requestCode = requestCode;
            this.secondsFromNow = secondsFromNow;
            this.text = text;
            this.action = action;
            this.groupKey = groupKey;
            this.groupSummaryText = groupSummaryText;
            this.isGroupSummary = isGroupSummary;
        }
    }
}
