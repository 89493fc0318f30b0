/// <summary>
/// Fixed numbers of the game rules and layout.
/// </summary>
public static class GameConst
{
    /// <summary>
    /// Money and advisors of a new profile.
    /// </summary>
    public const int STARTING_MONEY = 1000000;
    public const int STARTING_CONSUL = 3;

    /// <summary>
    /// Reputation runs from 0 to this: ten marks on the main line and ten gold marks below it.
    /// A faction that reaches it takes power, so 19 is the highest safe value.
    /// </summary>
    public const int REPUTATION_MAX_TWICE = 20;

    /// <summary>
    /// Mark number OVERFLOW_WARNING_ZONE (counted from 0) is orange and the marks after it are
    /// red, so the warning shows from reputation 18, two steps before REPUTATION_MAX_TWICE.
    /// </summary>
    public const int OVERFLOW_WARNING_ZONE = 17;

    /// <summary>
    /// Height in world units of the bottom row of gameplay buttons (menu, advisor).
    /// </summary>
    public const float GUI_BOTTOM = 70f;
}
