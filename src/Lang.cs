using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Texts in the selected language ("en" or "tr") from Resources/Lang.json, which maps each key to
/// its texts: {"KEY": {"en": "...", "tr": "..."}}.
/// </summary>
public static class Lang
{
	public static string suffix = Common.selectedLang;

	private static JSONObject m_texts;
	private static ConditionalWeakTable<Text, TextKey> m_textKeys = new ConditionalWeakTable<Text, TextKey>();

	private class TextKey
	{
		public string key;
		public string shown;
	}

	private static JSONObject texts
	{
		get
		{
			if (m_texts == null)
			{
				TextAsset _asset = Resources.Load("Lang", typeof(TextAsset)) as TextAsset;
				m_texts = new JSONObject(_asset.text);
			}
			return m_texts;
		}
	}

	/// <summary>
	/// A missing key gives the key itself; {0}-style arguments are filled in only when given.
	/// </summary>
	public static string getText(string _key, params object[] _args)
	{
		if (string.IsNullOrEmpty(_key))
		{
			return string.Empty;
		}

		JSONObject _entry = texts.GetField(_key);
		JSONObject _text = _entry ? _entry.GetField(suffix) : null;
		if (!_text)
		{
			return _key;
		}
		return _args.Length > 0 ? string.Format(_text.str, _args) : _text.str;
	}

	/// <summary>
	/// A Text's text is its key the first time; later calls translate from that key again, unless
	/// the code has set another text since, which then becomes the key.
	/// </summary>
	public static void executeHierarchy(Transform _transform)
	{
		Text _label = _transform.GetComponent<Text>();
		if (_label != null)
		{
			TextKey _textKey = m_textKeys.GetOrCreateValue(_label);
			if (_label.text != _textKey.shown)
			{
				_textKey.key = _label.text;
			}
			_textKey.shown = getText(_textKey.key);
			_label.text = _textKey.shown;
		}

		for (int i = 0; i < _transform.childCount; i++)
		{
			executeHierarchy(_transform.GetChild(i));
		}
	}
}
