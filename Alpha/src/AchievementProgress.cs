/*
 * Keeps an integer progress count for each achievement in the real player's data tree, under
 * "Achievement." plus its name. Each write also sends a percentage to the player's achievement
 * tracker. IncreaseBy reads, adds and writes through SetData, and ResetSessionAchievements zeroes
 * every achievement flagged OneSession.
 */
using Alpha;

public static class AchievementProgress
{
    public static DataTreeNode Data = Player.RealPlayer.DataRoot;

    public static int GetData(Achievement achievement)
    {
        return Data.GetInt32("Achievement." + achievement.Name, 0);
    }

    public static void SetData(Achievement achievement, int value)
    {
        Data.SetInt32("Achievement." + achievement.Name, value);
        // The percentage is value out of Count, so Count 5 and value 2 give 100 / 5 * 2 = 40.
        Player.RealPlayer.Achievements.UpdateAchievement(achievement, 100.0f / achievement.Count * value, true);
    }

    public static void IncreaseBy(Achievement achievement, int value = 1)
    {
        if(AssemblySettings.Instance.IsFree)
            return;

        SetData(achievement, GetData(achievement) + value);
    }

    public static void ResetSessionAchievements()
    {
        foreach (var a in Player.RealPlayer.Achievements.All.Values)
        {
            if (a.OneSession)
            {
                SetData(a, 0);
            }
        }
    }
}
