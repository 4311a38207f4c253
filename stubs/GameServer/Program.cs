// Stand-in for the game's server: the console start (dotnet run --project stubs/GameServer [--port N] [--data DIR]).
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string root = Server.FindRepositoryRoot();
			int port = 0;
			string data = null;
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--port" && i + 1 < args.Length && int.TryParse(args[i + 1], out port)) i++;
				else if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
				else
				{
					Console.Error.WriteLine("usage: GameServer [--port N] [--data DIR]");
					return 2;
				}
			}
			if (port <= 0) port = Server.NetworkPort(root);
			data = Path.GetFullPath(data ?? Server.DefaultDataDir(root));

			Server server = new Server(data, port) { Log = Console.WriteLine };
			server.Start();
			Console.WriteLine("Game server stand-in on " + server.BaseUrl + "/ with the data of " + data);

			ManualResetEvent stop = new ManualResetEvent(false);
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
			AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
			stop.WaitOne();
			server.Stop();
			return 0;
		}
	}
}
