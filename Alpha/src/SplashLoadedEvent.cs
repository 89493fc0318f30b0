using Alpha;
using UnityEngine;

/// <summary>
/// Событие после загрузки сплэша
/// </summary>
public class SplashLoadedEvent : GameEvent
{
	/// <summary>
	/// Event with no data; only its type is meaningful.
	/// </summary>
	public SplashLoadedEvent()
	{
	}
}
