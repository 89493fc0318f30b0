/// <summary>
/// Scripted openings of a game.
/// </summary>
public enum Scenarios
{
    StartWithWar
}
