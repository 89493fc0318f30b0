/// <summary>
/// Event carrying the player's new money.
/// </summary>
public class MoneyChangedEvent : GameEvent
{
	public int Money;

	public MoneyChangedEvent(int money)
	{
		Money = money;
	}
}
