/*
 * Fills one row of the rankings list with place, name, games, wins, losses, win ratio, points and
 * avatar, loading the avatar from Facebook when the row has an fbid.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankingItem : MonoBehaviour
{
	public RectTransform 				rect;
	public Text 						noText;
	public RawImage 					avatarRawImage;
	public Text 						nameText;
	public Text 						gamesText;
	public Text 						wonText;
	public Text 						lostText;
	public Text 						ratioText;
	public Text 						pointText;

	public void init(int _no, string _name, string _fbid, int _won, int _lost, int _points, int _avatarId)
	{
		noText.text = _no + ".";
		nameText.text = _name;
		gamesText.text = (_won + _lost) + "";
		wonText.text = _won + "";
		lostText.text = _lost + "";
		// Zero games shows "0.000" and avoids dividing by zero; otherwise 3 won and 1 lost give
		// 0.750.
		if (_won + _lost == 0)
		{
			ratioText.text = "0.000";
		}
		else
		{
			ratioText.text = string.Format("{0:0.000}", (float) _won / (_won + _lost));
		}
		pointText.text = Common.addSeperator(_points);

		// Without an fbid the built-in avatar is used. _avatarId is 1-based, so 1 picks
		// avatarTextures[0]. With an fbid, the texture is replaced when the download returns.
		if (_fbid == string.Empty)
		{
			avatarRawImage.texture = PrefabsCache.instance.avatarTextures[_avatarId-1];
		}
		else
		{
			FacebookUtils.instance.getProfileImage(_fbid, getProfileImageResponse, string.Empty);
		}
	}

	private void getProfileImageResponse(Texture2D _image, string path)
	{
		avatarRawImage.texture = _image;
	}
}
