// Start command of the stand-in game server (see Server.cs): port from GAME_SERVER_PORT (default 5080), the static
// tables file from the first argument (default src/Data/statics.json under the current directory), maintenance /
// outdated / bundle-error / player-refused mode from GAME_SERVER_MODE. Runs until stdin closes or Ctrl+C.
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string portText = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
			int port = string.IsNullOrEmpty(portText) ? 5080 : int.Parse(portText);
			string staticsPath = args.Length > 0 ? args[0] : Path.Combine("src", "Data", "statics.json");
			string url;
			try
			{
				url = Server.Start(port, staticsPath);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("Game server stand-in could not start: " + e.Message);
				return 1;
			}
			Console.WriteLine("Game server stand-in on " + url + " (statics " + Path.GetFullPath(staticsPath) + ", mode " + (Server.Mode ?? "normal") + ")");

			ManualResetEvent quit = new ManualResetEvent(false);
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; quit.Set(); };
			new Thread(() => { while (Console.In.ReadLine() != null) { } quit.Set(); }) { IsBackground = true }.Start();
			quit.WaitOne();
			Server.Stop();
			return 0;
		}
	}
}
