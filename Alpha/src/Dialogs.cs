using UnityEngine;
using Alpha;
using Alpha.Bindings;
using Alpha.Bindings.InAppPurchase;

using Action = System.Action;

/// <summary>
/// The game's popups, built on PopupDialog: a red card with a white icon and title, a text and its
/// buttons.
/// Each returns the dialog for DialogsPool.ShowDialog. Callbacks run once the dialog has flipped
/// out, before the pool shows the next one.
/// </summary>
public static class Dialogs {

	/// <summary>
	/// Gameplay charges this for the guard once the player agrees.
	/// </summary>
	internal const int SECURITY_COST = 1000000;

	/// <summary>
	/// Advisors added by one purchase of the advisor product.
	/// </summary>
	private const int PURCHASED_CONSULS = 3;

	public static Dialog LogoutDialog(string network, Action logout) {
		return Show(PopupDialog.MessageMode.Ask, LangLibrary.GetText("Logout.Title"), network,
			LoadText(string.Format(LangLibrary.GetText("Logout.Text"), network)), logout);
	}

	/// <summary>
	/// Offers to post the achievement to Facebook, Twitter and Vk; each successful post pays the
	/// share bonus and disables its button.
	/// </summary>
	public static Dialog ShareAchievementDialog(Achievement achievement) {
		AchievementView view = new GameObject("Achievement").AddComponent<AchievementView>();
		view.Load(achievement, true);

		PopupDialog dialog = Show(PopupDialog.MessageMode.Share, LangLibrary.GetText("Achievement.Title"), "Star", view);
		dialog.FacebookButton.OnPressed += (sender, e) =>
			FBController.ShareAchievement(achievement, null, WaitForPost(dialog.FacebookButton));

		// Twitter and Vk are only built when both networks are enabled.
		if (dialog.TwitterButton != null) {
			dialog.TwitterButton.OnPressed += (sender, e) => {
				System.Action<bool> posted = WaitForPost(dialog.TwitterButton);
				TWController.ShareAchievement(achievement, null, args => posted(args.Succeeded));
			};
			dialog.VkButton.OnPressed += (sender, e) => {
				System.Action<bool> posted = WaitForPost(dialog.VkButton);
				VkController.ShareAchievement(achievement, null, args => posted(args.Succeeded));
			};
		}
		return dialog;
	}

	public static Dialog BuySecurityDialog(Action onBuy) {
		return Show(PopupDialog.MessageMode.Ask, LangLibrary.GetText("Security.Title"), "AttemptIcon",
			LoadText(string.Format(LangLibrary.GetText("Security.Text"), Help.FormatMoney(SECURITY_COST))), onBuy);
	}

	public static Dialog UseConsulDialog(Action onUse) {
		return Show(PopupDialog.MessageMode.Ask, LangLibrary.GetText("Consul.Title"), "Consul",
			LoadText(LangLibrary.GetText("Consul.Use")), onUse);
	}

	/// <summary>
	/// Buy does not close the dialog by itself: it closes when the store answers, and only a paid
	/// purchase adds the advisors.
	/// </summary>
	public static Dialog BuyConsulDialog() {
		string advices = LangLibrary.GetNumeral(PURCHASED_CONSULS, "Consul.OneAdvice", "Consul.FewAdvices", "Consul.ManyAdvices");
		PopupDialog dialog = Show(PopupDialog.MessageMode.Buy, LangLibrary.GetText("Consul.Title"), "Consul",
			LoadText(string.Format(LangLibrary.GetText("Consul.BuyText"), PURCHASED_CONSULS, advices)));
		dialog.YesButton.Text = LangLibrary.GetText("Consul.Buy");
		dialog.OnYesPressed = (sender, e) => {
			// Disabled so that a second press cannot start a second purchase.
			dialog.YesButton.State = KButton.KButtonState.Disabled;
			InAppPurchase.Instance.PurchaseProduct(AssemblySettings.Instance.IAP_Advisor, args => {
				if (args.Result == InAppPurchaseResult.Succeeded) {
					Player.RealPlayer.Consul += PURCHASED_CONSULS;
					AdHelper.ResetSessionsWithoutDonate();
					Flurry.LogEvent("IAP_BuyAdvisor");
				}
				dialog.Close();
			});
		};
		return dialog;
	}

	public static Dialog StartWarDialog(Action onStart) {
		return Show(PopupDialog.MessageMode.OkOnly, LangLibrary.GetText("War.Title"), "WarIcon",
			LoadText(LangLibrary.GetText("War.Start")), onStart);
	}

	public static Dialog WarDefeatDialog(Action onClose) {
		return Show(PopupDialog.MessageMode.OkOnly, LangLibrary.GetText("War.DefeatTitle"), "WarIcon",
			LoadText(LangLibrary.GetText("War.Defeat")), onClose);
	}

	public static Dialog WarVictoryDialog(Action onClose) {
		return Show(PopupDialog.MessageMode.OkOnly, LangLibrary.GetText("War.VictoryTitle"), "WarIcon",
			LoadText(LangLibrary.GetText("War.Victory")), onClose);
	}

	public static Dialog PopularPassionDialog(Faction faction, Action onYes, Action onNo) {
		return Show(PopupDialog.MessageMode.Ask, LangLibrary.GetText("Passion.Title"), "Star",
			LoadText(string.Format(LangLibrary.GetText("Passion.Text"), faction.Name)), onYes, onNo);
	}

	private static PopupDialog Show(PopupDialog.MessageMode mode, string title, string icon, KGUI content, Action onYes = null, Action onNo = null) {
		PopupDialog dialog = PopupDialog.Show(mode, content, title, icon, Color.white, Color.white, 0, PopupDialog.HeaderStyle.Left, Palette.Red, 0, onYes, onNo);
		// PopupDialog leaves the Yes label and colour to its caller; the button loads itself in
		// Start. Its default red would vanish on the red card.
		if (dialog.YesButton != null) {
			dialog.YesButton.NormalColor = Palette.DarkRed;
			dialog.YesButton.Text = mode == PopupDialog.MessageMode.OkOnly ? "OK" : LangLibrary.GetText("Message.Yes");
		}
		return dialog;
	}

	/// <summary>
	/// Shows the button waiting while its network posts; the returned callback ends the wait and
	/// disables the button after a post that succeeded.
	/// </summary>
	private static System.Action<bool> WaitForPost(SocialButton button) {
		button.Waiting = true;
		return succeeded => {
			button.Waiting = false;
			if (succeeded) {
				button.State = KButton.KButtonState.Disabled;
			}
		};
	}

	private static KText LoadText(string text) {
		KText content = new GameObject("Text").AddComponent<KText>();
		content.FontPath = "Fonts/Myrad/Myrad30data";
		content.Color = Color.black;
		content.Text = text;
		content.Formatting = true;
		content.MaxWidth = Help.ScreenSize.x * 0.8f;
		content.Load();
		return content;
	}
}
