using System;
using System.Collections.Generic;
using Alpha;
using Alpha.Bindings;
using Facebook;
using Facebook.MiniJSON;
using UnityEngine;

public static class FBController
{
	/// <summary>
	/// Facebook user as the result screen shows it: the score and the profile picture (null until
	/// loaded).
	/// </summary>
	public class UserData
	{
		public string Id;
		public int Score;
		public Texture2D Picture;
	}

	/// <summary>
	/// The player. Never null: the score of the round is kept here even without Facebook.
	/// </summary>
	public static UserData SelfUserData = new UserData();

	/// <summary>
	/// The best score of the game on Facebook, or null when there is none or the player is not
	/// logged in.
	/// </summary>
	public static UserData LeaderUserData;

	/// <summary>
	/// Loads the picture of the player.
	/// </summary>
	public static void UpdateSelfUserData()
	{
		if (!FB.IsLoggedIn)
			return;

		FB.API("/me/picture", HttpMethod.GET, result =>
		{
			if (result.Error == null)
				SelfUserData.Picture = result.Texture;
		});
	}

	/// <summary>
	/// Loads the top of the game's scores and then the picture of its holder.
	/// </summary>
	public static void UpdateLeaderUserData()
	{
		if (!FB.IsLoggedIn)
		{
			LeaderUserData = null;
			return;
		}

		FB.API("/app/scores", HttpMethod.GET, result =>
		{
			if (result.Error != null)
			{
				Debug.Log("Facebook scores are not loaded: " + result.Error);
				return;
			}

			// Scores come sorted from the best one.
			var data = (List<object>)((Dictionary<string, object>)Json.Deserialize(result.Text))["data"];
			if (data.Count == 0)
			{
				LeaderUserData = null;
				return;
			}

			var entry = (Dictionary<string, object>)data[0];
			var leader = new UserData();
			leader.Id = (string)((Dictionary<string, object>)entry["user"])["id"];
			leader.Score = Convert.ToInt32(entry["score"]);
			LeaderUserData = leader;

			FB.API("/" + leader.Id + "/picture", HttpMethod.GET, pictureResult =>
			{
				if (pictureResult.Error == null)
					leader.Picture = pictureResult.Texture;
			});
		});
	}

	/// <summary>
	/// Sends the score of the player (SelfUserData.Score).
	/// </summary>
	public static void SubmitUserScore()
	{
		if (!FB.IsLoggedIn)
			return;

		var form = new Dictionary<string, object>();
		form["score"] = SelfUserData.Score.ToString();
		FB.API("/me/scores", HttpMethod.POST, result =>
		{
			if (result.Error != null)
				Debug.Log("Facebook score is not sent: " + result.Error);
		}, form);
	}

	/// <summary>
	/// Posts the achievement as a photo with its picture (ImgCache/name), the counterpart of
	/// TWController.ShareAchievement. Each successful post pays the share bonus.
	/// </summary>
	public static void ShareAchievement(Achievement achievement, string message, Action<bool> callback = null)
	{
		if (message == null)
			message = string.Format(LangLibrary.GetText("Share.Achievement"), LangLibrary.GetText(achievement.Caption));
		message += "\n" + AssemblySettings.Instance.GetApplicationHTTPUrl(AssemblySettings.Instance.ITunes_AppID);

		PostPhoto(message, Resources.Load<Texture2D>("ImgCache/" + achievement.Name), succeeded =>
		{
			SceneController.Instance.NotificationPool.ShowNotification(NotificationControl.Show(
				LangLibrary.GetText(succeeded ? "Share.Success" : "Share.Error"), NotificationControl.Icon.Facebook, !succeeded));

			if (succeeded)
			{
				Flurry.LogEvent(AssemblySettings.Flurry_FB_ShareAchievement, "Achievement", achievement.Name);
				Player.RealPlayer.Money += 100000;
			}

			if (callback != null)
				callback(succeeded);
		});
	}

	/// <summary>
	/// Posts the result as a photo with a message. Logs in first if FBHelper.LoginOnPost is set.
	/// </summary>
	public static void ShareResult(string message, int turnsCount, Texture2D texture, Action<bool> callback = null)
	{
		if (message == null)
			message = string.Format(LangLibrary.GetNumeral(turnsCount, "Share.ResultOne", "Share.ResultFew", "Share.ResultMany"), turnsCount);
		message += "\n" + AssemblySettings.Instance.GetApplicationHTTPUrl(AssemblySettings.Instance.ITunes_AppID);

		PostPhoto(message, texture, succeeded =>
		{
			SceneController.Instance.NotificationPool.ShowNotification(NotificationControl.Show(
				LangLibrary.GetText(succeeded ? "Share.Success" : "Share.Error"), NotificationControl.Icon.Facebook, !succeeded));

			if (succeeded)
			{
				Flurry.LogEvent("GameResult_FB_ShareResult", "TurnsCount", turnsCount.ToString());
			}

			if (callback != null)
				callback(succeeded);
		});
	}

	private static void PostPhoto(string message, Texture2D image, Action<bool> callback)
	{
		if (!FB.IsLoggedIn)
		{
			// The retry runs only once logged in, so it cannot loop.
			if (FBHelper.LoginOnPost)
			{
				FBHelper.Login(result =>
				{
					if (FB.IsLoggedIn)
						PostPhoto(message, image, callback);
					else
						callback(false);
				});
			}
			else
			{
				callback(false);
			}

			return;
		}

		var form = new Dictionary<string, object>();
		form["message"] = message;
		if (image != null)
			form["image"] = image.EncodeToPNG();

		FB.API("/me/photos", HttpMethod.POST, result =>
		{
			if (result.Error != null)
				Debug.Log("Facebook photo is not posted: " + result.Error);

			callback(result.Error == null);
		}, form);
	}
}
