/*
 * Abstract front for scheduling local notifications. Instance creates the Android implementation
 * on first use and keeps it. Subclasses supply scheduling, cancellation, counting and badge
 * handling.
 */
using System;

namespace Alpha.Bindings.LocalNotifications
{
	public abstract class LocalNotifications
	{
		// instance
		
		private static LocalNotifications _instance = null;

		public static LocalNotifications Instance
		{
			get
			{
				if (_instance == null)
				{
					// Instance always builds LocalNotifications_Android and does not call Init, so
					// callers must call Init before scheduling.
					_instance = new LocalNotifications_Android();
				}

				return _instance;
			}
		}

		// Methods

		public abstract void Init();

		public abstract Boolean IsInited { get; }

		public abstract Boolean IsSupported { get; }

		public abstract void ScheduleNotification(LocalNotification notification, DateTime utc);

        /// <summary>
        /// Convenience overload; the notification it builds has no Title.
        /// </summary>
        public void ScheduleNotification(String id, String text, Int32 badgeNumber, DateTime utc)
        {
            this.ScheduleNotification(new LocalNotification(id, text, badgeNumber), utc);
        }

		public abstract void UnscheduleNotification(String id);

		public abstract void UnscheduleAllNotifications();

		public abstract Int32 ScheduledNotificationsCount { get; }
	
		public abstract Int32 ApplicationIconBadgeNumber { get; set; }
	}
}
