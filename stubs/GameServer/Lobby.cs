// Stand-in for the game server: users, rankings, matchmaking and the relay between rivals, kept in memory under one lock.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

internal class User
{
	public int id;
	public string token, username, fbid;
	public int xp, weekXp, won, lost, credits, avatar;
	public JsonArray badges = new JsonArray(0, 0, 0);
	public JsonArray boards = new JsonArray(true, true, false, false, false, false, false, false);
	public List<string> friends = new List<string>();
}

internal class Match
{
	public Connection first, second;
	public bool reported;

	public Connection rivalOf(Connection _connection)
	{
		Connection _rival = _connection == first ? second : first;
		return _rival.match == this ? _rival : null;
	}
}

internal class Lobby
{
	private static readonly int[] BOARD_PRICES = { 0, 0, 10, 20, 30, 40, 50, 60 };
	private static readonly int[] XP_FOR_WIN = { 10, 15, 20 };
	private static readonly int[] XP_FOR_LOST = { 2, 4, 6 };
	private const int CREDITS_FOR_BOT = 1;
	private const int CREDITS_FOR_PLAYER = 2;
	private const int START_CREDITS = 10;

	private readonly Dictionary<string, User> m_users = new Dictionary<string, User>();
	private readonly List<Connection> m_waiting = new List<Connection>();

	public void handle(Connection _from, string _event, JsonNode _params)
	{
		lock (this)
		{
			User _user = _from.user;
			if (_user == null && _event != "login")
			{
				return;
			}
			switch (_event)
			{
				case "login":
					login(_from, _params);
					break;
				case "getWeekList":
					_from.emit("getWeekListResponse", new JsonArray(m_users.Values.OrderByDescending(_u => _u.weekXp).Take(number(_params["limit"]))
						.Select(_u => new JsonObject { ["username"] = _u.username, ["fbid"] = _u.fbid, ["week_xp"] = _u.weekXp, ["avatar"] = _u.avatar }).ToArray()));
					break;
				case "getRankings":
					IEnumerable<User> _users = text(_params["type"]) == "friends" ? m_users.Values.Where(_u => _u == _user || friends(_user, _u)) : m_users.Values;
					_from.emit("getRankingsResponse", new JsonArray(_users.OrderByDescending(_u => _u.xp)
						.Select(_u => new JsonObject { ["username"] = _u.username, ["fbid"] = _u.fbid, ["won"] = _u.won, ["lost"] = _u.lost, ["xp"] = _u.xp, ["avatar"] = _u.avatar }).ToArray()));
					break;
				case "getRank":
					_from.emit("getRankResponse", new JsonObject { ["rank"] = 1 + m_users.Values.Count(_u => _u.xp > _user.xp) });
					break;
				case "getBoards":
					_from.emit("getBoardsResponse", new JsonObject { ["boards"] = _user.boards.ToJsonString() });
					break;
				case "buyBoard":
					JsonNode _boards = _params["boards"];
					_user.boards = (_boards is JsonValue ? JsonNode.Parse(text(_boards)) : _boards.DeepClone()).AsArray();
					_user.credits -= number(_params["credit"]);
					_from.emit("buyBoardResponse", new JsonObject());
					break;
				case "buyCredits":
					_user.credits += number(_params["amount"]);
					break;
				case "sendGameResult":
					gameResult(_from, _params);
					break;
				case "iAmWaiting":
					wait(_from, _params["firstFacebook"] is JsonValue _first && _first.TryGetValue(out bool _firstFacebook) && _firstFacebook, number(_params["selectedBoard"]));
					break;
				case "cancelWaiting":
					m_waiting.Remove(_from);
					break;
				case "playChecker":
				case "rollDice":
					_from.match?.rivalOf(_from)?.emit(_event, _params);
					break;
				case "leaveTable":
					leaveTable(_from);
					break;
				case "amIStillAlive":
					_from.emit("amIStillAliveResponse", "yes");
					break;
			}
		}
	}

	public void disconnect(Connection _from)
	{
		lock (this)
		{
			m_waiting.Remove(_from);
			leaveTable(_from);
		}
	}

