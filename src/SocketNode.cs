/*
 * Keeps one WebSocket connection to a Socket.IO server and routes each incoming message, by its
 * "command" field, to a callback registered under that name. Each callback is queued to run on
 * Unity's main thread. The static wrappers forward to the single instance kept by Awake. When the
 * socket opens it logs the player in, copies the reply into shared game settings and the static
 * player record, then asks for a leaderboard. A 20-second heartbeat and an on-demand liveness
 * check reconnect when the server stops answering, and UserData holds the player and rival
 * profiles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Text;
using System.IO.Compression;
using System.Net.Security;
using System.Security.Authentication;

using WebSocketSharp;

using UnityEngine;
using UnityEngine.SceneManagement;

public class SocketNode : MonoBehaviour
{
	public static string siteRoot = "http://www.game-server.example/hapis/";
	public static string nodeJsUrl = "wss://www.game-server.example:6001/socket.io/?EIO=3&transport=websocket";

	public delegate void SocketAction(JSONObject message);

	public static SocketNode instance;
	/// <summary>
	/// Set when init is called on an open socket, so the close or error handler rebuilds the
	/// connection instead of resetting the player.
	/// </summary>
	private bool isReConnect = false;
	private WebSocket m_webSocket;
	/// <summary>
	/// Written from game code and read in OnMessage, which WebSocketSharp raises on its own receive
	/// thread.
	/// </summary>
	private IDictionary<string, SocketAction> handlers = new ConcurrentDictionary<string, SocketAction>();

	/// <summary>
	/// Receives the login reply on success, or null when the connection closes or fails without a
	/// pending reconnect.
	/// </summary>
	private SocketAction openAction;
	public Coroutine amIStillAliveCheckCoroutine;

	public static void init(SocketAction _action = null)
	{
		// The indicator is hidden again by onLoginResponse or by the close and error handlers.
		ActivityIndicator.show();
		instance.initClass(_action);
	}

	public static bool isConnected()
	{
		return instance.IsConnected;
	}

	public static void emit(string _serverListenerName, JSONObject _json)
	{
		instance.emitClass(_serverListenerName, _json);
	}

	public static void addListener(string _listenerName, SocketAction _action)
	{
		instance.addListenerClass(_listenerName, _action);
	}

	public static void removeListener(string _listenerName)
	{
		instance.removeListenerClass(_listenerName);
	}

	public WebSocket socket
	{
		get { return m_webSocket; }
	}

	public bool IsConnected
	{
		get
		{
			if (m_webSocket == null)
			{
				return false;
			}

			return m_webSocket.ReadyState == WebSocketState.Open;
		}
	}

	void Awake()
	{
		Application.targetFrameRate = 60;

		DontDestroyOnLoad (gameObject);

		// The first instance survives scene loads and later copies are destroyed, so the static
		// wrappers reach the first one.
		if (instance == null)
		{
			instance = this;
		}
		else
		{
			Destroy (gameObject);
		}
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.S))
		{
			Application.CaptureScreenshot (Application.dataPath + "/../" + "s.png");
		}
	}

	public void initClass(SocketAction _action = null)
	{
		openAction = _action;

		// On an open socket this only closes; OnClose then sees isReConnect and calls initClass
		// again, which takes the else branch and builds a fresh socket.
		if (IsConnected)
		{
			isReConnect = true;
			close();
		}
		else
		{
			// Listeners are cleared for each new socket, so callers must register again after
			// init; OnOpen re-adds loginResponse itself.
			handlers = new ConcurrentDictionary<string, SocketAction>();

			m_webSocket = new WebSocket(nodeJsUrl);
			if (m_webSocket.IsSecure)
			{
				m_webSocket.SslConfiguration.EnabledSslProtocols = SslProtocols.Tls12;
				// The server certificate is accepted only when no policy errors are reported.
				m_webSocket.SslConfiguration.ServerCertificateValidationCallback = (_sender, _certificate, _chain, _errors) => _errors == SslPolicyErrors.None;
			}
			m_webSocket.OnOpen += OnOpen;
			m_webSocket.OnMessage += OnMessage;
			m_webSocket.OnError += OnError;
			m_webSocket.OnClose += OnClose;

			connect();
		}
	}

	public void connect()
	{
		m_webSocket.Connect ();
	}

	public void close()
	{
		if (m_webSocket != null && m_webSocket.ReadyState == WebSocketState.Open)
		{
			m_webSocket.Close ();
		}
	}

	public void emitClass(string _serverListenerName, JSONObject _json)
	{
		// Frames a Socket.IO event: emit("getWeekList", {"limit":10}) sends
		// 42["getWeekList",{"limit":10}]. When the socket is not open the message is dropped
		// without notice.
		if (IsConnected)
			m_webSocket.Send ("42[\"" + _serverListenerName + "\"," + _json + "]");
	}

	public void removeListenerClass(string _listenerName)
	{
		if (handlers.ContainsKey (_listenerName))
		{
			handlers.Remove (_listenerName);
		}
	}

	public void addListenerClass(string _listenerName, SocketAction _action)
	{
		// There is one handler per name, so adding again replaces the earlier handler.
		if (handlers.ContainsKey (_listenerName))
		{
			handlers.Remove (_listenerName);
		}
		handlers.Add (_listenerName, _action);
	}

	private void OnMessage(object sender, MessageEventArgs e)
	{
		string objectCommand = string.Empty;

		// A message without a "command" string looks up the empty-string key, which matches only a
		// listener registered under "".
		JSONObject objectsJson = Decoder.json (e).GetField ("command");
		JSONObject objectsParamJson = Decoder.json (e).GetField ("params");

		if (objectsJson)
		{
			objectCommand = objectsJson.str;
		}

		if (handlers.ContainsKey (objectCommand))
		{
			SocketAction _outSocketAction;
			handlers.TryGetValue(objectCommand, out _outSocketAction);
			if (_outSocketAction != null)
			{
				DoOnMainThread.ExecuteOnMainThread.Enqueue(() =>
				{
					// The handler is skipped when the message carries no "params" field.
					if(objectsParamJson != null)
					{
						_outSocketAction(objectsParamJson);
					}
				});
			}
		}
	}

	private void OnOpen(object sender, System.EventArgs e)
	{
		// Starts the 20-second heartbeat for this connection.
		StartCoroutine(iAmStillAlive());

		// The login payload is built in the queued main-thread action, which reads game, language
		// and device state.
		DoOnMainThread.ExecuteOnMainThread.Enqueue(() =>
		{
			addListener("loginResponse", onLoginResponse);

			JSONObject _json = new JSONObject(JSONObject.Type.OBJECT);

			_json.AddField("type", "device");
			_json.AddField("langGuest", Lang.getText("GUEST"));

			_json.AddField("fbid", FacebookUtils.instance.fbid);
			_json.AddField("friends", FacebookUtils.instance.getFriendsAsJson());
			_json.AddField("username", UserData.player.username);
			_json.AddField("device_id", SystemInfo.deviceUniqueIdentifier);
			emit("login", _json);
		});
	}

	public void onLoginResponse(JSONObject msg)
	{
		// Expects "appSettings" and "user" objects, with at least three entries in "badges"; the
		// player record is filled before openAction sees the raw reply.
		Common.boardPrices = msg.GetField ("appSettings").GetField ("boardPrices");
		Common.xpForWin = msg.GetField ("appSettings").GetField ("xpForWin");
		Common.xpForLost = msg.GetField ("appSettings").GetField ("xpForLost");
		Common.creditsForBot = msg.GetField ("appSettings").GetField ("creditsForBot").i;
		Common.creditsForPlayer = msg.GetField ("appSettings").GetField ("creditsForPlayer").i;

		UserData.player.connected = true;
		UserData.player.token = msg.GetField ("user").GetField ("token").str;
		UserData.player.username = msg.GetField ("user").GetField ("username").str;
		UserData.player.xp = msg.GetField ("user").GetField ("xp").i;
		UserData.player.won = msg.GetField ("user").GetField ("won").i;
		UserData.player.lost = msg.GetField ("user").GetField ("lost").i;
		UserData.player.credits = msg.GetField ("user").GetField ("credits").i;
		UserData.player.avatarId = msg.GetField ("user").GetField ("avatar").i;
		UserData.player.badges[0] = msg.GetField ("user").GetField ("badges").list[0].i;
		UserData.player.badges[1] = msg.GetField ("user").GetField ("badges").list[1].i;
		UserData.player.badges[2] = msg.GetField ("user").GetField ("badges").list[2].i;
		UserData.player.fbid = FacebookUtils.instance.fbid;

		if (StartMenu.instance != null)
		{
			StartMenu.instance.profilePage.show(true);
		}

		if (openAction != null)
		{
			openAction(msg);
		}
		ActivityIndicator.hide();

		// Requests the top ten of the week; the response handler removes itself, so it runs once
		// per request.
		addListener("getWeekListResponse", onGetWeekListResponse);

		JSONObject _json = new JSONObject(JSONObject.Type.OBJECT);
		_json.AddField("limit", 10);
		emit("getWeekList", _json);
	}

	public void onGetWeekListResponse(JSONObject msg)
	{
		removeListener("getWeekListResponse");

		if (StartMenu.instance != null)
		{
			StartMenu.instance.refreshLeaderboard(msg);
		}
	}

	IEnumerator iAmStillAlive()
	{
		// While connected, sends iAmStillAlive every 20 seconds by starting a fresh copy of
		// itself, and ends once the socket is no longer open.
		yield return new WaitForSeconds(20f);
		if (IsConnected)
		{
			emit("iAmStillAlive", new JSONObject(JSONObject.Type.OBJECT));
			StartCoroutine(iAmStillAlive());
		}
		else
		{
			StopCoroutine(iAmStillAlive());
		}
	}

	private void OnError(object sender, ErrorEventArgs e)
	{
		DoOnMainThread.ExecuteOnMainThread.Enqueue (() =>
		{
			Debug.Log ("error: " + e.Message);
			if (StartMenu.instance != null)
			{
				StartMenu.instance.profilePage.show(false);
			}

			// A pending reconnect is consumed once and the connection is rebuilt with the same
			// openAction; otherwise the player is reset and null is reported.
			if (isReConnect)
			{
				isReConnect = false;
				initClass(openAction);
			}
			else
			{
				UserData.resetPlayer();
				ActivityIndicator.hide();
				if (openAction != null)
				{
					openAction(null);
				}
			}
		});
	}

	private void OnClose(object sender, CloseEventArgs e)
	{
		DoOnMainThread.ExecuteOnMainThread.Enqueue (() =>
		{
			Debug.Log ("close");
			if (StartMenu.instance != null)
			{
				StartMenu.instance.profilePage.show(false);
			}

			// Same handling as OnError: the flag is consumed once and initClass rebuilds, or the
			// player is reset and openAction gets null.
			if (isReConnect)
			{
				isReConnect = false;
				initClass(openAction);
			}
			else
			{
				UserData.resetPlayer();
				ActivityIndicator.hide();
				if (openAction != null)
				{
					openAction(null);
				}
			}
		});
	}

	public void amIStillAlive()
	{
		if (amIStillAliveCheckCoroutine != null)
		{
			// Only one liveness check runs at a time; calling again restarts the wait.
			StopCoroutine(amIStillAliveCheckCoroutine);
		}
		amIStillAliveCheckCoroutine = StartCoroutine(amIStillAliveCheck());
	}

	/// <summary>
	/// Sends amIStillAlive and waits five seconds (one second when not open). A reply arrives in
	/// onAmIStillAliveResponse, which stops this coroutine before it reaches close; without a reply
	/// it closes and logs in again, except in "Scene" against an AI, where it only hides the
	/// indicator.
	/// </summary>
	IEnumerator amIStillAliveCheck()
	{
		if (m_webSocket.ReadyState == WebSocketState.Open)
		{
			addListener("amIStillAliveResponse", onAmIStillAliveResponse);

			JSONObject _json = new JSONObject(JSONObject.Type.OBJECT);
			emit("amIStillAlive", _json);
			ActivityIndicator.show();
			yield return new WaitForSeconds(5f);
		}
		else
		{
			yield return new WaitForSeconds(1f);
		}

		close();

		if (SceneManager.GetActiveScene().name == "Scene" && Table.AILevel > 0)
		{
			ActivityIndicator.hide();
		}
		else
		{
			removeListener("amIStillAliveResponse");
			init(onLoginComplete);
			Debug.Log("tekrar login");
		}
	}

	public void onLoginComplete(JSONObject msg)
	{
		if (msg != null && StartMenu.instance != null)
		{
			StartMenu.instance.profilePage.show(true);
		}
	}
		
	private void onAmIStillAliveResponse(JSONObject _msg)
	{
		if (amIStillAliveCheckCoroutine != null)
		{
			StopCoroutine(amIStillAliveCheckCoroutine);
		}
		amIStillAliveCheckCoroutine = null;
		ActivityIndicator.hide();

		// A "no" answer drops the connection and logs in again even though the server replied.
		if (_msg.str == "no")
		{
			close();
			init(onLoginComplete);
			Debug.Log("tekrar login corutin");
		}
	}

	public void OnApplicationQuit()
	{
		close();
	}
}

public class UserData 
{
	public bool connected = false;
	public int id = 0;
	public string token = string.Empty;
	public string username = string.Empty;
	public string fbid = string.Empty;
	public string one_signal_id = string.Empty;
	public int avatarId = -1;
	public int xp = 0;
	public int won = 0;
	public int lost = 0;
	public int credits = 0;
	/// <summary>
	/// Three slots, filled from the login reply.
	/// </summary>
	public List<int> badges;
	public int selectedBoard = 0;
	public int type = 0;
	public int currentWinGame = 0;
	private Texture2D m_profileImage = null;

	/// <summary>
	/// Reset methods replace these objects, so references kept elsewhere still point at the old
	/// data.
	/// </summary>
	public static UserData player = new UserData(string.Empty);
	public static UserData rival = new UserData(string.Empty);

	public UserData(string _username, bool _connected = false)
	{
		username = _username;
		connected = _connected;
		badges = new List<int> { 0, 0, 0 };
	}

	public static void resetPlayer()
	{
		player = new UserData(string.Empty);
	}

	public static void resetRival()
	{
		rival = new UserData(string.Empty);
	}

	public Texture2D profileImage
	{
		get
		{
			if (m_profileImage == null)
			{
				// Worked example: avatarId 0 uses avatarTextures[5], and avatarId 3 uses
				// avatarTextures[2]. The result is cached until set again.
				if(avatarId < 1)
				{
					m_profileImage = PrefabsCache.instance.avatarTextures[5];
				}
				else
				{
					m_profileImage = PrefabsCache.instance.avatarTextures[avatarId-1];
				}
			}
			return m_profileImage;
		}
		set
		{
			m_profileImage = value;
		}
	}
}
