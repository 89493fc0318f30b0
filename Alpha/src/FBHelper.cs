using System;
using Facebook;
using UnityEngine;

/// <summary>
/// Login and logout of the player's Facebook account. The session itself is kept by the Facebook
/// SDK (FB.IsLoggedIn).
/// </summary>
public static class FBHelper
{
	/// <summary>
	/// Facebook is used only when the build enables it. Init does nothing otherwise.
	/// </summary>
	public static bool Enabled;

	/// <summary>
	/// Automatically run login when posting
	/// </summary>
	public static bool LoginOnPost;

	public static void Init()
	{
		if (!Enabled)
		{
			Debug.Log("Facebook is disabled");
			return;
		}

		FB.Init(() => Debug.Log("Facebook is inited"));
	}

	/// <summary>
	/// Login with the right to post photos. Before Init the SDK answers with an error.
	/// </summary>
	public static void Login(Action<FBResult> callback)
	{
		FB.Login("publish_actions", result =>
		{
			if (result.Error != null)
				Debug.Log("Facebook login failed: " + result.Error);

			if (callback != null)
				callback(result);
		});
	}

	/// <summary>
	/// Logout and forget the data of the user.
	/// </summary>
	public static void Logout()
	{
		FB.Logout();

		FBController.SelfUserData = new FBController.UserData();
		FBController.LeaderUserData = null;
	}
}
