/// <summary>
/// Buttons of SimpleMessage and SpriteMessage: Yes and No, or a single OK.
/// </summary>
public enum MessageMode
{
	YesNoMessage,
	OkMessage
}
