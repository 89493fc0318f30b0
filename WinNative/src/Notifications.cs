using System.Collections.Generic;
using UnityEngine;

namespace WinNative
{
	/// <summary>
	/// Main Facade for native notifications to OS windows.
	/// </summary>
	public static class Notifications
	{
		/// <summary>
		/// Names of the toasts made and not yet removed; a plain toast has no name (null).
		/// </summary>
		private static readonly List<string> _notifications = new List<string>();

		/// <summary>
		/// Create toast notification and packs it to the message centre.
		/// After the user swipes this notification away, it is released to
		/// the operating system to release resources.
		/// </summary>
		/// <param name="title">Message title.</param>
		/// <param name="content">Message body.</param>
		/// <param name="silent">If silent = true - then no audible notification is sent to the user.</param>
		public static void Toast(string title, string content, bool silent = false)
		{
			// The silent flag has no effect on the log line.
			_notifications.Add(null);
			Debug.Log(string.Format("[WINDOWS PHONE NOTIFICATION]: {0}: {1}", title, content));
		}

		/// <summary>
		/// Create toast notification and packs it to the message centre.
		/// </summary>
		/// <param name="title">Message title.</param>
		/// <param name="content">Message body.</param>
		/// <param name="img">Image url.</param>
		public static void Toast(string title, string content, string img)
		{
			// The image url is never logged, so output matches the plain Toast overload.
			_notifications.Add(null);
			Debug.Log(string.Format("[WINDOWS PHONE NOTIFICATION]: {0}: {1}", title, content));
		}
		
		/// <summary>
		/// Shedules the toast notification.
		/// </summary>
		/// <param name="name">Identifies sheduled task.</param>
		/// <param name="minutesToToast">Time offset.</param>
		/// <param name="title">Message title.</param>
		/// <param name="content">Message body.</param>
		/// <param name="silent">If silent = true - then no audible notification is sent to the user.</param>
		public static void ScheduledToast(string name, uint minutesToToast, string title, string content, bool silent = false)
		{
			// Logs at call time and never fires later; name and minutesToToast are not logged, so
			// scheduled tasks cannot be told apart in the log. The name is kept for RemoveToast.
			_notifications.Add(name);
			Debug.Log(string.Format("[WINDOWS PHONE NOTIFICATION TASK]: {0}: {1}", title, content));
		}

		/// <summary>
		/// Removes all notifications of the application, both local and sheduled.
		/// </summary>
		public static void ClearNotifications()
		{
			_notifications.Clear();
			Debug.Log("[WINDOWS PHONE NOTIFICATION]: All notifications was canceled!");
		}

		/// <summary>
		/// Removes all scheduled notifications with the specified name.
		/// </summary>
		/// <param name="name">Notification name.</param>
		public static void RemoveToast(string name)
		{
			// Plain toasts have no name, so only scheduled toasts are removed here.
			_notifications.RemoveAll(n => n == name);
			Debug.Log(string.Format("[WINDOWS PHONE NOTIFICATION]: \"{0}\" notifications was canceled!", name));
		}

		/// <summary>
		/// Gets current application notification count.
		/// </summary>
		public static int NotificationsCount()
		{
			// Toasts and scheduled toasts made since the last clearing, less those removed by name.
			return _notifications.Count;
		}
	}
}
