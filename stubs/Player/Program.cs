// Stand-in for the Unity player's start: reads the options, starts the game and runs the typed commands.
using System;
using System.IO;

namespace Player
{
	public static class Program
	{
		/// <summary>
		/// dotnet run --project stubs/Player -- [SCRIPT] [--data DIR] [--no-server] [--server-data DIR] [--scene NAME]
		/// Commands come from SCRIPT, else from standard input, one a line.
		/// </summary>
		public static int Main(string[] args)
		{
			PlayerOptions options = PlayerOptions.Parse(args);
			using (PlayerHost host = new PlayerHost(options))
			{
				host.Start();
				TextReader input = options.Script != null ? new StreamReader(options.Script) : Console.In;
				string line;
				while (!host.Finished && (line = input.ReadLine()) != null)
					host.Execute(line);
			}
			return 0;
		}
	}
}
