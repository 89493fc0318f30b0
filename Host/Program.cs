using System;

namespace Host
{
	static class Program
	{
		/// <summary>
		/// Starts the game, then reads commands from standard input, one a line, and prints what
		/// each did, until quit or the end of the input.
		/// </summary>
		static int Main(string[] args)
		{
			var host = new GameHost(args);
			Console.Write(host.Start());
			string line;
			while (host.Running && (line = Console.ReadLine()) != null)
				Console.Write(host.Execute(line));
			if (host.Running)
				Console.Write(host.Execute("quit"));
			return 0;
		}
	}
}
