/*
 * Plays the menu and game scenes against a GameServer started in this process on a free loopback
 * port, while Peer objects speak socket.io over their own websockets to check what the other side
 * sends and gets. Tests move the client with TestHost presses and with until, which steps the
 * engine while other threads carry socket traffic. Peer.next and Peer.count read the rival's side.
 * xUnit creates a new instance for each test, so each test gets its own server, which Dispose
 * stops after quitting the engine; Dispose then requires Engine.errors to be empty. Restarting the
 * engine mid-test with the same device id checks what the server stored.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The game client is the host's scenes in this process; the game server runs in-process on a free port;
// a rival or a stand-in server is a Peer, the test's own end of a websocket.
public class OnlineTests : IDisposable
{
	/// <summary>
	/// Sent by the keep-alive test's listener as its answer to every login.
	/// </summary>
	private const string LOGIN_RESPONSE = "{\"appSettings\":{\"creditsForBot\":1,\"creditsForPlayer\":2},\"user\":{\"token\":\"t\",\"username\":\"Ann\","
		+ "\"xp\":0,\"won\":0,\"lost\":0,\"credits\":3,\"avatar\":1,\"badges\":[0,0,0]}}";

	/// <summary>
	/// The field initializer starts the server before any test body runs.
	/// </summary>
	private readonly GameServer m_server = GameServer.start("127.0.0.1", freePort());
	/// <summary>
	/// Created only by the keep-alive test, and closed by Dispose when present.
	/// </summary>
	private HttpListener m_listener;

	private static string scene
	{
		get { return SceneManager.GetActiveScene().name; }
	}

	public void Dispose()
	{
		Engine.quit();
		m_server.stop();
		m_listener?.Close();
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void aPromptLogsInFillsProfileAndLeaderboardAndTheServerGoingAwayLogsOut()
	{
		// A first login on device alice creates Guest1 with 10 credits and loads the server's
		// prices and xp tables. Stopping the server must log the client out on its own and reset
		// the credit line to 0.
		start();
		Assert.Contains("You need to log in first. Log in now?", TestHost.press("StartMenu.onOnlinePlayClicked", 0.7f));
		TestHost.press("MessageDialog.okClicked", 0.4f);
		until(() => UserData.player.connected);
		Assert.Equal(("Guest1", 10, 1), (UserData.player.username, UserData.player.credits, UserData.player.avatarId));
		Assert.NotEmpty(UserData.player.token);
		Assert.Equal((1, 2, 60, 20), (Common.creditsForBot, Common.creditsForPlayer, Common.boardPrices[7].i, Common.xpForWin[2].i));
		until(() => StartMenu.instance.leaderboardRoot.childCount == 1);
		Assert.Equal("Guest1", StartMenu.instance.leaderboardRoot.GetChild(0).GetComponent<LeaderboardItem>().nameText.text);
		Assert.Equal("Guest1", StartMenu.instance.profilePage.profileText.text);
		Assert.Contains("10 credits left", Host.screen());

		m_server.stop();
		until(() => !UserData.player.connected && !SocketNode.isConnected());
		Assert.Contains("0 credits left", Host.screen());
		Assert.Contains("You need to log in first. Log in now?", TestHost.press("StartMenu.onOnlinePlayClicked", 0.7f));
	}

	[Fact]
	public void weeklyListsTheTop100RankingsAllOrSignedInFriendsAndProfileTheRank()
	{
		start();
		// Eleven accounts log in over one shared socket. Bob's login names fb-alice as a friend,
		// and he reports 50 xp. His getRankResponse is awaited, so the server has read his result,
		// sent earlier on the same socket, before the client logs in.
		Peer _crowd = new Peer(m_server.url);
		for (int i = 0; i < 11; i++)
		{
			_crowd.login("p" + i, "P" + i);
		}
		Peer _bob = new Peer(m_server.url);
		_bob.login("bob", "Bob", "fb-bob", "fb-alice");
		_bob.emit("sendGameResult", new JsonObject { ["xp"] = 50, ["won"] = 1 });
		_bob.emit("getRank", new JsonObject());
		_bob.next("getRankResponse");
		// Toggling the friends login in the profile before logging in makes the client a signed-in
		// account for the friends ranking.
		TestHost.press("ProfilePage.onProfileClick", 0.7f);
		TestHost.press("ProfileDialog.onLoginWithFacebookClick");
		TestHost.press("ProfileDialog.cancelClicked", 0.7f);
		login();
		// Thirteen accounts exist (11 + Bob + the client). The menu board shows 10 of them with
		// Bob first, the weekly and all rankings show all 13, and the friends ranking shows only
		// Bob and the client.
		until(() => StartMenu.instance.leaderboardRoot.childCount == 10);
		Assert.Equal("Bob", StartMenu.instance.leaderboardRoot.GetChild(0).GetComponent<LeaderboardItem>().nameText.text);

		TestHost.press("StartMenu.onWeeklyClick", 0.7f);
		RectTransform _weekly = WeeklyDialog.m_instance.weeklyRoot;
		until(() => _weekly.childCount == 13);
		Assert.Equal(("Bob", "50"), (_weekly.GetChild(0).GetComponent<WeeklyItem>().nameText.text, _weekly.GetChild(0).GetComponent<WeeklyItem>().pointText.text));
		TestHost.press("WeeklyDialog.cancelClicked", 0.7f);

		TestHost.press("StartMenu.onRankingsClick", 0.7f);
		RectTransform _rankings = RankingsDialog.m_instance.rankingsRoot;
		until(() => _rankings.childCount == 13);
		TestHost.press("RankingsDialog.onRankingTypeClick friends");
		until(() => _rankings.childCount == 2);
		Assert.Equal(new[] { "Bob", UserData.player.username }, Enumerable.Range(0, 2).Select(i => _rankings.GetChild(i).GetComponent<RankingItem>().nameText.text));

		TestHost.press("ProfilePage.onProfileClick", 0.7f);
		// Bob's 50 xp puts the client second. Logging the friends account out makes the friends
		// tab prompt again and leaves its 2 rows.
		until(() => ProfileDialog.m_instance.profileRank.text == "2. place");
		TestHost.press("ProfileDialog.onLoginWithFacebookClick");
		TestHost.press("ProfileDialog.cancelClicked", 0.7f);
		Assert.Contains("You need to log in with Facebook first.", TestHost.press("RankingsDialog.onRankingTypeClick friends", 0.7f));
		Assert.Equal(2, _rankings.childCount);
	}

	[Fact]
	public void settingsShowTheServersBoardsBuyOneWithCreditsAndWithoutCreditsBoardsAndOnlinePlayOfferTheShop()
	{
		start();
		login();
		TestHost.press("StartMenu.onSettingsClick", 0.7f);
		// Lock counts depend on the server's answer, so the test waits for six locks before
		// checking where they are.
		until(() => locks().Sum() == 6);
		Assert.Equal(new[] { 0, 0, 1, 1, 1, 1, 1, 1 }, locks());
		// Board 2 costs 10, exactly a first login's credits, so buying it leaves 0 credits and
		// removes its lock.
		BoardLockItem _lock = SettingsDialog.m_instance.boardContent.GetChild(2).GetComponentsInChildren<BoardLockItem>()[0];
		Assert.Equal("10", _lock.priceText.text);
		_lock.onBuyClicked();
		TestHost.run(0.7f);
		Assert.Contains("Are you sure you want to buy this board?", Host.screen());
		TestHost.press("MessageDialog.okClicked", 0.4f);
		until(() => locks()[2] == 0);
		Assert.Equal(0, UserData.player.credits);
		Assert.Contains("0 credits left", Host.screen());

		// At 0 credits, both another purchase and online play on board 2 lead to the shop instead
		// of the waiting dialog.
		Assert.Contains("You don't have enough credits. Buy some?", TestHost.press("BoardLockItem.onBuyClicked", 0.7f));
		TestHost.press("MessageDialog.okClicked", 0.4f);
		Assert.True(ShopDialog.m_instance);
		TestHost.press("ShopDialog.cancelClicked", 0.7f);
		TestHost.press("SettingsDialog.onSlideBoardClick 2");
		TestHost.press("SettingsDialog.cancelClicked", 0.7f);
		Assert.Equal(2, UserData.player.selectedBoard);
		Assert.Contains("You don't have enough credits. Buy some?", TestHost.press("StartMenu.onOnlinePlayClicked", 0.7f));
		TestHost.press("MessageDialog.okClicked", 0.4f);
		Assert.True(ShopDialog.m_instance);
		Assert.False(WaitForRivalDialog.m_instance);

		// A fresh engine on the same device gets 0 credits and board 2 unlocked back from the
		// server.
		Engine.quit();
		start();
		login();
		Assert.Equal(0, UserData.player.credits);
		TestHost.press("StartMenu.onSettingsClick", 0.7f);
		until(() => locks().Sum() == 5);
		Assert.Equal(new[] { 0, 0, 0, 1, 1, 1, 1, 1 }, locks());
	}

	[Fact]
	public void botLevelsVideosAndPacksChangeCreditsThroughTheServer()
	{
		start();
		login();
		// AI levels 3 and 4 cost one credit each (creditsForBot 1), so 10 becomes 8. Leaving
		// through the pause dialog returns to the menu.
		foreach (int _level in new[] { 3, 4 })
		{
			TestHost.press("StartMenu.onOfflinePlayClicked", 0.4f);
			TestHost.press("SelectAIDialog.onLevelSelect " + _level, 1.2f);
			Assert.Equal("Scene", scene);
			TestHost.press("GameMenu.onPauseClicked", 0.7f);
			TestHost.press("MessageDialog.okClicked", 1.2f);
			Assert.Equal("MenuScene", scene);
		}
		Assert.Equal(8, UserData.player.credits);
		// The video, the 20 pack and offer 1 give 8 + 1 + 20 + 1 = 30, which the server still
		// reports after a restart.
		TestHost.press("StartMenu.onWatchVideoClick");
		IAPUtils.instance.paidForTests = true;
		TestHost.press("ProfilePage.onShopButtonClick", 0.7f);
		TestHost.press("ShopDialog.onBuyCreditClick 20");
		TestHost.press("ShopDialog.onOfferCreditClick 1");
		Assert.Equal(30, UserData.player.credits);
		Assert.Contains("30 credits left", Host.screen());

		Engine.quit();
		start();
		login();
		Assert.Equal(30, UserData.player.credits);
	}

	[Fact]
	public void onlinePlayQueuesCancelsAndMatchesTwoWaitingPlayersTheWhiteOneStarting()
	{
		start();
		login();
		// A cancelled wait leaves nothing queued: Bob, waiting afterwards, gets no
		// matchUserResponse. The client is the only account so far, hence 1. place.
		Assert.Contains("Waiting...", TestHost.press("StartMenu.onOnlinePlayClicked", 0.7f));
		Assert.Equal("Guest1", WaitForRivalDialog.m_instance.playerText.text);
		TestHost.press("WaitForRivalDialog.cancelClicked", 0.7f);
		Assert.False(WaitForRivalDialog.m_instance);
		TestHost.press("ProfilePage.onProfileClick", 0.7f);
		until(() => ProfileDialog.m_instance.profileRank.text == "1. place");
		TestHost.press("ProfileDialog.cancelClicked", 0.7f);
		Peer _bob = waitingRival();
		Assert.Equal(0, _bob.count("matchUserResponse"));

		// Play Online now matches the waiting Bob, who gets the client's name and a start of type
		// 1. The client plays BLACK after paying creditsForPlayer (10 - 2 = 8), and player 1, Bob,
		// moves first.
		TestHost.press("StartMenu.onOnlinePlayClicked");
		until(() => WaitForRivalDialog.m_instance.rivalText.text == "Bob");
		Assert.Equal("Guest1", (string)_bob.next("matchUserResponse")["username"]);
		Assert.Equal(1, (int)_bob.next("matchStartResponse")["type"]);
		until(() => scene == "Scene");
		TestHost.run(1f);
		Assert.Equal((Table.BLACK, 8), (UserData.player.type, UserData.player.credits));
		Assert.Equal("Bob", GameMenu.instance.playerProfileText[1].text);
		Assert.Equal((1, false), (Table.instance.activePlayer, Table.instance.youCanPlay));
	}

	[Fact]
	public void rivalsRollMoveUndoAndPassShowMirroredAndLocalOnesReachTheRivalTillTheTimeOutAndLeaving()
	{
		Peer _bob = match();
		_bob.emit("rollDice", new JsonObject { ["dice1"] = 6, ["dice2"] = 5 });
		until(() => DiceDialog.m_instance && DiceDialog.m_instance.diceValues.Count == 2);
		Assert.Equal(new[] { 6, 5 }, DiceDialog.m_instance.diceValues);
		Assert.Equal(330f, DiceDialog.m_instance.insideRect.anchoredPosition.x);
		// move(1, 7, 0) arrives as 24 to 18, so the client's column 24 drops to 14 and column 18
		// gets 1. move(7, 1, 3) takes it back, endTurn 3 being what the client sends for an undo.
		// A pass with endTurn 1 gives player 0, the client, the turn.
		_bob.move(1, 7, 0);
		until(() => Table.instance.columns[18].columnCheckers.Count == 1);
		Assert.Equal(14, Table.instance.columns[24].columnCheckers.Count);
		_bob.move(7, 1, 3);
		until(() => Table.instance.columns[24].columnCheckers.Count == 15);
		Assert.Empty(Table.instance.columns[18].columnCheckers);
		_bob.emit("playChecker", new JsonObject { ["IsMovePossible"] = false, ["endTurn"] = 1 });
		until(() => Table.instance.activePlayer == 0);

		// A swipe rolls locally and Bob gets the same values. A drag from 1 to 1 + die reaches Bob
		// as 24 to 24 - die, and the undo button sends the reverse with endTurn 3.
		TestHost.press("swipe");
		JsonNode _dice = _bob.next("rollDice");
		int _die = Table.instance.dice1.GetComponent<Dice>().value;
		Assert.Equal((_die, Table.instance.dice2.GetComponent<Dice>().value), ((int)_dice["dice1"], (int)_dice["dice2"]));
		TestHost.run(1.2f);
		TestHost.press("drag 1 " + (1 + _die));
		JsonNode _move = _bob.next("playChecker");
		Assert.Equal((24, 24 - _die, 0), ((int)_move["prevChecker"]["columnNo"], (int)_move["checker"]["columnNo"], (int)_move["endTurn"]));
		TestHost.press("DiceDialog.onMoveBackClick");
		_move = _bob.next("playChecker");
		Assert.Equal((24 - _die, 24, 3), ((int)_move["prevChecker"]["columnNo"], (int)_move["checker"]["columnNo"], (int)_move["endTurn"]));
		Assert.Equal(15, Table.instance.columns[1].columnCheckers.Count);

		// fillAmount * 75 is used as the seconds left on the client's timer. Half a second before
		// it ends nothing has been sent. After it ends, the client plays on its own: possible
		// moves with endTurn 0, then one with endTurn 1, handing Bob the turn.
		TestHost.run(GameMenu.instance.playerTimerImage[0].fillAmount * 75 - 0.5f);
		Assert.Equal(0, _bob.count("playChecker"));
		TestHost.run(1f);
		while ((int)(_move = _bob.next("playChecker"))["endTurn"] == 0)
		{
			Assert.True((bool)_move["IsMovePossible"]);
		}
		Assert.Equal(1, (int)_move["endTurn"]);
		until(() => Table.instance.activePlayer == 1);
		Assert.True(Table.instance.columns[1].columnCheckers.Count < 15);

		TestHost.press("GameMenu.onPauseClicked", 0.7f);
		// Leaving through pause sends Bob rivalLeftTable and returns the client to the menu.
		TestHost.press("MessageDialog.okClicked");
		_bob.next("rivalLeftTable");
		TestHost.run(1f);
		Assert.Equal("MenuScene", scene);
	}

	[Fact]
	public void noLegalMovePassesTheTurnToTheRivalWhoseTimeOutShowsHeLeft()
	{
		Peer _bob = match();
		// i / 2 yields 18,18,19,19 … 23,23, which is 7 down to 2 on the client's side, two
		// checkers each. The twelfth move ends Bob's turn. Every die from 1 to 6 from column 1
		// then lands on one of these columns, so the client must pass.
		for (int i = 0; i < 12; i++)
		{
			_bob.move(1, 18 + i / 2, i == 11 ? 1 : 0);
		}
		until(() => Table.instance.activePlayer == 0);
		Assert.All(Enumerable.Range(2, 6), _column => Assert.Equal(2, Table.instance.columns[_column].columnCheckers.Count));

		TestHost.press("swipe");
		_bob.next("rollDice");
		TestHost.run(1.2f);
		Assert.Contains("No move is possible.", Host.screen());
		JsonNode _pass = _bob.next("playChecker");
		Assert.Equal((false, 1), ((bool)_pass["IsMovePossible"], (int)_pass["endTurn"]));
		Assert.Equal(1, Table.instance.activePlayer);

		// The rival's timer is run out scaled by 90. No dialog appears before it ends, and the
		// left-the-board message appears within a second after.
		TestHost.run(GameMenu.instance.playerTimerImage[1].fillAmount * 90 - 0.5f);
		Assert.False(MessageDialog.m_instance);
		Assert.Contains("Bob has left the board.", TestHost.press("wait 1"));
	}

	[Fact]
	public void aRivalLeavingShowsItsReturnGivesTheResultAndBothPlayersStatsChangeOnTheServer()
	{
		Peer _bob = match();
		// Bob leaving counts as the client's win: 20 xp (xpForWin[2]), one win and 12 credits.
		// Both the menu leaderboard and Bob's ranking query show the new stats.
		_bob.emit("leaveTable", new JsonObject());
		until(() => MessageDialog.m_instance);
		TestHost.run(0.7f);
		Assert.Contains("Bob has left the board.", Host.screen());
		Assert.Contains("Congratulations!", TestHost.press("MessageDialog.okClicked", 1f));
		Assert.Equal((20, 1, 12), (UserData.player.xp, UserData.player.won, UserData.player.credits));

		TestHost.press("ResultDialog.cancelClicked");
		until(() => scene == "MenuScene" && StartMenu.instance.leaderboardRoot.childCount == 2);
		Assert.Equal("20", StartMenu.instance.leaderboardRoot.GetChild(0).GetComponent<LeaderboardItem>().pointsText.text);
		_bob.emit("getRankings", new JsonObject { ["type"] = "all" });
		JsonArray _rankings = _bob.next("getRankingsResponse").AsArray();
		Assert.Equal("Guest1 20 1 0, Bob 2 0 1", string.Join(", ", _rankings.Select(_user => _user["username"] + " " + _user["xp"] + " " + _user["won"] + " " + _user["lost"])));
	}

	[Fact]
	public void keepAliveGoesEvery20SecondsAndAnAliveCheckAnsweredNoOrNotAtAllLogsInAgain()
	{
		List<Peer> _connections = new List<Peer>();
		string _alive = null;
		// Every websocket this listener accepts becomes a Peer. Its callback answers login with
		// LOGIN_RESPONSE and answers amIStillAlive with the current _alive, or not at all while
		// _alive is null. _connections is locked because that loop runs on the thread pool.
		m_listener = new HttpListener();
		m_listener.Prefixes.Add("http://127.0.0.1:" + freePort() + "/socket.io/");
		m_listener.Start();
		Task.Run(async () =>
		{
			while (true)
			{
				HttpListenerContext _context = await m_listener.GetContextAsync();
				WebSocket _socket = (await _context.AcceptWebSocketAsync(null)).WebSocket;
				lock (_connections)
				{
					_connections.Add(new Peer(_socket, (_peer, _event) =>
					{
						if (_event == "login" || (_event == "amIStillAlive" && _alive != null))
						{
							_peer.emit(_event == "login" ? "loginResponse" : "amIStillAliveResponse", _event == "login" ? JsonNode.Parse(LOGIN_RESPONSE) : _alive);
						}
					}));
				}
			}
		});
		// Gives null until that connection exists, so conditions can use ?. while a reconnect is
		// pending.
		Func<int, Peer> _connection = _index => { lock (_connections) return _connections.Count > _index ? _connections[_index] : null; };
		start();
		// Set after start so the client dials the listener: "http" becomes "ws" and the EIO=3
		// websocket query is appended.
		SocketNode.nodeJsUrl = m_listener.Prefixes.First().Replace("http", "ws") + "?EIO=3&transport=websocket";
		login();
		// One iAmStillAlive after 20.5 s and a second one 20 s later. The 0.001 s step lets real
		// time pass for delivery while barely moving simulated time.
		TestHost.run(20.5f);
		until(() => _connection(0).count("iAmStillAlive") == 1, 0.001f);
		TestHost.run(20f);
		until(() => _connection(0).count("iAmStillAlive") == 2, 0.001f);

		// An answer of "no" makes the client log in again on a second connection within 5
		// simulated seconds.
		_alive = "no";
		float _asked = Time.time;
		Host.command("SocketNode.amIStillAlive");
		until(() => _connection(1)?.count("login") == 1 && UserData.player.connected, 0.001f);
		Assert.True(Time.time - _asked < 5);

		// With no answer, the client keeps its socket for at least 4.8 s and only then logs in on
		// a third connection.
		_alive = null;
		WebSocketSharp.WebSocket _socket = SocketNode.instance.socket;
		Host.command("SocketNode.amIStillAlive");
		TestHost.run(4.8f);
		Assert.True(SocketNode.isConnected() && SocketNode.instance.socket == _socket);
		until(() => _connection(2)?.count("login") == 1 && UserData.player.connected);
	}

	// The game client on a fresh engine against this test's server, as device "alice".
	private void start()
	{
		TestHost.start("MenuScene");
		// A fixed device id, set before any login, makes each restart within a test log back into
		// the same server account.
		SystemInfo.deviceUniqueIdentifier = "alice";
		SocketNode.nodeJsUrl = m_server.url;
	}

	private static void login()
	{
		// On a logged-out client, Play Online opens the login prompt, and accepting it logs in.
		TestHost.press("StartMenu.onOnlinePlayClicked", 0.7f);
		TestHost.press("MessageDialog.okClicked", 0.4f);
		until(() => UserData.player.connected);
	}

	// Bob logs in and waits first, so the game client's Play Online matches him and he (WHITE) starts.
	private Peer waitingRival()
	{
		Peer _bob = new Peer(m_server.url);
		_bob.login("bob", "Bob");
		_bob.emit("iAmWaiting", new JsonObject { ["firstFacebook"] = false, ["selectedBoard"] = 0 });
		// Awaiting this answer ensures the server has read iAmWaiting, sent before it on the same
		// socket, before the client plays.
		_bob.emit("getRank", new JsonObject());
		_bob.next("getRankResponse");
		return _bob;
	}

	private Peer match()
	{
		// Returns with both sides in the game scene and Bob's matchStartResponse consumed, at
		// Bob's first turn.
		start();
		login();
		Peer _bob = waitingRival();
		TestHost.press("StartMenu.onOnlinePlayClicked");
		until(() => scene == "Scene");
		TestHost.run(1f);
		_bob.next("matchStartResponse");
		return _bob;
	}

	private static int[] locks()
	{
		// Lock counts of board rows 0 to 7 in the open settings dialog.
		return Enumerable.Range(0, 8).Select(i => SettingsDialog.m_instance.boardContent.GetChild(i).GetComponentsInChildren<BoardLockItem>().Length).ToArray();
	}

	private static int freePort()
	{
		// Port 0 lets the system pick a free loopback port; the listener is stopped at once so the
		// caller can bind that port.
		TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
		_listener.Start();
		int _port = ((IPEndPoint)_listener.LocalEndpoint).Port;
		_listener.Stop();
		return _port;
	}

	// Steps the loop (each frame _step of simulated time) until _done, for at most 10 s of real time.
	private static void until(Func<bool> _done, float _step = TestHost.STEP)
	{
		// The bound is real time because the condition may wait on other threads. The 1 ms sleep
		// gives them time, and the final assertion fails the test if 10 s pass first.
		Stopwatch _clock = Stopwatch.StartNew();
		while (!_done() && _clock.ElapsedMilliseconds < 10000)
		{
			Thread.Sleep(1);
			Engine.step(_step);
		}
		Assert.True(_done());
	}

	// The test's end of a socket.io (EIO=3) connection: keeps every event it gets, in order, and emits events.
	private class Peer
	{
		private readonly WebSocket m_socket;
		private readonly Action<Peer, string> m_answer;
		/// <summary>
		/// Received events, oldest first. next removes the one it returns, so count sees only
		/// unread events. The list is locked because receive appends on another thread.
		/// </summary>
		private readonly List<KeyValuePair<string, JsonNode>> m_events = new List<KeyValuePair<string, JsonNode>>();

		public Peer(string _url) : this(connect(_url), null)
		{
		}

		// _answer, if any, is called on the receiving thread after each event.
		public Peer(WebSocket _socket, Action<Peer, string> _answer)
		{
			m_socket = _socket;
			m_answer = _answer;
			Task.Run(receive);
		}

		private static WebSocket connect(string _url)
		{
			ClientWebSocket _socket = new ClientWebSocket();
			_socket.ConnectAsync(new Uri(_url), CancellationToken.None).Wait();
			return _socket;
		}

		private async Task receive()
		{
			// Fragments of one message are collected in a 64 KiB buffer until EndOfMessage.
			byte[] _buffer = new byte[1 << 16];
			try
			{
				while (true)
				{
					int _count = 0;
					WebSocketReceiveResult _result;
					do
					{
						_result = await m_socket.ReceiveAsync(new ArraySegment<byte>(_buffer, _count, _buffer.Length - _count), CancellationToken.None);
						_count += _result.Count;
					}
					while (!_result.EndOfMessage);
					// A close frame is acknowledged and receiving stops.
					if (_result.MessageType == WebSocketMessageType.Close)
					{
						await m_socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
						return;
					}
					// Each text frame is a socket.io event, "42" followed by [name, argument]. The
					// two-character prefix is skipped.
					JsonArray _frame = JsonNode.Parse(Encoding.UTF8.GetString(_buffer, 2, _count - 2)).AsArray();
					lock (m_events)
					{
						m_events.Add(new KeyValuePair<string, JsonNode>((string)_frame[0], _frame[1]));
					}
					m_answer?.Invoke(this, (string)_frame[0]);
				}
			}
			catch (Exception)
			{
			}
		}

		public void emit(string _event, JsonNode _params)
		{
			// The "42" prefix marks a socket.io event packet, the form receive parses.
			byte[] _data = Encoding.UTF8.GetBytes("42" + new JsonArray(_event, _params).ToJsonString());
			// Sends are serialized because the answer callback emits on the receive thread while
			// the test emits on its own thread.
			lock (m_socket)
			{
				m_socket.SendAsync(new ArraySegment<byte>(_data), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
			}
		}

		public JsonNode login(string _device, string _username, string _fbid = "", string _friend = null)
		{
			// A device login. _friend, when given, is the only entry in the friends list.
			emit("login", new JsonObject { ["type"] = "device", ["langGuest"] = "Guest", ["fbid"] = _fbid, ["friends"] = _friend == null ? new JsonArray() : new JsonArray(_friend),
				["username"] = _username, ["device_id"] = _device });
			return next("loginResponse");
		}

		// A move from and to the rival's own columns; like Checker.toJson, the message carries them mirrored.
		public void move(int _from, int _to, int _endTurn)
		{
			emit("playChecker", new JsonObject { ["IsMovePossible"] = true, ["prevChecker"] = checker(_from), ["checker"] = checker(_to), ["endTurn"] = _endTurn });
		}

		private static JsonObject checker(int _column)
		{
			// 25 - column maps 1 to 24 and 7 to 18.
			return new JsonObject { ["type"] = Checker.WHITE, ["rowNo"] = 0, ["columnNo"] = 25 - _column };
		}

		public int count(string _event)
		{
			lock (m_events)
			{
				return m_events.Count(_pair => _pair.Key == _event);
			}
		}

		// Waits for the first unread event of that name and takes it.
		public JsonNode next(string _event)
		{
			// until keeps stepping the engine while waiting. Inside the re-entrant lock the list
			// cannot change, so both lookups there find the same index.
			Func<int> _index = () => { lock (m_events) return m_events.FindIndex(_pair => _pair.Key == _event); };
			until(() => _index() >= 0);
			lock (m_events)
			{
				JsonNode _params = m_events[_index()].Value;
				m_events.RemoveAt(_index());
				return _params;
			}
		}
	}
}
