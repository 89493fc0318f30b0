/*
 * Static facade for analytics calls. Init sets a one-way initialized flag. Enabled reports true
 * only once Init has run and the caller has not switched it off. Every public event method funnels
 * into the one private LogEvent, with an EventType that tells instant, timed-start and timed-end
 * events apart.
 */
using System;
using UnityEngine;

namespace Alpha.Bindings
{
	public static class Flurry
	{
		/// <summary>
		/// Set by Init and never cleared, so any later Init call returns without effect.
		/// </summary>
		private static Boolean _inited = false;
		
		private static Boolean _enabled = true;
		public static Boolean Enabled
		{
			get
			{
				// Reading Enabled before Init logs this reminder on every read and yields false
				// even when _enabled is true.
				if (!_inited)
				{
					Debug.Log("Before using Flurry you should call Init with application Id");
				}

				return _enabled && _inited;
			}
			set { _enabled = value; }
		}
		
		/**
		* Use this method to initialize all needed structures. Very important and has to be called before any other usage of Flurry
		*/
		public static void Init(String appId)
		{
			if (_inited)
			{
				return;
			}
			_inited = true;
		}

		private enum EventType
		{
			Instant,
			BeginTimed,
			EndTimed
		}

		/// <summary>
		/// Common sink for all six public event overloads; the overloads without data pass null
		/// rather than an empty array.
		/// </summary>
		private static void LogEvent(String eventId, EventType eventType, params String[] data)
		{
		}

		public static void LogEvent(String eventId)
        {
            LogEvent(eventId, EventType.Instant, null);
        }

		public static void LogEvent(String eventId, params String[] data)
        {
            LogEvent(eventId, EventType.Instant, data);
        }

		public static void BeginTimedEvent(String eventId)
        {
            LogEvent(eventId, EventType.BeginTimed, null);
        }

		public static void BeginTimedEvent(String eventId, params String[] data)
        {
            LogEvent(eventId, EventType.BeginTimed, data);
        }

		public static void EndTimedEvent(String eventId)
        {
            LogEvent(eventId, EventType.EndTimed, null);
        }

		public static void EndTimedEvent(String eventId, params String[] data)
        {
            LogEvent(eventId, EventType.EndTimed, data);
        }

		public static void LogError(String errorName)
		{
		}

		public static void LogError(Exception exception)
		{
		}
	}
}
