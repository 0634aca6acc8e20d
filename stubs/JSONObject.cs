// Stand-in for the JSONObject library: a small JSON reader and writer.
using System.Collections.Generic;
using System.Globalization;
using System.Text;

public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	private const string m_escapedChars = "\"\\\n\r\t\b\f";
	private const string m_escapeLetters = "\"\\nrtbf";

	public Type type;
	public List<JSONObject> list = new List<JSONObject>();
	public List<string> keys = new List<string>();
	public string str;
	public float n;
	public int i;
	public bool b;

	public JSONObject(Type _type)
	{
		type = _type;
	}

	/// <summary>
	/// An empty string throws here because _json[_position] runs past the end, whereas the
	/// library's parser leaves empty input as a NULL object.
	/// </summary>
	public JSONObject(string _json)
	{
		int _position = 0;
		read(_json, ref _position);
	}

	public int Count
	{
		get { return list.Count; }
	}

	public JSONObject this[int _index]
	{
		get { return list[_index]; }
	}

	public static implicit operator bool(JSONObject _json)
	{
		return (object)_json != null;
	}

	public void Add(JSONObject _value)
	{
		type = Type.ARRAY;
		list.Add(_value);
	}

	public void Add(bool _value)
	{
		Add(createBool(_value));
	}

	public void AddField(string _name, JSONObject _value)
	{
		type = Type.OBJECT;
		keys.Add(_name);
		list.Add(_value);
	}

	public void AddField(string _name, string _value)
	{
		AddField(_name, createString(_value));
	}

	public void AddField(string _name, int _value)
	{
		AddField(_name, createNumber(_value));
	}

	public void AddField(string _name, bool _value)
	{
		AddField(_name, createBool(_value));
	}

	public JSONObject GetField(string _name)
	{
		int _index = keys.IndexOf(_name);
		return type == Type.OBJECT && _index >= 0 ? list[_index] : null;
	}

	public override string ToString()
	{
		StringBuilder _builder = new StringBuilder();
		write(_builder);
		return _builder.ToString();
	}

	private static JSONObject createString(string _value)
	{
		JSONObject _json = new JSONObject(_value == null ? Type.NULL : Type.STRING);
		_json.str = _value;
		return _json;
	}

	private static JSONObject createNumber(int _value)
	{
		JSONObject _json = new JSONObject(Type.NUMBER);
		_json.n = _value;
		_json.i = _value;
		return _json;
	}

	private static JSONObject createBool(bool _value)
	{
		JSONObject _json = new JSONObject(Type.BOOL);
		_json.b = _value;
		return _json;
	}

	private void write(StringBuilder _builder)
	{
		switch (type)
		{
			case Type.STRING:
				writeString(_builder, str);
				break;
			case Type.NUMBER:
				if (n == i)
				{
					_builder.Append(i.ToString(CultureInfo.InvariantCulture));
				}
				else
				{
					_builder.Append(n.ToString(CultureInfo.InvariantCulture));
				}
				break;
			case Type.BOOL:
				_builder.Append(b ? "true" : "false");
				break;
			case Type.OBJECT:
				_builder.Append('{');
				for (int _i = 0; _i < list.Count; _i++)
				{
					if (_i > 0) { _builder.Append(','); }
					writeString(_builder, keys[_i]);
					_builder.Append(':');
					list[_i].write(_builder);
				}
				_builder.Append('}');
				break;
			case Type.ARRAY:
				_builder.Append('[');
				for (int _i = 0; _i < list.Count; _i++)
				{
					if (_i > 0) { _builder.Append(','); }
					list[_i].write(_builder);
				}
				_builder.Append(']');
				break;
			default:
				_builder.Append("null");
				break;
		}
	}

	private static void writeString(StringBuilder _builder, string _value)
	{
		_builder.Append('"');
		foreach (char _char in _value)
		{
			int _index = m_escapedChars.IndexOf(_char);
			if (_index >= 0)
			{
				_builder.Append('\\').Append(m_escapeLetters[_index]);
			}
			else if (_char < ' ')
			{
				_builder.Append("\\u").Append(((int)_char).ToString("x4"));
			}
			else
			{
				_builder.Append(_char);
			}
		}
		_builder.Append('"');
	}

	private void read(string _json, ref int _position)
	{
		skipSpace(_json, ref _position);
		char _char = _json[_position];
		if (_char == '{' || _char == '[')
		{
			type = _char == '{' ? Type.OBJECT : Type.ARRAY;
			char _end = _char == '{' ? '}' : ']';
			_position++;
			skipSpace(_json, ref _position);
			while (_json[_position] != _end)
			{
				if (type == Type.OBJECT)
				{
					keys.Add(readString(_json, ref _position));
					skipSpace(_json, ref _position);
					_position++;
				}
				list.Add(readChild(_json, ref _position));
				skipSpace(_json, ref _position);
				if (_json[_position] == ',')
				{
					_position++;
					skipSpace(_json, ref _position);
				}
			}
			_position++;
		}
		else if (_char == '"')
		{
			type = Type.STRING;
			str = readString(_json, ref _position);
		}
		else if (string.CompareOrdinal(_json, _position, "true", 0, 4) == 0)
		{
			type = Type.BOOL;
			b = true;
			_position += 4;
		}
		else if (string.CompareOrdinal(_json, _position, "false", 0, 5) == 0)
		{
			type = Type.BOOL;
			_position += 5;
		}
		else if (string.CompareOrdinal(_json, _position, "null", 0, 4) == 0)
		{
			type = Type.NULL;
			_position += 4;
		}
		else
		{
			int _start = _position;
			while (_position < _json.Length && "+-.0123456789eE".IndexOf(_json[_position]) >= 0)
			{
				_position++;
			}
			double _number = double.Parse(_json.Substring(_start, _position - _start), CultureInfo.InvariantCulture);
			type = Type.NUMBER;
			n = (float)_number;
			i = (int)_number;
		}
	}

	private static JSONObject readChild(string _json, ref int _position)
	{
		JSONObject _child = new JSONObject(Type.NULL);
		_child.read(_json, ref _position);
		return _child;
	}

	private static string readString(string _json, ref int _position)
	{
		StringBuilder _builder = new StringBuilder();
		_position++;
		while (_json[_position] != '"')
		{
			char _char = _json[_position++];
			if (_char != '\\')
			{
				_builder.Append(_char);
				continue;
			}
			char _escaped = _json[_position++];
			if (_escaped == 'u')
			{
				_builder.Append((char)int.Parse(_json.Substring(_position, 4), NumberStyles.HexNumber));
				_position += 4;
			}
			else
			{
				int _index = m_escapeLetters.IndexOf(_escaped);
				_builder.Append(_index >= 0 ? m_escapedChars[_index] : _escaped);
			}
		}
		_position++;
		return _builder.ToString();
	}

	private static void skipSpace(string _json, ref int _position)
	{
		while (_position < _json.Length && char.IsWhiteSpace(_json[_position]))
		{
			_position++;
		}
	}
}
