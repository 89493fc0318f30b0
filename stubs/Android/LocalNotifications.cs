// Stands in for the Java class com.uxlib.uxlocalnotifications.LocalNotifications: it keeps the ids
// of the notifications scheduled with the system until they are unscheduled.
using System.Collections.Generic;
using UnityEngine;

namespace com.uxlib.uxlocalnotifications
{
	public class LocalNotifications
	{
		static readonly HashSet<string> _scheduled = new HashSet<string>();

		/// <summary>
		/// Scheduling an id again replaces its notification.
		/// </summary>
		public static void Schedule(string id, string title, string text, long time)
		{
			_scheduled.Add(id);
			Debug.Log("LocalNotifications: " + id + " scheduled");
		}

		public static void Unschedule(string id)
		{
			if (_scheduled.Remove(id))
				Debug.Log("LocalNotifications: " + id + " unscheduled");
		}
	}
}
