// Stand-in for the game server: a socket.io (EIO=3, text frames) listener, one Connection per client.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

// websocket-sharp's own WebSocketServer is not used: its accept path calls Delegate.BeginInvoke (unsupported on .NET)
// whenever a client's first frame arrives before the server finished opening, which drops that client.
public class GameServer
{
	public const string PATH = "/socket.io/";

	private readonly HttpListener m_listener = new HttpListener();
	private readonly Lobby m_lobby = new Lobby();
	private readonly List<Connection> m_connections = new List<Connection>();
	public string url;

	public static GameServer start(string _address, int _port)
	{
		GameServer _server = new GameServer();
		_server.url = "ws://" + _address + ":" + _port + PATH + "?EIO=3&transport=websocket";
		_server.m_listener.Prefixes.Add("http://" + _address + ":" + _port + PATH);
		_server.m_listener.Start();
		Task.Run(_server.acceptLoop);
		return _server;
	}

	public void stop()
	{
		lock (m_connections)
		{
			m_connections.ForEach(_connection => _connection.close());
		}
		m_listener.Close();
	}

	private async Task acceptLoop()
	{
		while (m_listener.IsListening)
		{
			HttpListenerContext _context;
			try
			{
				_context = await m_listener.GetContextAsync();
			}
			catch (Exception)
			{
				return;
			}
			_ = Task.Run(() => serve(_context));
		}
	}

	private async Task serve(HttpListenerContext _context)
	{
		// Only the websocket transport is served: any other HTTP request, such as socket.io's
		// long-polling transport, gets 400 here, where a socket.io server would answer it.
		if (!_context.Request.IsWebSocketRequest)
		{
			_context.Response.StatusCode = 400;
			_context.Response.Close();
			return;
		}
		WebSocket _socket = (await _context.AcceptWebSocketAsync(null)).WebSocket;
		Connection _connection = new Connection(_socket);
		lock (m_connections)
		{
			m_connections.Add(_connection);
		}
		byte[] _buffer = new byte[16384];
		try
		{
			while (_socket.State == WebSocketState.Open)
			{
				MemoryStream _message = new MemoryStream();
				WebSocketReceiveResult _result;
				do
				{
					_result = await _socket.ReceiveAsync(new ArraySegment<byte>(_buffer), CancellationToken.None);
					_message.Write(_buffer, 0, _result.Count);
				}
				while (!_result.EndOfMessage);
				if (_result.MessageType == WebSocketMessageType.Close)
				{
					_connection.close();
					break;
				}
				receive(_connection, Encoding.UTF8.GetString(_message.ToArray()));
			}
		}
		catch (WebSocketException)
		{
		}
		finally
		{
			lock (m_connections)
			{
				m_connections.Remove(_connection);
			}
			m_lobby.disconnect(_connection);
		}
	}

	private void receive(Connection _connection, string _data)
	{
		// A ping gets a pong, but there is no ping timeout: a client that stops pinging stays
		// connected, where an engine.io server would close it.
		if (_data == "2")
		{
			_connection.send("3");
		}
		else if (_data.StartsWith("42"))
		{
			JsonArray _packet = JsonNode.Parse(_data.Substring(2)).AsArray();
			m_lobby.handle(_connection, (string)_packet[0], _packet.Count > 1 ? _packet[1] : null);
		}
	}
}

// Nothing is sent on open (no engine.io open packet): the client's websocket-sharp open() hits the same
// BeginInvoke when a frame arrives before its Connect returns.
internal class Connection
{
	private static readonly JsonSerializerOptions m_options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

	private readonly WebSocket m_socket;
	public User user;
	public Match match;
	public int selectedBoard;

	public Connection(WebSocket _socket)
	{
		m_socket = _socket;
	}

	public void emit(string _event, JsonNode _params)
	{
		send("42[" + JsonSerializer.Serialize(_event) + "," + (_params == null ? "null" : _params.ToJsonString(m_options)) + "]");
	}

	public void send(string _data)
	{
		lock (m_socket)
		{
			try
			{
				m_socket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(_data)), WebSocketMessageType.Text, true, CancellationToken.None).GetAwaiter().GetResult();
			}
			catch (Exception)
			{
			}
		}
	}

	public void close()
	{
		lock (m_socket)
		{
			try
			{
				m_socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None).GetAwaiter().GetResult();
			}
			catch (Exception)
			{
			}
		}
	}
}
