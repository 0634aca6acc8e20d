using WebSocketSharp;

/// <summary>
/// Reads a socket.io frame: an event frame 42["event",params] gives {"command": event, "params":
/// params}; any other frame (open, ping, connect...) gives an empty object.
/// </summary>
public static class Decoder
{
	public static JSONObject json(MessageEventArgs _event)
	{
		JSONObject _json = new JSONObject(JSONObject.Type.OBJECT);
		if (_event.Data.StartsWith("42["))
		{
			JSONObject _frame = new JSONObject(_event.Data.Substring(2));
			_json.AddField("command", _frame[0]);
			_json.AddField("params", _frame[1]);
		}
		return _json;
	}
}
