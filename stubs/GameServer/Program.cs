// Stand-in for the game server: starts it on the address and port given (arguments or environment) and runs until Enter or Ctrl+C.
using System;
using System.Threading;

string _address = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_ADDRESS") ?? "127.0.0.1";
int _port = int.Parse(args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "6001");

GameServer _server = GameServer.start(_address, _port);
Console.WriteLine("Game server listening on " + _server.url);

ManualResetEvent _quit = new ManualResetEvent(false);
Console.CancelKeyPress += (_sender, _e) => { _e.Cancel = true; _quit.Set(); };
new Thread(() => { if (Console.ReadLine() != null) _quit.Set(); }) { IsBackground = true }.Start();
_quit.WaitOne();
_server.stop();
