/*
 * Handles the app lifecycle hooks. At start it loads achievements and the saved player, applies
 * language and audio settings, and initialises purchases, analytics, social posting, local
 * notifications and the optional ad services according to AssemblySettings. SessionTicks marks
 * when the app last started or became active. On resign, the elapsed ticks are added to the
 * player's in-game time, reminder notifications are scheduled and the player is saved. Becoming
 * active cancels those reminders and refreshes quests.
 */
using System;
using UnityEngine;
public class AppDelegate : AppDelegateBase {

    public static long SessionTicks = 0;

    protected internal override void ApplicationInit() {
        // This is the start of the current foreground session, which ApplicationResignActive
        // consumes.
        SessionTicks = DateTime.UtcNow.Ticks;

        if (AssemblySettings.Instance.IsFree)
            tk2dSystem.CurrentPlatform = "Free";

        Application.targetFrameRate = 60;

        global::Alpha.Player player = global::Alpha.Player.RealPlayer;
        Help.LoadAchievements();
        player.LoadFromFile();
        player.Synchronize();
        // From this point on, every completed achievement opens a share dialog.
        player.AchievementComplete += (global::Alpha.Achievement achv) => {
            global::Alpha.SceneController.Instance.DialogsPool.ShowDialog(Dialogs.ShareAchievementDialog(achv));
        };
        SmartLocalization.LanguageManager.Instance.ChangeLanguage(global::Alpha.Player.RealPlayer.Language);

        AudioManager audioManager = global::Alpha.SceneController.Instance.AudioManager;
        // The mute flags are the inverse of the player's enabled settings.
        audioManager.MuteMusic = !player.MusicEnabled;
        audioManager.MuteSfx = !player.SfxEnabled;

        KButton.ClickDefaultSfx = audioManager.GetAudioClip("Audio/SFX/ui_click");

        // The public key is assigned before Init is called on the instance.
        global::Alpha.Bindings.InAppPurchase.InAppPurchase.AndroidAppPublicKey = AssemblySettings.Instance.AndroidAppPublicKey;
        global::Alpha.Bindings.InAppPurchase.InAppPurchase.Instance.transform.parent = global::Alpha.SceneController.Instance.transform;
        global::Alpha.Bindings.InAppPurchase.InAppPurchase.Instance.Init();

        if (AssemblySettings.Instance.ChartboostEnabled)
            global::Alpha.Bindings.Chartboost.Init(global::Alpha.SceneController.Instance.gameObject);

        global::Alpha.Bindings.Flurry.Enabled = AssemblySettings.Instance.FlurryEnabled;
        global::Alpha.Bindings.Flurry.Init(AssemblySettings.Instance.FlurryAppID);

        FBHelper.Enabled = AssemblySettings.Instance.FacebookEnabled;
        FBHelper.LoginOnPost = true;
        FBHelper.Init();

        // This is true only when the camera aspect exactly equals 2/3, that is, a screen
        // two-thirds as wide as it is tall.
        Help.IsSmallScreen = Camera.main.aspect == 2F / 3F;

        if (AssemblySettings.Instance.TwitterEnabled) {
            global::Alpha.Bindings.Twitter.Instance.Init(AssemblySettings.Instance.Twitter_AppKey, AssemblySettings.Instance.Twitter_AppSecret);
            global::Alpha.Bindings.Twitter.Instance.LoginOnPost = true;
            global::Alpha.Bindings.Twitter.Instance.transform.parent = this.transform;
        }

        if (AssemblySettings.Instance.VkEnabled) {
            global::Alpha.Bindings.Vk.Instance.Init(AssemblySettings.Instance.Vk_AppID, global::Alpha.Bindings.VkPermissions.Photos | global::Alpha.Bindings.VkPermissions.Wall);
            global::Alpha.Bindings.Vk.Instance.LoginOnPost = true;
            global::Alpha.Bindings.Vk.Instance.transform.parent = this.transform;
        }
        
        global::Alpha.Bindings.LocalNotifications.LocalNotifications.Instance.Init();

        if (AssemblySettings.Instance.VungleEnabled) {
            global::Alpha.Vungle.Instance.Init(AssemblySettings.Instance.Vungle_AppID);
            global::Alpha.Vungle.Instance.transform.parent = global::Alpha.SceneController.Instance.transform;
        }
    }

    protected internal override void ApplicationQuit() {
    }

    protected internal override void ApplicationBecomeActive() {
        // Restarting the session clock here keeps time spent in the background out of InGameTicks.
        SessionTicks = DateTime.UtcNow.Ticks;

        global::Alpha.Bindings.LocalNotifications.LocalNotifications.Instance.UnscheduleNotification("Notify.Quest");
        global::Alpha.Bindings.LocalNotifications.LocalNotifications.Instance.UnscheduleNotification("Notify.Daily");

        QuestManager.Instance.Update();

        // The quest panel is shown only when a new quest was created and the quest tutorial is not
        // running.
        if (QuestManager.Instance.NewQuestCreated && !global::Alpha.Player.RealPlayer.IsQuestTutorial)
            QuestControl.Instance.Show(1F);
    }

    protected internal override void ApplicationResignActive() {
        global::Alpha.Bindings.LocalNotifications.LocalNotifications.Instance.ApplicationIconBadgeNumber = 0;

        // Schedule notifications
        global::Alpha.Bindings.LocalNotifications.LocalNotifications.Instance.ScheduleNotification("Notify.Quest", LangLibrary.GetText("Notify.Quest"), 1, global::Alpha.Player.RealPlayer.NextQuestTime);

        DateTime now = global::Alpha.Player.RealPlayer.SafeUtcNow;
        // The daily reminder goes to 21:00 of the same day, or of the next day once that hour has
        // been reached. At 22:30 it is set for tomorrow at 21:00; at 14:00 it is set for today at
        // 21:00.
        if (now.Hour >= 21)
            global::Alpha.Bindings.LocalNotifications.LocalNotifications.Instance.ScheduleNotification("Notify.Daily", LangLibrary.GetText("Notify.Daily"), 1, new DateTime(now.Year, now.Month, now.Day, 21, 0, 0).AddDays(1));
        else
            global::Alpha.Bindings.LocalNotifications.LocalNotifications.Instance.ScheduleNotification("Notify.Daily", LangLibrary.GetText("Notify.Daily"), 1, new DateTime(now.Year, now.Month, now.Day, 21, 0, 0));

        global::Alpha.Player player = global::Alpha.Player.RealPlayer;

        // Adds this session's length to the player's in-game time. Ten foreground minutes add
        // 6,000,000,000 ticks, since each tick is 100 ns.
        player.InGameTicks += DateTime.UtcNow.Ticks - SessionTicks;

        player.SaveToFile(null, true);
    }
}
