// Stands in for the Java class com.uxlib.uxlocalnotifications.LocalNotifications: it keeps the
// notifications scheduled with the system, by id, until they are unscheduled.
using System.Collections.Generic;
using UnityEngine;

namespace com.uxlib.uxlocalnotifications
{
	public class LocalNotifications
	{
		/// <summary>
		/// Scheduled notifications by id. Time is in milliseconds since the Unix epoch.
		/// </summary>
		public static readonly Dictionary<string, (string Title, string Text, long Time)> Scheduled = new Dictionary<string, (string Title, string Text, long Time)>();

		/// <summary>
		/// Scheduling an id again replaces its notification.
		/// </summary>
		public static void Schedule(string id, string title, string text, long time)
		{
			Scheduled[id] = (title, text, time);
			Debug.Log("LocalNotifications: " + id + " scheduled");
		}

		public static void Unschedule(string id)
		{
			if (Scheduled.Remove(id))
				Debug.Log("LocalNotifications: " + id + " unscheduled");
		}
	}
}
