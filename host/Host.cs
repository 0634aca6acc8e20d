// Does Unity's part: builds the scenes and the PrefabsCache prefab, performs typed commands and shows the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
	/// <summary>
	/// Length of one simulated frame for typed commands: each pointer gesture takes three of these
	/// steps, a key press takes one, and run splits its seconds into them.
	/// </summary>
	public static float stepTime = 1f / 60f;

	/// <summary>
	/// Element counts for array fields, looked up by field name in value; any array field that is
	/// not listed here gets two elements.
	/// </summary>
	private static readonly Dictionary<string, int> m_lengths = new Dictionary<string, int>
	{
		{ "avatarTextures", 6 }, { "botTextures", 4 }, { "boardSprites", 8 }, { "boardFgrSprites", 8 },
		{ "diceUIPrefabs", 6 }, { "allBars", 5 }, { "allBarTexts", 4 }, { "badgeImages", 3 }, { "priceTexts", 6 }
	};

	/// <summary>
	/// Objects for these field names are put under an extra child named after the field plus "Box",
	/// instead of directly under their owner.
	/// </summary>
	private static readonly string[] m_wrapped = { "messageText", "titleText", "okText", "cancelText", "rivalRawImage" };

	/// <summary>
	/// Text keys by field name: if the field is a Text, the key becomes its text; any other field
	/// gets a Label child that holds the key.
	/// </summary>
	private static readonly Dictionary<string, string> m_keys = new Dictionary<string, string>
	{
		{ "noBadgesText", "NO_BADGES" }, { "allText", "ALL" }, { "friendsText", "FRIENDS" }, { "textEN", "INFO_RULES" },
		{ "textTR", "INFO_RULES" }, { "loginWithFacebookButton", "LOGIN_WITH_FACEBOOK" }, { "logoutFacebookButton", "LOGOUT" }
	};

	/// <summary>
	/// Keys that build adds as Label children of a component of this type before it fills the
	/// fields, so that screen shows dialog titles and button captions.
	/// </summary>
	private static readonly Dictionary<Type, string[]> m_labels = new Dictionary<Type, string[]>
	{
		{ typeof(StartMenu), new[] { "PLAY_ONLINE", "PLAY_OFFLINE", "RANKINGS", "WEEKLY", "WATCH_VIDEO", "MATCH_WITH_FRIENDS" } },
		{ typeof(SelectAIDialog), new[] { "SELECT_LEVEL", "BEGINNER", "JUNIOR", "SENIOR", "MASTER" } },
		{ typeof(SettingsDialog), new[] { "SETTINGS", "LANGUAGE", "AUTO_DICE", "BOARDS" } },
		{ typeof(ProfileDialog), new[] { "PROFILE", "BADGES" } },
		{ typeof(RankingsDialog), new[] { "RANKINGS" } },
		{ typeof(WeeklyDialog), new[] { "WEEKLY" } },
		{ typeof(InfoDialog), new[] { "INFO" } },
		{ typeof(WaitForRivalDialog), new[] { "WAITING_FOR_RIVAL" } }
	};

	/// <summary>
	/// Must run before the first scene load: it registers a builder for each of the three scene
	/// names and registers the PrefabsCache prefab as a resource.
	/// </summary>
	public static void setup()
	{
		SceneManager.register("Splash", buildSplash);
		SceneManager.register("MenuScene", buildMenu);
		SceneManager.register("Scene", buildGame);
		Resources.register("PrefabsCache", Engine.asset(buildPrefabsCache));
	}

	private static void buildSplash()
	{
		Splash _splash = build<Splash>("Canvas");
		_splash.beldavikBgr.gameObject.SetActive(false);
		_splash.beldavikImage.gameObject.SetActive(false);
	}

	private static void buildMenu()
	{
		StartMenu _menu = build<StartMenu>("Canvas");
		build<SwitchButton>("SwitchButtonMatchFacebook", _menu.transform);
		buildSocketNode();
	}

	private static GameObject buildPrefabsCache()
	{
		PrefabsCache _cache = build<PrefabsCache>("PrefabsCache");
		// Each badge image gets a Count label that starts out empty, so screen leaves it out until
		// its text is set.
		foreach (Image _badge in _cache.profileDialogPrefab.badgeImages)
		{
			label(string.Empty, node("Count", _badge.transform).transform);
		}
		// Eight Board children under boardContent, the same count as the boardSprites entry in
		// m_lengths.
		for (int i = 0; i < 8; i++)
		{
			node("Board" + i, _cache.settingsDialogPrefab.boardContent);
		}
		_cache.profileDialogPrefab.logoutFacebookButton.SetActive(false);
		build<SwitchButton>("SwitchButtonAutoDice", _cache.settingsDialogPrefab.transform);
		_cache.diceDialogPrefab.backMoveButton.transform.SetParent(_cache.diceDialogPrefab.insideRect);
		return _cache.gameObject;
	}

	private static void buildGame()
	{
		GameMenu _menu = build<GameMenu>("Canvas");
		_menu.yourTurnColor = new Color(0, 1, 0, 1);
		node("Hand", _menu.howtoSlideDice);
		_menu.TutorialText.transform.SetParent(_menu.howtoSlideDice);

		// The Table object gets the "Table" tag.
		Table _table = new GameObject("Table") { tag = "Table" }.AddComponent<Table>();
		// Creates 26 columns numbered 0 to 25 and tagged "Column". Table treats 1 to 24 as the
		// points and counts 15 checkers on 0 or 25 as the end of the game.
		_table.columns = Enumerable.Range(0, 26).Select(i => column("Column" + i, "Column", i)).ToList();
		// One untagged object serves as both emptyColumn and raycastColumn; Table.ResetColumns
		// points raycastColumn back to it.
		_table.emptyColumn = _table.raycastColumn = column("EmptyColumn", "Untagged", 0);
		_table.dice1 = new GameObject("Dice1", typeof(Dice));
		_table.dice2 = new GameObject("Dice2", typeof(Dice));
		_table.checkers = new GameObject("Checkers").AddComponent<Checkers>();
		// Checkers 0 to 14 are white and 15 to 29 are black, the same split that Table.resetBoard
		// applies again.
		_table.checkers.checkers = Enumerable.Range(0, 30).Select(i => checker(_table.checkers.transform, i < 15 ? Checker.WHITE : Checker.BLACK)).ToList();
		// Player 0 is the local human playing white and player 1 is the AI playing black.
		_table.players = new[] { player(0, ControllerType.PLAYER, Table.WHITE), player(1, ControllerType.AI, Table.BLACK) };
		new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" }.transform.position = new Vector3(0, 10, 0);
		buildSocketNode();
	}

	private static Column column(string _name, string _tag, int _no)
	{
		// The MeshRenderer is required because Table.ResetColumns reads it from every column.
		Column _column = new GameObject(_name, typeof(MeshRenderer)) { tag = _tag }.AddComponent<Column>();
		_column.columnNo = _no;
		_column.columnCheckers = new List<Checker>();
		return _column;
	}

	private static Checker checker(Transform _holder, int _type)
	{
		Checker _checker = new GameObject("Checker") { tag = "Checker" }.AddComponent<Checker>();
		_checker.transform.SetParent(_holder);
		_checker.type = _type;
		return _checker;
	}

	private static Player player(int _no, ControllerType _controllerType, int _type)
	{
		Player _player = new GameObject("Player" + _no).AddComponent<Player>();
		_player.no = _no;
		_player.controllerType = _controllerType;
		_player.type = _type;
		return _player;
	}

	private static void buildSocketNode()
	{
		new GameObject("SocketNode", typeof(SocketNode), typeof(DoOnMainThread));
	}

	// Gives a component a child object for each of its UI fields, prefab fields as assets.
	public static T build<T>(string _name, Transform _parent = null) where T : Component
	{
		return (T)build(typeof(T), _name, _parent);
	}

	/// <summary>
	/// Each component sits on its own RectTransform node. Asking for a RectTransform adds an Image
	/// and returns that node's transform. Only types from the game's assembly get their own public,
	/// non-inherited instance fields filled.
	/// </summary>
	private static Component build(Type _type, string _name, Transform _parent)
	{
		GameObject _object = node(_name, _parent);
		Component _component = _type == typeof(RectTransform) ? _object.AddComponent<Image>().transform : _object.AddComponent(_type);
		if (_type.Assembly == typeof(StartMenu).Assembly)
		{
			foreach (string _key in m_labels.GetValueOrDefault(_type, new string[0]))
			{
				label(_key, _object.transform);
			}
			foreach (FieldInfo _field in _type.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
			{
				// A field named "rect" gets the component's own transform rather than a new child.
				object _value = _field.Name == "rect" ? _object.transform : value(_field.FieldType, _field.Name, _object.transform);
				// A null result means the field type is not built here, so the field keeps
				// whatever value it already had.
				if (_value != null)
				{
					_field.SetValue(_component, _value);
				}
			}
		}
		return _component;
	}

	/// <summary>
	/// Builds the value for one field and calls itself for array elements and, through build, for
	/// nested game components.
	/// </summary>
	private static object value(Type _type, string _name, Transform _parent)
	{
		if (_type.IsArray)
		{
			// Elements are named by field name plus index, so badgeImages becomes badgeImages0 to
			// badgeImages2 (three, from m_lengths). An unlisted array field gets two elements.
			Array _array = Array.CreateInstance(_type.GetElementType(), m_lengths.GetValueOrDefault(_name, 2));
			for (int i = 0; i < _array.Length; i++)
			{
				_array.SetValue(value(_type.GetElementType(), _name + i, _parent), i);
			}
			return _array;
		}
		if (_type == typeof(Texture2D))
		{
			return new Texture2D(1, 1) { name = _name };
		}
		if (_type == typeof(Sprite))
		{
			return new Sprite { name = _name };
		}
		if (_type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(_type))
		{
			return null;
		}
		// Any name containing "Prefab" becomes an asset built with no parent. This also covers
		// array elements such as diceUIPrefabs0.
		if (_name.Contains("Prefab"))
		{
			return Engine.asset(() => build(_type, _name, null));
		}
		if (m_wrapped.Contains(_name))
		{
			_parent = node(_name + "Box", _parent).transform;
		}
		// A GameObject field gets a bare node; a component field goes through build, so nested
		// game components also get their fields filled.
		Component _component = _type == typeof(GameObject) ? node(_name, _parent).transform : build(_type, _name, _parent);
		if (m_keys.TryGetValue(_name, out string _text))
		{
			if (_component is Text _label)
			{
				_label.text = _text;
			}
			else
			{
				label(_text, _component.transform);
			}
		}
		return _type == typeof(GameObject) ? _component.gameObject : _component;
	}

	private static GameObject node(string _name, Transform _parent)
	{
		GameObject _object = new GameObject(_name, typeof(RectTransform));
		_object.transform.SetParent(_parent);
		return _object;
	}

	private static Text label(string _text, Transform _parent)
	{
		Text _label = node("Label", _parent).AddComponent<Text>();
		_label.text = _text;
		return _label;
	}

	/// <summary>
	/// Any exception is logged rather than thrown. Errors from methods called through reflection
	/// arrive wrapped in TargetInvocationException, so the inner exception is logged instead.
	/// </summary>
	public static void command(string _line)
	{
		try
		{
			perform(_line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
		}
		catch (Exception _exception)
		{
			Debug.LogException(_exception is TargetInvocationException ? _exception.InnerException : _exception);
		}
	}

	private static void perform(string[] _words)
	{
		// Every pointer gesture starts at screen point (400, 300).
		Vector3 _point = new Vector3(400, 300, 0);
		switch (_words[0])
		{
			case "drag":
				// drag takes the top checker of the first column and presses on it. It then moves
				// 100 pixels over the target column's object and releases there. An empty source
				// column gives index -1, which throws and is logged.
				List<Checker> _from = Table.instance.columns[int.Parse(_words[1])].columnCheckers;
				pointer(_from[_from.Count - 1].gameObject, Table.instance.columns[int.Parse(_words[2])].gameObject, _point, _point + new Vector3(100, 0, 0));
				break;
			case "swipe":
				// The 200-pixel move is longer than PlayerController's 50-pixel threshold, so on
				// the player's turn it rolls the dice.
				pointer(null, null, _point, _point + new Vector3(200, 0, 0));
				break;
			case "tap":
				pointer(null, null, _point, _point);
				break;
			case "key":
				// Enum.Parse<KeyCode> matches the name with case sensitivity, so the key must be
				// written exactly as the KeyCode name.
				Engine.pressKey(Enum.Parse<KeyCode>(_words[1]));
				Engine.step(stepTime);
				break;
			case "wait":
				// Steps simulated time at once. Program intercepts wait before it reaches here and
				// waits in real time instead.
				run(float.Parse(_words[1], CultureInfo.InvariantCulture));
				break;
			default:
				// Any other first word is read as "Type.Method" with an optional single argument.
				press(_words[0], _words.Length > 1 ? _words[1] : null);
				break;
		}
	}

	/// <summary>
	/// Runs ceil(_seconds / stepTime) frames; for example 0.5 s gives about 30 steps, and float
	/// rounding can add one more. A zero or negative value runs none.
	/// </summary>
	public static void run(float _seconds)
	{
		for (float _time = 0; _time < _seconds; _time += stepTime)
		{
			Engine.step(stepTime);
		}
	}

	/// <summary>
	/// Three frames: pressed with _down as the pointer target, moved while still pressed with _over
	/// as the target, then released at the same point.
	/// </summary>
	private static void pointer(GameObject _down, GameObject _over, Vector3 _from, Vector3 _to)
	{
		Engine.pointerTarget = _down;
		Engine.setMouse(_from, true);
		Engine.step(stepTime);
		Engine.pointerTarget = _over;
		Engine.setMouse(_to, true);
		Engine.step(stepTime);
		Engine.setMouse(_to, false);
		Engine.step(stepTime);
	}

	// A button press: the public method on the newest active component of that type.
	private static void press(string _button, string _argument)
	{
		string[] _parts = _button.Split('.');
		// The type name is looked up in the game's assembly without a namespace; a missing method
		// part after the dot throws, and command logs it.
		Type _type = typeof(StartMenu).Assembly.GetType(_parts[0]);
		Component _target = _type == null ? null : Engine.rootObjects().SelectMany(_root => _root.GetComponentsInChildren<Component>()).LastOrDefault(_type.IsInstanceOfType);
		if (_target == null)
		{
			Debug.LogError("No active " + _parts[0]);
			return;
		}
		// Takes the first public method with that name, so with overloads the choice follows
		// reflection order; no such method throws.
		MethodInfo _method = _type.GetMethods().First(_candidate => _candidate.Name == _parts[1]);
		// Every parameter gets the same argument. A Component parameter is resolved by finding the
		// object named by the argument and taking its first child component of the parameter type.
		// Other parameters are converted from the argument string with invariant culture.
		_method.Invoke(_target, _method.GetParameters().Select(_parameter => typeof(Component).IsAssignableFrom(_parameter.ParameterType)
			? GameObject.Find(_argument).GetComponentsInChildren<Component>().First(_parameter.ParameterType.IsInstanceOfType)
			: Convert.ChangeType(_argument, _parameter.ParameterType, CultureInfo.InvariantCulture)).ToArray());
	}

	/// <summary>
	/// Output is the scene name in brackets and the non-empty texts under Canvas. Then come the
	/// occupied columns, for example "1: W W" for two white checkers on column 1, and finally the
	/// dice values and whose turn it is, where activePlayer 0 reads "you".
	/// </summary>
	public static string screen()
	{
		StringBuilder _screen = new StringBuilder("[" + SceneManager.GetActiveScene().name + "]\n");
		GameObject _canvas = GameObject.Find("Canvas");
		foreach (Text _text in _canvas ? _canvas.GetComponentsInChildren<Text>() : new Text[0])
		{
			if (_text.text != string.Empty)
			{
				_screen.AppendLine(_text.text);
			}
		}
		if (Table.instance)
		{
			foreach (Column _column in Table.instance.columns.Where(_column => _column.columnCheckers.Count > 0))
			{
				_screen.AppendLine(_column.columnNo + ": " + string.Join(" ", _column.columnCheckers.Select(_checker => _checker.type == Checker.WHITE ? "W" : "B")));
			}
			_screen.AppendLine("dice: " + Table.instance.dice1.GetComponent<Dice>().value + " " + Table.instance.dice2.GetComponent<Dice>().value
				+ ", turn: " + (Table.instance.activePlayer == 0 ? "you" : "rival"));
		}
		return _screen.ToString();
	}
}
