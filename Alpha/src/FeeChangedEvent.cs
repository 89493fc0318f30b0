/// <summary>
/// Game event that carries the new integer fee after the fee changes.
/// </summary>
public class FeeChangedEvent : GameEvent
{
	public int Fee;

	public FeeChangedEvent(int fee)
	{
		Fee = fee;
	}
}
