// Stand-in for SecuredPlayerPrefs (encrypted PlayerPrefs): plain UnityEngine.PlayerPrefs, bools kept as ints.
using UnityEngine;

public static class SecuredPlayerPrefs
{
	public static bool HasKey(string _key)
	{
		return PlayerPrefs.HasKey(_key);
	}

	public static bool GetBool(string _key)
	{
		return PlayerPrefs.GetInt(_key) != 0;
	}

	public static void SetBool(string _key, bool _value)
	{
		PlayerPrefs.SetInt(_key, _value ? 1 : 0);
	}

	public static string GetString(string _key)
	{
		return PlayerPrefs.GetString(_key);
	}

	public static void SetString(string _key, string _value)
	{
		PlayerPrefs.SetString(_key, _value);
	}
}
