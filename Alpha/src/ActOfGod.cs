/// <summary>
/// A random event of the whole country. Each check while it is inactive counts SafeZone down; from
/// AvailableFromTurn on, once SafeZone has run out, it rolls with ChanceToRoll, a little more for
/// every further check.
/// </summary>
public class ActOfGod
{
    public enum Types
    {
        War
    }

    public readonly Types Type;
    public bool IsActive;
    public int SafeZone;
    public int AvailableFromTurn;
    public float ChanceToRoll;

    public ActOfGod(Types type, int availableFromTurn, float chanceToRoll)
    {
        Type = type;
        AvailableFromTurn = availableFromTurn;
        ChanceToRoll = chanceToRoll;
    }
}
