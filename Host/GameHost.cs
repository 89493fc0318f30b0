// The start of the game: does the engine's part and no more. It sets the data and Resources
// folders, holds the scene and prefab tables, loads the first scene (the camera object and the main
// menu), runs frames at a fixed step and carries out the typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Alpha;
using TouchScript;
using TouchScript.InputSources;
using TouchScript.Layers;
using UnityEngine;

namespace Host
{
	public class GameHost
	{
		readonly StringWriter _output = new StringWriter();
		readonly string _dataPath;
		readonly string _resourcesPath;
		readonly int? _seed;

		public bool Running { get; private set; }

		/// <summary>
		/// Options: --data DIR (the player's data folder), --resources DIR (the game's Resources
		/// folder), --seed N (the random numbers of a run).
		/// </summary>
		public GameHost(string[] args)
		{
			_dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".alpha-game");
			_resourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				switch (args[i])
				{
					case "--data": _dataPath = Path.GetFullPath(args[i + 1]); break;
					case "--resources": _resourcesPath = Path.GetFullPath(args[i + 1]); break;
					case "--seed": _seed = int.Parse(args[i + 1], CultureInfo.InvariantCulture); break;
					default: throw new ArgumentException("unknown option " + args[i]);
				}
			}
		}

		/// <summary>
		/// Loads the first scene and lets it settle; returns what it printed.
		/// </summary>
		public string Start()
		{
			Directory.CreateDirectory(_dataPath);
			EngineHost.Reset();
			EngineHost.Log = _output;
			EngineHost.DataPath = _dataPath;
			EngineHost.ResourcesPath = _resourcesPath;
			if (_seed.HasValue)
			{
				EngineHost.Seed(_seed.Value);
				Help.Random = new System.Random(_seed.Value);
			}
			RegisterScenes();
			RegisterPrefabs();

			UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/tk2dCamera"));
			EngineHost.LoadScene("MainMenu");
			EngineHost.Run(1f);
			Running = true;
			_output.WriteLine("started, data in " + _dataPath);
			return Flush();
		}

		static void RegisterScenes()
		{
			EngineHost.Scenes["MainMenu"] = () => Root<MainMenu>("MainMenu");
			EngineHost.Scenes["Gameplay"] = () => Root<Gameplay>("Gameplay");
			EngineHost.Scenes["Statistic"] = () => Root<Statistic>("Statistic");
			EngineHost.Scenes["Achievements"] = () => Root<Achievements>("Achievements");
		}

		static GameObject Root<T>(string name) where T : Component
		{
			var go = new GameObject(name);
			go.AddComponent<T>();
			return go;
		}

		static void RegisterPrefabs()
		{
			EngineHost.Prefabs["Prefabs/tk2dCamera"] = () =>
			{
				// SceneController comes last: its Awake starts the application.
				var go = new GameObject("tk2dCamera");
				go.AddComponent<AppDelegate>();
				go.AddComponent<Camera>();
				go.AddComponent<tk2dCamera>();
				go.AddComponent<TouchManager>();
				go.AddComponent<MobileInput>();
				go.AddComponent<MouseInput>();
				go.AddComponent<SceneController>();
				return go;
			};
			EngineHost.Prefabs["Prefabs/modalCamera"] = () =>
			{
				var go = new GameObject("modalCamera");
				go.AddComponent<Camera>();
				go.AddComponent<CameraLayer2D>();
				return go;
			};
			EngineHost.Prefabs["Prefabs/RevolutionEffects"] = () =>
			{
				var go = new GameObject("RevolutionEffects");
				var atlas = Resources.Load<tk2dSpriteCollectionData>("Atlases/Revolution/Revolution");
				foreach (string part in new[] { "R1", "R2", "R3", "R4", "L1", "L2", "L3", "L4", "L5" })
				{
					var child = new GameObject(part);
					child.transform.parent = go.transform;
					child.AddComponent<tk2dSprite>().SetSprite(atlas, "Smoke");
				}
				go.AddComponent<RevolutionAnimation>();
				return go;
			};
			EngineHost.Prefabs["Particles/BombShadows"] = () =>
			{
				var go = new GameObject("BombShadows");
				go.AddComponent<ParticleSystem>();
				return go;
			};
			EngineHost.Prefabs["Particles/ReportHeart"] = () =>
			{
				var go = new GameObject("ReportHeart");
				go.AddComponent<ParticleSystem>();
				return go;
			};
		}

		/// <summary>
		/// Carries out one typed command and returns what it printed.
		/// </summary>
		public string Execute(string line)
		{
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				return "";
			try
			{
				Run(words);
			}
			catch (Exception e) when (!(e is OutOfMemoryException))
			{
				_output.WriteLine("error: " + e);
			}
			return Flush();
		}

		void Run(string[] words)
		{
			switch (words[0])
			{
				case "tap":
				case "flick":
				{
					string name = words[0] == "tap" ? string.Join(" ", words.Skip(1)) : words[1];
					GameObject target = FindActive(name);
					if (target == null)
					{
						_output.WriteLine("no active object " + name);
						return;
					}
					bool touched = words[0] == "tap"
						? TouchSimulator.Tap(target)
						: TouchSimulator.Flick(target, new Vector2(Number(words[2]), Number(words[3])));
					_output.WriteLine((touched ? (words[0] == "tap" ? "tapped " : "flicked ") : "touch is off, ignored ") + PathOf(target));
					EngineHost.Frame();
					break;
				}
				case "wait":
					EngineHost.Run(Number(words[1]));
					_output.WriteLine("waited " + words[1] + " s");
					break;
				case "tree":
					Tree();
					break;
				case "pause":
					EngineHost.ApplicationPause(true);
					_output.WriteLine("paused");
					break;
				case "resume":
					EngineHost.ApplicationPause(false);
					_output.WriteLine("resumed");
					break;
				case "quit":
					EngineHost.Quit();
					Running = false;
					_output.WriteLine("quit");
					break;
				default:
					_output.WriteLine("commands: tap NAME, flick NAME DX DY, wait SECONDS, tree, pause, resume, quit");
					break;
			}
		}

		static float Number(string s)
		{
			return float.Parse(s, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The active object of that name, or of that path of names ending in it; where several
		/// match, the one made last (the one on top).
		/// </summary>
		static GameObject FindActive(string name)
		{
			return EngineHost.Objects.LastOrDefault(go => go.activeInHierarchy && ("/" + PathOf(go)).EndsWith("/" + name, StringComparison.Ordinal));
		}

		static string PathOf(GameObject go)
		{
			string path = go.name;
			for (Transform t = go.transform.parent; t != null; t = t.parent)
				path = t.gameObject.name + "/" + path;
			return path;
		}

		/// <summary>
		/// The active objects, indented by depth, with their texts (the text mesh the screen shows,
		/// the last one, and its colour where it is not white) and sprite names.
		/// </summary>
		void Tree()
		{
			foreach (GameObject root in EngineHost.Objects.Where(go => go.transform.parent == null && go.activeInHierarchy))
				Tree(root, 0);
		}

		void Tree(GameObject go, int depth)
		{
			var line = new StringBuilder(new string(' ', depth * 2)).Append(go.name);
			var text = go.GetComponents<tk2dTextMesh>().LastOrDefault();
			if (text != null && !string.IsNullOrEmpty(text.text))
			{
				line.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"');
				if (text.color != Color.white)
					line.AppendFormat(" #{0:X2}{1:X2}{2:X2}", (int)(text.color.r * 255), (int)(text.color.g * 255), (int)(text.color.b * 255));
			}
			var sprite = go.GetComponent<tk2dBaseSprite>();
			if (sprite != null && sprite.GetCurrentSpriteDef() != null)
				line.Append(" [").Append(sprite.GetCurrentSpriteDef().name).Append(']');
			_output.WriteLine(line);
			foreach (Transform child in go.transform)
			{
				if (child.gameObject.activeInHierarchy)
					Tree(child.gameObject, depth + 1);
			}
		}

		string Flush()
		{
			string s = _output.ToString();
			_output.GetStringBuilder().Clear();
			return s;
		}
	}
}
