using Alpha;
using Alpha.Bindings;
using static Alpha.Player;
using UnityEngine;

public static class VkController 
{
	/// <summary>
	/// Публикация доступна только для русского языка
	/// </summary>
	public static bool Visibility {get { return RealPlayer.Language == "ru-RU"; }}

	/// <summary>
	/// Делает пост в VK с информацией об ачивке и картинкой. После успешной публикации отправляет событие в аналитику и начисляет игроку награду.
	/// </summary>
	public static void ShareAchievement(Achievement achievement, string message, VkCallback callback = null)
	{
		// A null achievement returns without posting or calling back, so the caller's callback is
		// never run.
		if (achievement == null)
			return;

		if (message == null)
			message = string.Format(LangLibrary.GetText("Share.Achievement"), LangLibrary.GetText(achievement.Caption));
		// The store link always goes on the end, even when the caller supplies the message.
		message += "\n" + AssemblySettings.Instance.GetApplicationHTTPUrl(AssemblySettings.Instance.ITunes_AppID);

		// The image comes from ImgCache by achievement name; if it is absent, the texture passed
		// to the post is null.
		var texture = Resources.Load<Texture2D>("ImgCache/" + achievement.Name);
		
		Vk.Instance.Post(message, texture, args =>
		{
			SceneController.Instance.NotificationPool.ShowNotification(NotificationControl.Show(
				LangLibrary.GetText(args.Succeeded ? "Share.Success" : "Share.Error"), NotificationControl.Icon.Vk, !args.Succeeded));
			if (args.Succeeded)
			{
				Flurry.LogEvent("VK_ShareAchievement", "Achievement", achievement.Name);
				// Each successful VK post adds 100000 money, and repeated shares of one
				// achievement keep paying; failures give nothing.
				RealPlayer.Money += 100000;
			}

			if (callback != null)
				callback(args);
		});
	}

	/// <summary>
	/// Делает пост в VK с результатом. После успешной публикации отправляет событие в аналитику.
	/// </summary>
	public static void ShareResult(string message, int turnsCount, Texture2D texture, VkCallback callback = null)
	{
		if (message == null)
			message = string.Format(LangLibrary.GetNumeral(turnsCount, "Share.ResultOne", "Share.ResultFew", "Share.ResultMany"), turnsCount);
		message += "\n" + AssemblySettings.Instance.GetApplicationHTTPUrl(AssemblySettings.Instance.ITunes_AppID);
		
		Vk.Instance.Post(message, texture, args =>
		{
			SceneController.Instance.NotificationPool.ShowNotification(NotificationControl.Show(
				LangLibrary.GetText(args.Succeeded ? "Share.Success" : "Share.Error"), NotificationControl.Icon.Vk, !args.Succeeded));
			
			if (args.Succeeded)
			{
				Flurry.LogEvent("GameResult_VK_ShareResult", "TurnsCount", turnsCount.ToString());
				//Игрок поделился результатом
			}
			
			if (callback != null)
				callback(args);
		});
	}
}
