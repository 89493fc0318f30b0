/*
 * Stub Facebook login that performs no login.
 */
using UnityEngine;

namespace FacebookLogin
{
	public class WindowsPhone
	{
		/// <summary>
		/// Only logs; callBack is never invoked and permissions are ignored.
		/// </summary>
		public static void Login (string fbAppId, System.Action callBack, string permissions = "public_profile")
		{
			Debug.Log ("Facebook login unavaliable from editor!");
		}

		public static void ReturnFacebookAnswer (string args)
		{
		}
	}
}
