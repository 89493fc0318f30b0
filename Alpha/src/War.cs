/// <summary>
/// The war. While it lasts the military's row pays Spendings (negative, so it costs) in every
/// report; it is lost at military reputation 0 and won at 10.
/// </summary>
public class War : ActOfGod
{
    /// <summary>
    /// The turn the war started on, 0 when there is none.
    /// </summary>
    public int FirstTurn;

    public int Spendings = -100000;

    public War()
        : base(Types.War, 15, 0.05f)
    {
    }
}
