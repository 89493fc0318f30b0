/*
 * Android implementation that talks to a Java class through an AndroidJavaObject. Init creates
 * that object, and IsInited only checks that it exists, so schedule and unschedule calls made
 * before Init log a message and do nothing. Count, unschedule-all and badge members are not
 * supported here and return defaults.
 */
using System;
using UnityEngine;

namespace Alpha.Bindings.LocalNotifications
{
	public class LocalNotifications_Android : LocalNotifications
	{
        private AndroidJavaObject jobject;

		public LocalNotifications_Android() : base() { }

		public override void Init()
        {
            // Calling Init again replaces the Java object.
            this.jobject = new AndroidJavaObject("com.uxlib.uxlocalnotifications.LocalNotifications");
        }

		public override Boolean IsInited
		{
			get { return this.jobject != null; }
		}

		public override Boolean IsSupported { get { return true; } }

		public override void ScheduleNotification(LocalNotification notification, DateTime utc)
		{
			if (!this.IsInited)
            {
                Debug.Log("LocalNotifications is not inited");
                return;
            }

            // DateTime subtraction ignores Kind, so callers must pass a UTC value; a time 90
            // seconds after the Unix epoch becomes 90000 milliseconds.
            TimeSpan sinceEpoch = utc.Subtract(new DateTime(1970, 1, 1, 0, 0, 0));
            // BadgeNumber is not passed to the Java side.
            this.jobject.CallStatic("Schedule", notification.Id, notification.Title, notification.Text, (Int64)sinceEpoch.TotalMilliseconds);
		}

		public override void UnscheduleNotification(String id)
		{
			if (!IsInited)
            {
                Debug.Log("LocalNotifications is not inited");
                return;
            }

            this.jobject.CallStatic("Unschedule", id);
		}

		public override void UnscheduleAllNotifications()
		{
			Debug.LogError("ScheduledNotificatonsCount is not supported in android");
		}

		public override Int32 ScheduledNotificationsCount
		{
			get
			{
				Debug.LogError("ScheduledNotificatonsCount is not supported in android");
				return 0;
			}
		}
		public override Int32 ApplicationIconBadgeNumber
		{
			get
			{
				Debug.LogError("ApplicationIconBadgeNumber is not supported in android");
				return 0;
			}
			// Assigned values are ignored.
			set
			{
			}
		}
	}
}
