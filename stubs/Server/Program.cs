// Stand-in for the game's web server: the command line start (--port N, default 8080).
using System;
using System.Threading;

static class Program
{
	static void Main(string[] args)
	{
		int port = 8080;
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--port")
				port = int.Parse(args[i + 1]);
		}
		GameServer server = new GameServer(port);
		server.Start();
		Console.WriteLine("server listening on http://127.0.0.1:" + port);
		Console.Out.Flush();
		Thread.Sleep(Timeout.Infinite);
	}
}
