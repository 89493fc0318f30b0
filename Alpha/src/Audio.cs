/// <summary>
/// Sounds shared by several screens, as paths for AudioManager.
/// </summary>
public static class Audio
{
    /// <summary>
    /// Played when a dialog has flipped in.
    /// </summary>
    public const string FlipSfx = "Audio/SFX/ui_decision_window_appear";
}
