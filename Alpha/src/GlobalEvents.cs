/// <summary>
/// The random events of a game.
/// </summary>
public class GlobalEvents
{
    private static GlobalEvents _instance;

    public static GlobalEvents Instance
    {
        get
        {
            if (_instance == null)
                _instance = new GlobalEvents();
            return _instance;
        }
    }

    /// <summary>
    /// Drops the events, so the next read of Instance builds them fresh for a new game.
    /// </summary>
    public static void Reset()
    {
        _instance = null;
    }

    public readonly War War = new War();

    public readonly ActOfGod[] All;

    private GlobalEvents()
    {
        All = new ActOfGod[] { War };
    }
}