	private void login(Connection _from, JsonNode _params)
	{
		string _fbid = text(_params["fbid"]);
		string _key = _fbid != "" ? "fb:" + _fbid : "device:" + text(_params["device_id"]);
		if (!m_users.TryGetValue(_key, out User _user))
		{
			int _id = m_users.Count + 1;
			string _username = text(_params["username"]);
			_user = new User { id = _id, fbid = _fbid, credits = START_CREDITS, avatar = (_id - 1) % 6 + 1, username = _username != "" ? _username : text(_params["langGuest"]) + _id };
			m_users[_key] = _user;
		}
		JsonNode _friends = _params["friends"];
		if (_friends is JsonValue)
		{
			_friends = text(_friends) == "" ? null : JsonNode.Parse(text(_friends));
		}
		_user.friends = _friends is JsonArray _list ? _list.Select(_f => _f is JsonObject ? text(_f["id"]) : text(_f)).ToList() : new List<string>();
		_user.token = System.Guid.NewGuid().ToString("N");
		_from.user = _user;

		JsonObject _appSettings = new JsonObject
		{
			["boardPrices"] = JsonSerializer.SerializeToNode(BOARD_PRICES),
			["xpForWin"] = JsonSerializer.SerializeToNode(XP_FOR_WIN),
			["xpForLost"] = JsonSerializer.SerializeToNode(XP_FOR_LOST),
			["creditsForBot"] = CREDITS_FOR_BOT,
			["creditsForPlayer"] = CREDITS_FOR_PLAYER,
		};
		JsonObject _userJson = new JsonObject
		{
			["token"] = _user.token, ["username"] = _user.username, ["xp"] = _user.xp, ["won"] = _user.won, ["lost"] = _user.lost,
			["credits"] = _user.credits, ["avatar"] = _user.avatar, ["badges"] = _user.badges.DeepClone(),
		};
		_from.emit("loginResponse", new JsonObject { ["appSettings"] = _appSettings, ["user"] = _userJson });
	}

	// Only the winner reports; the loser is the rival of the sender's table. A table's result counts once,
	// and a result sent away from any table (a game against the AI) changes the sender only.
	private void gameResult(Connection _from, JsonNode _params)
	{
		if (_from.match != null && _from.match.reported)
		{
			return;
		}
		User _winner = _from.user;
		_winner.xp += number(_params["xp"]);
		_winner.weekXp += number(_params["xp"]);
		_winner.credits += number(_params["credit"]);
		_winner.won += number(_params["won"]);
		_winner.lost += number(_params["lost"]);
		if (_from.match == null)
		{
			return;
		}
		_from.match.reported = true;
		User _loser = (_from.match.first == _from ? _from.match.second : _from.match.first).user;
		if (_loser.id == number(_params["loserId"]))
		{
			_loser.xp += number(_params["loserXp"]);
			_loser.weekXp += number(_params["loserXp"]);
			_loser.lost++;
		}
	}

	private void wait(Connection _from, bool _firstFacebook, int _selectedBoard)
	{
		m_waiting.Remove(_from);
		_from.selectedBoard = _selectedBoard;
		Connection _rival = (_firstFacebook ? m_waiting.FirstOrDefault(_c => friends(_from.user, _c.user)) : null) ?? m_waiting.FirstOrDefault();
		if (_rival == null)
		{
			m_waiting.Add(_from);
			return;
		}
		m_waiting.Remove(_rival);
		Match _match = new Match { first = _rival, second = _from };
		_rival.match = _match;
		_from.match = _match;
		_rival.emit("matchUserResponse", matchUser(_from));
		_from.emit("matchUserResponse", matchUser(_rival));
		_rival.emit("matchStartResponse", new JsonObject { ["type"] = 1 });
		_from.emit("matchStartResponse", new JsonObject { ["type"] = 0 });
	}

	private static JsonObject matchUser(Connection _connection)
	{
		return new JsonObject
		{
			["id"] = _connection.user.id, ["avatar"] = _connection.user.avatar, ["username"] = _connection.user.username,
			["selectedBoard"] = _connection.selectedBoard, ["fbid"] = _connection.user.fbid,
		};
	}

	private void leaveTable(Connection _from)
	{
		_from.match?.rivalOf(_from)?.emit("rivalLeftTable", new JsonObject());
		_from.match = null;
	}

	// A friendship is mutual: either login's friends may name the other.
	private static bool friends(User _a, User _b)
	{
		return (_b.fbid != "" && _a.friends.Contains(_b.fbid)) || (_a.fbid != "" && _b.friends.Contains(_a.fbid));
	}

	private static string text(JsonNode _node)
	{
		return _node is JsonValue _value && _value.TryGetValue(out string _text) ? _text : "";
	}

	private static int number(JsonNode _node)
	{
		return _node is JsonValue _value && _value.TryGetValue(out double _number) ? (int)_number : 0;
	}
}
