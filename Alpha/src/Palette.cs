/*
 * Holds the game's colours as shared read-only values, each given as red, green, blue and alpha
 * fractions from 0 to 1, all fully opaque.
 */
using UnityEngine;

/// <summary>
/// The named colours of the game.
/// </summary>
public static class Palette
{
    /// <summary>
    /// Color is a struct, so a caller that changes a colour it read changes only its own copy, and
    /// the shared value stays as declared.
    /// </summary>
    public static readonly Color Red = new Color(0.8f, 0.12f, 0.1f, 1f);
    public static readonly Color DarkRed = new Color(0.5f, 0.05f, 0.05f, 1f);
    public static readonly Color MainMenuRed = new Color(0.7f, 0.1f, 0.08f, 1f);

    /// <summary>
    /// Reputation above 10.
    /// </summary>
    public static readonly Color Gold = new Color(0.85f, 0.65f, 0.15f, 1f);
    /// <summary>
    /// Every channel is higher than in Gold: red 1 against 0.85, green 0.84 against 0.65, blue 0.2
    /// against 0.15.
    /// </summary>
    public static readonly Color GoldBright = new Color(1f, 0.84f, 0.2f, 1f);

    /// <summary>
    /// Reputation from 4 to 10.
    /// </summary>
    public static readonly Color Teal = new Color(0f, 0.5f, 0.5f, 1f);
    /// <summary>
    /// Teal lightened: red goes from 0 to 0.4, and green and blue go from 0.5 to 0.75.
    /// </summary>
    public static readonly Color LightTeal = new Color(0.4f, 0.75f, 0.75f, 1f);

    /// <summary>
    /// The greys have equal channels and run from dark to light as Darkness 0.1, DarkGray 0.25,
    /// Gray 0.5, AchievementGray 0.6, MiddleGray 0.65 and LightGray 0.85.
    /// </summary>
    public static readonly Color LightGray = new Color(0.85f, 0.85f, 0.85f, 1f);
    public static readonly Color MiddleGray = new Color(0.65f, 0.65f, 0.65f, 1f);
    public static readonly Color Gray = new Color(0.5f, 0.5f, 0.5f, 1f);
    public static readonly Color DarkGray = new Color(0.25f, 0.25f, 0.25f, 1f);
    public static readonly Color Darkness = new Color(0.1f, 0.1f, 0.1f, 1f);
    public static readonly Color AchievementGray = new Color(0.6f, 0.6f, 0.6f, 1f);

    public static readonly Color Orange = new Color(1f, 0.55f, 0f, 1f);
    public static readonly Color Military = new Color(0.33f, 0.42f, 0.18f, 1f);
    public static readonly Color FreeYellow = new Color(1f, 0.8f, 0.1f, 1f);
    public static readonly Color SecurityYellow = new Color(0.95f, 0.75f, 0.1f, 1f);

    /// <summary>
    /// The social networks' own colours.
    /// </summary>
    public static readonly Color Facebook = new Color(0.23f, 0.35f, 0.6f, 1f);
    public static readonly Color Twitter = new Color(0.33f, 0.67f, 0.93f, 1f);
    public static readonly Color VK = new Color(0.3f, 0.46f, 0.64f, 1f);
}
