/// <summary>
/// Event carrying the player's new turn number.
/// </summary>
public class TurnsChangedEvent : GameEvent
{
	public int Turns;

	public TurnsChangedEvent(int turns)
	{
		Turns = turns;
	}
}
