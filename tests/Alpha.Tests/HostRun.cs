using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Alpha.Tests
{
	/// <summary>
	/// The game started as `dotnet run --project Host` starts it, in a load context of its own, so
	/// that each run begins with fresh engine and game statics. Commands go in as typed.
	/// </summary>
	public sealed class HostRun : IDisposable
	{
		sealed class Context : AssemblyLoadContext
		{
			protected override Assembly Load(AssemblyName name)
			{
				string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
				return name.Name == "Alpha" || name.Name == "Stubs" || name.Name == "Host" ? LoadFromAssemblyPath(path) : null;
			}
		}

		readonly Context _context = new Context();
		readonly object _host;
		public readonly string DataDir;

		public HostRun(string dataDir = null, string resourcesDir = null, int seed = 1)
		{
			DataDir = dataDir ?? TempDir();
			var args = new[] { "--data", DataDir, "--seed", seed.ToString() };
			if (resourcesDir != null)
				args = args.Concat(new[] { "--resources", resourcesDir }).ToArray();
			Type hostType = _context.LoadFromAssemblyName(new AssemblyName("Host")).GetType("Host.GameHost");
			_host = Activator.CreateInstance(hostType, new object[] { args });
			hostType.GetMethod("Start").Invoke(_host, null);
		}

		public static string TempDir()
		{
			string dir = Path.Combine(Path.GetTempPath(), "alpha-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		/// <summary>A copy of the game's Resources folder, for a test's own settings.</summary>
		public static string CopyResources()
		{
			string from = Path.Combine(AppContext.BaseDirectory, "Resources");
			string to = TempDir();
			foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
			{
				string target = Path.Combine(to, Path.GetRelativePath(from, file));
				Directory.CreateDirectory(Path.GetDirectoryName(target));
				File.Copy(file, target);
			}
			return to;
		}

		/// <summary>Runs typed commands, one a line, and returns what they printed.</summary>
		public string Do(params string[] commands)
		{
			return string.Concat(commands.Select(c => (string)_host.GetType().GetMethod("Execute").Invoke(_host, new object[] { c })));
		}

		/// <summary>A type of the game or of its stand-ins, as this run loaded it.</summary>
		public Type Type(string fullName)
		{
			return _context.Assemblies.Select(a => a.GetType(fullName)).First(t => t != null);
		}

		/// <summary>Reads a static property or field of a game type, e.g. ("Alpha.Player", "RealPlayer").</summary>
		public object Static(string typeName, string member)
		{
			Type t = Type(typeName);
			const BindingFlags all = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
			PropertyInfo p = t.GetProperty(member, all);
			return p != null ? p.GetValue(null) : t.GetField(member, all).GetValue(null);
		}

		/// <summary>The player past every tutorial and the opening war, as after a first game.</summary>
		public void PassTutorials()
		{
			object player = Static("Alpha.Player", "RealPlayer");
			foreach (PropertyInfo p in player.GetType().GetProperties())
				if (p.PropertyType == typeof(bool) && (p.Name.EndsWith("Tutorial") || p.Name == "LaunchWarScenario"))
					p.SetValue(player, false);
		}

		/// <summary>The audio source that plays the music.</summary>
		public dynamic Music()
		{
			object audio = Get(Static("Alpha.SceneController", "Instance"), "AudioManager");
			return ((Array)Get(audio, "_sources")).GetValue(0);
		}

		/// <summary>Reads an instance property or field by name.</summary>
		public static object Get(object target, string member)
		{
			Type t = target.GetType();
			const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			PropertyInfo p = t.GetProperty(member, all);
			return p != null ? p.GetValue(target) : t.GetField(member, all).GetValue(target);
		}

		public void Dispose()
		{
			if ((bool)_host.GetType().GetProperty("Running").GetValue(_host))
				Do("quit");
		}
	}
}
