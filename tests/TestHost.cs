/*
 * Boots a fresh engine and scene for each test, resetting the static game state that would
 * otherwise carry over, and advances the engine in fixed STEP increments. Tests run one at a time
 * because they share that state.
 */
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.SceneManagement;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// A fresh engine with the host's own scenes and prefabs, driven by a simulated loop.
public static class TestHost
{
	public const float STEP = 0.02f;

	public static void start(string _scene)
	{
		Engine.reset();
		PlayerPrefs.DeleteAll();
		DoOnMainThread.ExecuteOnMainThread.Clear();
		Common.selectedLang = "en";
		Common.ownedBoards = null;
		Common.xpForWin = null;
		Common.xpForLost = null;
		GameMenu.isHowtoSlideDiceActive = true;
		UserData.resetPlayer();
		FacebookUtils.instance = new FacebookUtils();
		// Port 0 makes the system pick a free loopback port, which is released right away, and the
		// socket URL is built from it.
		TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
		_listener.Start();
		SocketNode.nodeJsUrl = "ws://127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port + "/socket.io/?EIO=3&transport=websocket";
		_listener.Stop();
		Host.stepTime = STEP;
		Host.setup();
		SceneManager.LoadScene(_scene);
		run(0.1f);
	}

	public static void run(float _seconds)
	{
		// Float division decides how many whole steps fit into the requested time.
		for (int i = 0; i < _seconds / STEP; i++)
		{
			Engine.step(STEP);
		}
	}

	public static string press(string _command, float _seconds = 0.1f)
	{
		// The screen text is read only after the command has had the given time to take effect.
		Host.command(_command);
		run(_seconds);
		return Host.screen();
	}
}
