/*
 * Implementation for platforms without local notifications. It reports never inited and never
 * supported, ignores scheduling and unscheduling, and reads zero for the count and the badge
 * number.
 */
using System;

namespace Alpha.Bindings.LocalNotifications
{
	public class LocalNotifications_NA : LocalNotifications
	{
		public LocalNotifications_NA() : base() { }

		public override void Init()
		{
		}

		public override Boolean IsInited { get { return false; } }

		public override Boolean IsSupported { get { return false; } }

		public override void ScheduleNotification(LocalNotification notification, DateTime utc)
		{
		}

		public override void UnscheduleNotification(String id)
		{
		}

		public override void UnscheduleAllNotifications()
		{
		}

		public override Int32 ScheduledNotificationsCount
		{
			get
			{
				return 0;
			}
		}
		public override Int32 ApplicationIconBadgeNumber
		{
			get
			{
				return 0;
			}
			set
			{
			}
		}
	}
}
