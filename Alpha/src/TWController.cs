using Alpha;
using Alpha.Bindings;
using static Alpha.Player;
using UnityEngine;

public static class TWController 
{

	/// <summary>
	/// Делает пост в Twitter с информацией об ачивке и картинкой. После успешной публикации отправляет событие в аналитику и начисляет игроку награду.
	/// </summary>
	public static void ShareAchievement(Achievement achievement, string message, TwitterCallback callback = null)
	{
		// A null achievement posts nothing and the callback is never invoked, so callers waiting
		// on it get no result.
		if (achievement == null)
			return;

		if (message == null)
			message = string.Format(LangLibrary.GetText("Share.Achievement"), LangLibrary.GetText(achievement.Caption));
		// The store link is appended even to a caller-supplied message, so callers should not
		// include it themselves.
		message += "\n" + AssemblySettings.Instance.GetApplicationHTTPUrl(AssemblySettings.Instance.ITunes_AppID);
		
		// The picture is looked up by achievement name under ImgCache; a missing resource gives a
		// null texture.
		var texture = Resources.Load<Texture2D>("ImgCache/" + achievement.Name);
		
		Twitter.Instance.PostTweet(message, texture, args =>
		{
			SceneController.Instance.NotificationPool.ShowNotification(NotificationControl.Show(
				LangLibrary.GetText(args.Succeeded ? "Share.Success" : "Share.Error"), NotificationControl.Icon.Twitter, !args.Succeeded));
			// Analytics and the 100000 money reward happen only on success, once per successful
			// post, so sharing the same achievement again pays again.
			if (args.Succeeded)
			{				
				Flurry.LogEvent("TW_ShareAchievement", "Achievement", achievement.Name);
				RealPlayer.Money += 100000;
			}

			// The caller's callback runs after the notification and reward, so it sees the updated
			// money.
			if (callback != null)
				callback(args);
		});
	}

	/// <summary>
	/// Делает пост в Twitter с результатом. После успешной публикации отправляет событие в аналитику.
	/// </summary>
	public static void ShareResult(string message, int turnsCount, Texture2D texture, TwitterCallback callback = null)
	{
		if (message == null)
			message = string.Format(LangLibrary.GetNumeral(turnsCount, "Share.ResultOne", "Share.ResultFew", "Share.ResultMany"), turnsCount);
		message += "\n" + AssemblySettings.Instance.GetApplicationHTTPUrl(AssemblySettings.Instance.ITunes_AppID);
		
		Twitter.Instance.PostTweet(message, texture, args =>
		{
			SceneController.Instance.NotificationPool.ShowNotification(NotificationControl.Show(
				LangLibrary.GetText(args.Succeeded ? "Share.Success" : "Share.Error"), NotificationControl.Icon.Twitter, !args.Succeeded));

			if(args.Succeeded)
			{
				Flurry.LogEvent("GameResult_TW_ShareResult", "TurnsCount", turnsCount.ToString());
				//Игрок поделился результатом
			}
				
			if (callback != null)
				callback(args);
		});
	}
}
