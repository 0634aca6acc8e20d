// The console start: reads the settings, builds the game through Host and runs it in real time on typed commands.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	public static void Main(string[] _args)
	{
		// The server address comes from --url, then the GAME_SERVER_URL variable, then a local
		// default.
		SocketNode.nodeJsUrl = setting(_args, "--url", "GAME_SERVER_URL") ?? "ws://127.0.0.1:6001/socket.io/?EIO=3&transport=websocket";
		SystemInfo.deviceUniqueIdentifier = setting(_args, "--device", "DEVICE_ID") ?? SystemInfo.deviceUniqueIdentifier;

		BlockingCollection<string> _lines = new BlockingCollection<string>();
		// Console.ReadLine blocks, so a background thread queues the lines. At end of input it
		// queues "quit", which ends the main loop.
		new Thread(() =>
		{
			string _line;
			while ((_line = Console.ReadLine()) != null)
			{
				_lines.Add(_line);
			}
			_lines.Add("quit");
		}) { IsBackground = true }.Start();

		Host.setup();
		SceneManager.LoadScene("Splash");
		// A zero-length first frame lets Splash build before the real-time clock starts.
		Engine.step(0);
		Stopwatch _clock = Stopwatch.StartNew();
		double _last = 0;
		// -1 means no wait is pending. While a wait is pending, no commands are taken but frames
		// keep running; when it expires, the screen is printed once.
		double _waitUntil = -1;
		while (true)
		{
			double _now = _clock.Elapsed.TotalSeconds;
			if (_waitUntil >= 0 && _now >= _waitUntil)
			{
				_waitUntil = -1;
				Console.WriteLine(Host.screen());
			}
			if (_waitUntil < 0 && _lines.TryTake(out string _command))
			{
				string[] _words = _command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				if (_words.Length == 0)
				{
					continue;
				}
				if (_words[0] == "quit")
				{
					break;
				}
				if (_words[0] == "wait")
				{
					// wait is handled here in real seconds, unlike Host.run, which steps simulated
					// time at once.
					_waitUntil = _now + double.Parse(_words[1], CultureInfo.InvariantCulture);
					continue;
				}
				Host.command(_command);
				Console.WriteLine(Host.screen());
			}
			// The frame advances by the real time that has passed since the previous frame.
			Engine.step((float)(_now - _last));
			_last = _now;
			// Sleeps for whatever remains of a 1/60 s frame, and never for a negative time.
			Thread.Sleep(Math.Max(0, (int)((_now + 1 / 60.0 - _clock.Elapsed.TotalSeconds) * 1000)));
		}
		Engine.quit();
	}

	/// <summary>
	/// Returns the argument after the option; if the option is missing or is the last argument, the
	/// environment variable is used instead.
	/// </summary>
	private static string setting(string[] _args, string _option, string _variable)
	{
		int _index = Array.IndexOf(_args, _option);
		return _index >= 0 && _index + 1 < _args.Length ? _args[_index + 1] : Environment.GetEnvironmentVariable(_variable);
	}
}
