using System;
using System.Collections.Generic;

/// <summary>
/// The game's event bus. Raise hands an event to every listener of its exact type, in the order
/// they were added.
/// </summary>
public class Events
{
	public delegate void EventDelegate<T>(T e) where T : GameEvent;

	private static Events _instance;

	public static Events Instance
	{
		get
		{
			if (_instance == null)
				_instance = new Events();
			return _instance;
		}
	}

	private Dictionary<Type, System.Action<GameEvent>> _listeners = new Dictionary<Type, System.Action<GameEvent>>();

	/// <summary>
	/// Maps each listener to the wrapper stored for it, so RemoveListener can find it again.
	/// </summary>
	private Dictionary<Delegate, System.Action<GameEvent>> _wrappers = new Dictionary<Delegate, System.Action<GameEvent>>();

	/// <summary>
	/// A listener that is already added is not added twice.
	/// </summary>
	public void AddListener<T>(EventDelegate<T> listener) where T : GameEvent
	{
		if (_wrappers.ContainsKey(listener))
			return;

		System.Action<GameEvent> wrapper = e => listener((T)e);
		_wrappers[listener] = wrapper;

		System.Action<GameEvent> listeners;
		_listeners.TryGetValue(typeof(T), out listeners);
		_listeners[typeof(T)] = listeners + wrapper;
	}

	public void RemoveListener<T>(EventDelegate<T> listener) where T : GameEvent
	{
		System.Action<GameEvent> wrapper;
		if (!_wrappers.TryGetValue(listener, out wrapper))
			return;

		_wrappers.Remove(listener);
		_listeners[typeof(T)] -= wrapper;
	}

	public void Raise(GameEvent e)
	{
		System.Action<GameEvent> listeners;
		if (_listeners.TryGetValue(e.GetType(), out listeners) && listeners != null)
			listeners(e);
	}
}
