/*
 * Checks the toast records of WinNative.Notifications. Each toast, shown now or scheduled, adds
 * one to the count. Two schedules under the same name are both kept.
 */
using Xunit;

namespace Alpha.Tests
{
    public class WinNativeTests
    {
        [Fact]
        public void Notifications_KeepWhatTheyMade_UntilRemovedByNameOrCleared()
        {
            // Cleared first so the counts start from zero whatever ran before.
            WinNative.Notifications.ClearNotifications();
            WinNative.Notifications.Toast("Capital", "The people are waiting for you.");
            WinNative.Notifications.Toast("Capital", "A new decree.", "decree.png");
            WinNative.Notifications.ScheduledToast("daily", 60, "Capital", "Come back to rule.");
            WinNative.Notifications.ScheduledToast("daily", 120, "Capital", "The country misses you.");
            WinNative.Notifications.ScheduledToast("quest", 30, "Capital", "A new task.", true);
            Assert.Equal(5, WinNative.Notifications.NotificationsCount());

            WinNative.Notifications.RemoveToast("daily");
            // Both "daily" entries go, so 5 minus 2 leaves 3.
            Assert.Equal(3, WinNative.Notifications.NotificationsCount());

            WinNative.Notifications.ClearNotifications();
            Assert.Equal(0, WinNative.Notifications.NotificationsCount());
        }
    }
}
