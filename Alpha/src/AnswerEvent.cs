/// <summary>
/// Game event that carries the integer id of a chosen answer.
/// </summary>
public class AnswerEvent : GameEvent
{
	public int AnswerId;

	public AnswerEvent(int answerId)
	{
		AnswerId = answerId;
	}
}
