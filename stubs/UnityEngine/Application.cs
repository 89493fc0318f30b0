// Stands in for UnityEngine.Application, Time, Screen and Debug: the data folder, scene loading through
// the host's table, the fixed frame clock, a fixed native screen and the log.
using System;
using System.Globalization;

namespace UnityEngine
{
	public static class Application
	{
		internal static string _persistentDataPath = ".";

		public static string persistentDataPath
		{
			get { return _persistentDataPath; }
		}

		public static bool isPlaying
		{
			get { return true; }
		}

		public static int targetFrameRate { get; set; }

		/// <summary>
		/// The language of the environment the host runs in.
		/// </summary>
		public static SystemLanguage systemLanguage
		{
			get
			{
				string lang = Environment.GetEnvironmentVariable("LANG") ?? CultureInfo.CurrentUICulture.Name;
				return lang.StartsWith("ru", StringComparison.OrdinalIgnoreCase) ? SystemLanguage.Russian : SystemLanguage.English;
			}
		}

		/// <summary>
		/// There is no browser here: the address is written to the log.
		/// </summary>
		public static void OpenURL(string url)
		{
			EngineHost.Log.WriteLine("OpenURL " + url);
		}

		/// <summary>
		/// Builds the scene's root object from the host's table, beside what is already there.
		/// </summary>
		public static void LoadLevelAdditive(string name)
		{
			EngineHost.LoadScene(name);
		}

		public static AsyncOperation LoadLevelAdditiveAsync(string name)
		{
			LoadLevelAdditive(name);
			return new AsyncOperation();
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone
		{
			get { return true; }
		}
	}

	public static class Time
	{
		public static float deltaTime
		{
			get { return EngineHost.DeltaTime; }
		}

		public static float time
		{
			get { return Engine.Time; }
		}
	}

	public static class Screen
	{
		public static int width
		{
			get { return 1136; }
		}

		public static int height
		{
			get { return 640; }
		}

		public static float dpi
		{
			get { return 326f; }
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			EngineHost.Log.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			EngineHost.Log.WriteLine("warning: " + message);
		}

		public static void LogError(object message)
		{
			EngineHost.Log.WriteLine("error: " + message);
		}
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message)
		{
		}
	}

	/// <summary>
	/// A web request; there is no network here, so it completes at once with no text.
	/// </summary>
	public class WWW
	{
		public WWW(string url)
		{
			this.url = url;
		}

		public string url { get; private set; }

		public bool isDone
		{
			get { return true; }
		}

		public string text
		{
			get { return ""; }
		}
	}
}
