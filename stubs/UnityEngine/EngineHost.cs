// The host-facing side of the engine stand-in: what the engine's own player would do, offered to the
// console host and the tests (folders, scene and prefab tables, frames, application events).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class EngineHost
	{
		/// <summary>The folder that Resources.Load reads (Alpha/Resources).</summary>
		public static string ResourcesPath;

		/// <summary>Seconds of one frame; Time.deltaTime.</summary>
		public static float FixedStep = 1f / 30f;

		/// <summary>Scene name to a builder of the scene's root object.</summary>
		public static readonly Dictionary<string, Func<GameObject>> Scenes = new Dictionary<string, Func<GameObject>>();

		/// <summary>Resources path to a builder of the prefab's object.</summary>
		public static readonly Dictionary<string, Func<GameObject>> Prefabs = new Dictionary<string, Func<GameObject>>();

		/// <summary>Where Debug.Log and the engine's own notices go.</summary>
		public static TextWriter Log = Console.Out;

		internal static float DeltaTime = 1f / 30f;

		public static string DataPath
		{
			get { return Application._persistentDataPath; }
			set { Application._persistentDataPath = value; }
		}

		/// <summary>The live objects, in the order they were made.</summary>
		public static IEnumerable<GameObject> Objects
		{
			get { return Engine.LiveObjects(); }
		}

		public static void Frame()
		{
			Engine.Frame(FixedStep);
		}

		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / FixedStep));
			for (int i = 0; i < frames; i++)
				Frame();
		}

		/// <summary>Loads a scene from the table, as the first scene of a build is loaded.</summary>
		public static GameObject LoadScene(string name)
		{
			Func<GameObject> scene;
			if (!Scenes.TryGetValue(name, out scene))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded");
				return null;
			}
			return scene();
		}

		/// <summary>OnApplicationPause(pause) to every script, as the engine does on going to the background and back.</summary>
		public static void ApplicationPause(bool pause)
		{
			Broadcast("OnApplicationPause", pause);
		}

		/// <summary>OnApplicationQuit to every script, then everything is destroyed.</summary>
		public static void Quit()
		{
			Broadcast("OnApplicationQuit", null);
			foreach (GameObject go in Engine.LiveObjects().Where(g => ReferenceEquals(g.transform.parent, null)))
				Object.DestroyImmediate(go);
		}

		static void Broadcast(string message, object arg)
		{
			foreach (GameObject go in Engine.LiveObjects())
			{
				foreach (Component c in go._components.ToList())
				{
					if (c is MonoBehaviour && c._awoken && !c._destroyed)
						Engine.Call(c, message, arg);
				}
			}
		}

		/// <summary>Clears every object and the clock, so that a host can start again.</summary>
		public static void Reset()
		{
			Engine.Reset();
			Resources.Clear();
			Random.Source = new System.Random();
		}

		public static void Seed(int seed)
		{
			Random.Source = new System.Random(seed);
		}
	}
}
