/// <summary>
/// The six factions of a game and their questions. Index in All equals the faction's Id; every
/// Reputation array of an answer is indexed the same way:
/// 0 oligarchs, 1 military, 2 church, 3 people, 4 mafia, 5 rebels.
/// </summary>
public class Factions
{
    /// <summary>
    /// Display order: slot (or report row) to index in All. The free build shows the first three,
    /// and row 3 is the military.
    /// </summary>
    public static readonly int[] ORDER = { 3, 0, 2, 1, 4, 5 };

    private static Factions _instance;

    public static Factions Instance
    {
        get
        {
            if (_instance == null)
                _instance = new Factions();
            return _instance;
        }
    }

    /// <summary>
    /// Drops the factions, so the next read of Instance builds them fresh for a new game.
    /// </summary>
    public static void Reset()
    {
        _instance = null;
    }

    public readonly Faction[] All;

    public Faction Military
    {
        get { return All[1]; }
    }

    private Factions()
    {
        All = new[]
        {
            new Faction(0, "Oligarchs",
                Ask(101, 200000, new[] { 2, 0, 0, -1, 0, -1 }, 0, new[] { -1, 0, 0, 0, 0, 0 }, true),
                Ask(102, -500000, new[] { 2, -1, 0, -1, 0, 0 }, 0, new[] { -1, 0, 0, 1, 0, 0 }),
                Ask(103, -200000, new[] { 1, 0, 0, 0, 1, -1 }, 0, new[] { -1, 0, 0, 0, 0, 0 }),
                Ask(104, -200000, new[] { 1, 1, 0, -1, 0, 0 }, 0, new[] { -1, 0, 0, 0, 0, 0 }),
                Ask(105, 0, new[] { 2, 0, 0, -1, 0, 0 }, -300000, new[] { -1, 0, 0, 1, 0, 0 })),
            new Faction(1, "Military",
                Ask(201, 300000, new[] { 0, 2, 0, 0, 0, -1 }, 0, new[] { 0, -2, 0, 0, 0, 0 }, true),
                Ask(202, 100000, new[] { 0, 1, 0, 1, 0, -1 }, 0, new[] { 0, -1, 0, 0, 0, 0 }),
                Ask(203, 200000, new[] { 0, 2, 0, 0, 0, 0 }, 0, new[] { 1, -1, 0, 0, 0, 0 }),
                Ask(204, -200000, new[] { 0, 1, 0, 1, -2, 0 }, 0, new[] { 0, -1, 0, 0, 1, 0 }),
                Ask(205, 0, new[] { 0, 2, 0, -1, 0, -2 }, 0, new[] { 0, -1, 0, 0, 0, 1 })),
            new Faction(2, "Church",
                Ask(301, 300000, new[] { 0, 0, 2, 1, 0, -1 }, 0, new[] { 0, 0, -2, 0, 0, 0 }, true),
                Ask(302, -200000, new[] { 0, 0, 2, 0, 0, -2 }, 0, new[] { 0, 0, -1, 0, 0, 1 }),
                Ask(303, 0, new[] { 0, 0, 1, 0, 0, -1 }, -100000, new[] { 0, 0, -1, 0, 0, 1 }),
                Ask(304, 100000, new[] { 0, 0, 1, 1, 0, 0 }, 0, new[] { 0, 0, -1, 0, 0, 0 }),
                Ask(305, 0, new[] { -1, 0, 2, 0, 0, 0 }, -300000, new[] { 0, 0, -2, 0, 0, 0 })),
            new Faction(3, "People",
                Ask(401, 0, new[] { -2, 0, 0, 2, 0, 0 }, -200000, new[] { 1, 0, 0, -1, 0, 0 }),
                Ask(402, 200000, new[] { 0, 0, 0, 2, 0, 0 }, 0, new[] { 0, 0, 0, -2, 0, 0 }),
                Ask(403, 300000, new[] { 0, 0, 0, 2, 1, 0 }, 0, new[] { 0, 0, 0, -1, 0, 0 }, true),
                Ask(404, 0, new[] { 0, -1, -1, 1, 0, 2 }, 0, new[] { 0, 0, 0, -1, 0, -1 }),
                Ask(405, 200000, new[] { -1, 0, 0, 2, 0, 0 }, 0, new[] { 0, 0, 0, -1, 0, 0 })),
            new Faction(4, "Mafia",
                Ask(501, -400000, new[] { 0, 0, -2, -1, 1, 0 }, 0, new[] { 0, 0, 0, 0, -1, 0 }, true),
                Ask(502, -300000, new[] { 0, -1, 0, -1, 2, 0 }, 0, new[] { 0, 0, 0, 0, -2, 0 }),
                Ask(503, -300000, new[] { 0, -1, 0, 0, 2, 0 }, 0, new[] { 0, 1, 0, 0, -1, 0 }),
                Ask(504, -100000, new[] { 0, -1, 0, -1, 2, 0 }, 0, new[] { 0, 0, 0, 0, -1, 0 }),
                Ask(505, -300000, new[] { 0, 0, 0, -1, 1, 0 }, 0, new[] { 0, 0, 0, 1, -1, 0 })),
            new Faction(5, "Rebels",
                Ask(601, 0, new[] { 0, -1, -1, 0, 0, 2 }, 0, new[] { 0, 0, 0, 0, 0, -2 }, true),
                Ask(602, 0, new[] { 0, -2, 0, 0, 0, 2 }, 0, new[] { 0, 1, 0, 0, 0, -1 }),
                Ask(603, 200000, new[] { 0, 0, 0, 1, 0, 2 }, 0, new[] { 0, 0, 0, 0, 0, -1 }),
                Ask(604, -300000, new[] { 0, -2, 0, 0, 0, 2 }, 0, new[] { 0, 1, 0, 0, 0, -1 }),
                Ask(605, 0, new[] { 0, -1, 0, 1, 0, 1 }, 0, new[] { 0, 0, 0, 0, 0, -2 }))
        };
    }

    /// <summary>
    /// Question id with its texts under "Question.{id}" (".Yes", ".No"). A marked question notes
    /// "Mark.{id}" for the results when the player says yes.
    /// </summary>
    private static Question Ask(int id, int yesCost, int[] yesReputation, int noCost, int[] noReputation, bool marked = false)
    {
        string key = "Question." + id;
        return new Question(id, key,
            new Answer(key + ".Yes", yesCost, yesReputation, marked ? "Mark." + id : null),
            new Answer(key + ".No", noCost, noReputation));
    }
}
