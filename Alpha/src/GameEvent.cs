/// <summary>
/// Base of the events sent through Events. Listeners subscribe to an exact event type.
/// </summary>
public class GameEvent
{
}
