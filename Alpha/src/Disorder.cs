/// <summary>
/// Trouble brewing in a faction. A plot counts down while the faction stays red and, once it has
/// happened, turns into a revolution. An attempt is struck by the disorder check itself when its
/// faction turns red, and is survived when its turns run out.
/// </summary>
public class Disorder : Target
{
    public enum Types
    {
        Plot,
        Attempt,
        Revolution
    }

    /// <summary>
    /// Ids 2000 plot, 2001 attempt, 2002 revolution.
    /// </summary>
    public const int FIRST_ID = 2000;

    /// <summary>
    /// Turns of an attempt or a revolution; a plot's countdown is set from its faction's reputation.
    /// </summary>
    public const int TURNS = 3;

    public readonly Types Type;

    public int TurnsLeft = TURNS;

    /// <summary>
    /// Set once its splash has been shown. The next check then replaces it with its Aftermath.
    /// </summary>
    public bool DisorderHappened;

    /// <summary>
    /// Not raised by its countdown: the check strikes it itself.
    /// </summary>
    public readonly bool ManualTrigger;

    public readonly Question Question;

    public readonly Types? Aftermath;

    public Disorder(Faction faction, Types? type)
        : base(FIRST_ID + (int)type.Value, type.Value.ToString(), "Disorder." + type.Value,
            type == Types.Revolution ? "Audio/SFX/event_protest" : "Audio/SFX/ui_faction_threat")
    {
        Type = type.Value;
        ManualTrigger = Type == Types.Attempt;
        Aftermath = Type == Types.Plot ? Types.Revolution : (Types?)null;

        // The answers move only the faction in trouble, and the military when troops are sent.
        string key = "Disorder." + Type + ".Question";
        int[] yes = new int[Factions.Instance.All.Length];
        int[] no = new int[yes.Length];
        switch (Type)
        {
        case Types.Plot:
            // Yes jails the plotters (Faction.SetJailed), no buys them off.
            no[faction.Id] = 3;
            Question = new Question(Id, key, new Answer(key + ".Yes", 0, yes), new Answer(key + ".No", 300000, no));
            break;
        case Types.Attempt:
            no[faction.Id] = -1;
            Question = new Question(Id, key, new Answer(key + ".Yes", 300000, yes), new Answer(key + ".No", 0, no));
            break;
        case Types.Revolution:
            yes[faction.Id] = 3;
            no[faction.Id] = -2;
            no[Factions.Instance.Military.Id] += 1;
            Question = new Question(Id, key, new Answer(key + ".Yes", 500000, yes), new Answer(key + ".No", 0, no));
            break;
        }
    }
}
