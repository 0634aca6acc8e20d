// Stand-in for the FacebookUtils sign-in service: signs in as "fb-" plus the device id, with blank profile images.
using UnityEngine;

public class FacebookUtils
{
	public delegate void LoginAction(JSONObject _json);
	public delegate void ProfileImageAction(Texture2D _texture, string _params);

	public static FacebookUtils instance = new FacebookUtils();

	public string fbid { get; private set; } = string.Empty;

	public bool isFBLoggedIn
	{
		get { return fbid != string.Empty; }
	}

	public void fbLogin(LoginAction _callback)
	{
		fbid = "fb-" + SystemInfo.deviceUniqueIdentifier;
		_callback(status());
	}

	public void fbLogout(LoginAction _callback)
	{
		fbid = string.Empty;
		_callback(status());
	}

	public void getProfileImage(string _fbid, ProfileImageAction _callback, string _params = "")
	{
		_callback(new Texture2D(1, 1), _params);
	}

	public JSONObject getFriendsAsJson()
	{
		return new JSONObject(JSONObject.Type.ARRAY);
	}

	public void fbInvite()
	{
		Debug.Log("Facebook invite sent by " + fbid);
	}

	private JSONObject status()
	{
		JSONObject _json = new JSONObject(JSONObject.Type.OBJECT);
		_json.AddField("fbid", fbid);
		_json.AddField("isLoggedIn", isFBLoggedIn);
		return _json;
	}
}
