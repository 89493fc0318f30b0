/*
 * Notification description whose id is fixed at construction; title, text and badge number can be
 * set, and badge number defaults to -1 when a constructor does not take one.
 */
using System;

namespace Alpha.Bindings.LocalNotifications
{
	public class LocalNotification
	{
		private String _id;

		public LocalNotification(String id)
		{
			_id = id;
			BadgeNumber = -1;
		}

		public LocalNotification(String id, String text)
		{
			_id = id;
			Text = text;
			BadgeNumber = -1;
		}

		public LocalNotification(String id, String text, Int32 badgeNumber)
		{
			_id = id;
			Text = text;
			BadgeNumber = badgeNumber;
		}

		public String Id
		{
			get
			{
				return _id;
			}
		}

		/// <summary>
		/// No constructor sets Title, so it stays null unless assigned.
		/// </summary>
		public String Title
		{
			get;
			set;
		}

		public String Text
		{
			get;
			set;
		}

		public Int32 BadgeNumber
		{
			get;
			set;
		}
	}
}
