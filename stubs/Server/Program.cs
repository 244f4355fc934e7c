// Stand-in for the game's web servers (track, version, ads, best times, ratings, licence), which
// cannot be had here: the command-line entry point. It starts GameServer at the address in the
// environment variable GAME_SERVER (default http://127.0.0.1:8642, only 127.0.0.1 is accepted),
// serving the folder given as the first argument or else the www folder copied next to the
// executable, prints "Stand-in game server on http://127.0.0.1:PORT/" and runs until killed
// (Ctrl+C or SIGTERM). Setting GAME_SERVER_LOG to anything logs one line per request to stderr.

using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace StandInServer
{
	public static class Program
	{
		public const string DefaultAddress = "http://127.0.0.1:8642";

		public static int Main(string[] args)
		{
			string address = Environment.GetEnvironmentVariable("GAME_SERVER");
			if (string.IsNullOrWhiteSpace(address)) address = DefaultAddress;
			string wwwRoot = args.Length > 0 && !string.IsNullOrEmpty(args[0]) ? args[0] : GameServer.DefaultWwwRoot;

			GameServer server;
			try
			{
				server = GameServer.Start(address.Trim(), wwwRoot);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("Stand-in game server could not start: " + e.Message);
				return 1;
			}
			if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER_LOG")))
				server.Log = TextWriter.Synchronized(Console.Error);

			ManualResetEvent quit = new ManualResetEvent(false);
			Console.CancelKeyPress += delegate(object sender, ConsoleCancelEventArgs e)
			{
				e.Cancel = true;
				quit.Set();
			};
			// SIGTERM (kill) ends the wait the same way, so Main stops the server and returns.
			PosixSignalRegistration onTerm = PosixSignalRegistration.Create(PosixSignal.SIGTERM, delegate(PosixSignalContext context)
			{
				context.Cancel = true;
				quit.Set();
			});

			Console.WriteLine("Stand-in game server on " + server.Prefix);
			Console.Out.Flush();
			quit.WaitOne();
			server.Stop();
			onTerm.Dispose();
			return 0;
		}
	}
}
