/// <summary>
/// Returns the fixed identifier string used for the turns leaderboard.
/// </summary>
public static class Leaderboards
{
    public static string Turns
    {
        get { return "YOUR_LEADERBOARD_ID"; }
    }
}
