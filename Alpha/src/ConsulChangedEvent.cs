/// <summary>
/// Event carrying the number of advisors left. Player raises it before it stores the new value.
/// </summary>
public class ConsulChangedEvent : GameEvent
{
	public int Left;

	public ConsulChangedEvent(int left)
	{
		Left = left;
	}
}
