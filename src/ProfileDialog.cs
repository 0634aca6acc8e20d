/*
 * Shows the player's profile: badges, avatar, name, win/loss bars, points and server rank, plus a
 * Facebook login toggle. show creates a new instance from the prefab under "Canvas" and localizes
 * its hierarchy. showClass then sets up the badges, tweens the dialog in, fills the stats through
 * onFacebookLoginComplete and asks the server for the rank over the socket. The rank arrives in
 * onGetRankResponse. The Facebook button reruns onFacebookLoginComplete after login or logout to
 * refresh the panel. cancelClicked removes the rank listener, tweens out and destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ProfileDialog : MonoBehaviour
{
	public static ProfileDialog					m_instance;
	public Image								bgrImage;
	public RectTransform 						insideRect;
	public RectTransform 						cancelButtonRect;
	public RawImage								profileRawImage;
	public Text									profileUsername;
	public Text									profilePoints;
	public Text									profileRank;
	public GameObject							loginWithFacebookButton;
	public GameObject							logoutFacebookButton;
	public Image[]								allBars;
	public Text[]								allBarTexts;
	public Text									noBadgesText;
	public Image[] 								badgeImages;
	private bool 								isHiding;
	private float 								tweenDuration = 0.3f;

	private static ProfileDialog getInstance()
	{
		if (!m_instance)
		{
			m_instance = GameObject.Instantiate(PrefabsCache.instance.profileDialogPrefab);
			m_instance.name = "ProfileDialog";
			GameObject _canvas = GameObject.Find("Canvas");
			m_instance.transform.SetParent (_canvas.transform);
			m_instance.transform.SetAsLastSibling ();
			m_instance.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0,0);
			m_instance.GetComponent<RectTransform> ().sizeDelta = new Vector2 (0,0);
			m_instance.transform.localScale = new Vector3 (1,1,1);
			Lang.executeHierarchy (m_instance.transform);
		}
		return m_instance;
	}

	public static ProfileDialog show()
	{
		// Clearing the reference forces a new instance even if an earlier profile dialog is still
		// open.
		if (m_instance != null) {	m_instance = null;	}
		return getInstance ().showClass ();
	}

	public ProfileDialog showClass()
	{
		// Slot i reads UserData.player.badges[i], so badges needs at least as many entries as
		// badgeImages. A count of zero hides the slot; any other count is written into the slot's
		// first grandchild Text.
		for (int _i=0; _i<badgeImages.Length; _i++)
		{
			if (UserData.player.badges[_i] > 0)
			{
				badgeImages[_i].gameObject.SetActive(true);
				badgeImages[_i].transform.GetChild(0).GetChild(0).GetComponent<Text>().text = UserData.player.badges[_i].ToString();
			}
			else
			{
				badgeImages[_i].gameObject.SetActive(false);
			}
		}

		// The "no badges" text looks only at the first three counts.
		if (UserData.player.badges[0] == 0 && UserData.player.badges[1] == 0 && UserData.player.badges[2] == 0)
		{
			noBadgesText.gameObject.SetActive(true);
		}
		else
		{
			noBadgesText.gameObject.SetActive(false);
		}

		isHiding = false;
		bgrImage.color = new Color(bgrImage.color.r, bgrImage.color.g, bgrImage.color.b, 0);
		bgrImage.DOColor(new Color(bgrImage.color.r, bgrImage.color.g, bgrImage.color.b, 1), tweenDuration);
		insideRect.transform.localScale = Vector3.zero;
		// The background fades in first; the panel and the close button pop in after a delay of
		// one tweenDuration.
		insideRect.transform.DOScale (1, tweenDuration).SetEase(Ease.OutBack).SetDelay(tweenDuration);
		cancelButtonRect.transform.localScale = Vector3.zero;
		cancelButtonRect.transform.DOScale (1, tweenDuration).SetEase(Ease.OutBack).SetDelay(tweenDuration);

		// Called with null to fill the profile from the current login state; the argument is never
		// read.
		onFacebookLoginComplete (null);
		
		SocketNode.addListener("getRankResponse", onGetRankResponse);
		JSONObject _params = new JSONObject(JSONObject.Type.OBJECT);
		
		SocketNode.emit("getRank", _params );

		return this;
	}
	
	public void onGetRankResponse(JSONObject msg)
	{
		// One-shot listener, removed on the first reply to getRank or when the dialog closes.
		SocketNode.removeListener("getRankResponse");

		// The integer rank, for example 12, becomes "12. " followed by the localized PLACE text.
		profileRank.text = msg.GetField("rank").i + ". " + Lang.getText("PLACE");
	}

	public void onLoginWithFacebookClick()
	{
		if (FacebookUtils.instance.isFBLoggedIn)
		{
			FacebookUtils.instance.fbLogout(onFacebookLoginComplete);
		}
		else
		{
			FacebookUtils.instance.fbLogin(onFacebookLoginComplete);
		}
	}

	private void onFacebookLoginComplete(JSONObject _json)
	{
		if (FacebookUtils.instance.isFBLoggedIn)
		{
			logoutFacebookButton.SetActive(true);
			FacebookUtils.instance.getProfileImage (FacebookUtils.instance.fbid, onFacebookProfileImageLoaded, string.Empty);
		}
		else
		{
			// A logged-out player gets avatarTextures[5], so that array needs at least six
			// entries.
			profileRawImage.texture = PrefabsCache.instance.avatarTextures[5];
		}
		profileUsername.text = UserData.player.username;

		// Example: won 3 and lost 1 give 4 games. The won bar fills to 0.75, the lost bar to
		// 0.25-0.015=0.235, and bars 3 and 4 get widths 450 and 150. With no games the divisor is
		// 1, so every fill is 0 and nothing divides by zero.
		float _totalGames = UserData.player.won + UserData.player.lost;
		float _divisor = _totalGames > 0 ? _totalGames : 1f;
		allBars[0].DOFillAmount (UserData.player.won / _divisor, tweenDuration*3).SetDelay(tweenDuration*2);
		allBars[1].DOFillAmount (UserData.player.lost / _divisor-0.015f, tweenDuration*3).SetDelay(tweenDuration*2);
		allBars[3].rectTransform.DOSizeDelta(new Vector2(600 * UserData.player.won / _divisor, 40), tweenDuration*3).SetDelay(tweenDuration*2);
		allBars[4].rectTransform.DOSizeDelta(new Vector2(600 * UserData.player.lost / _divisor, 40), tweenDuration*3).SetDelay(tweenDuration*2);

		allBarTexts[0].text = _totalGames + "";
		allBarTexts[1].text = _totalGames + "";
		allBarTexts[2].text = UserData.player.won + "";
		allBarTexts[3].text = UserData.player.lost + "";
		profilePoints.text = Common.addSeperator(UserData.player.xp) + " " + Lang.getText("POINTS");
	}

	private void onFacebookProfileImageLoaded(Texture2D _texture2d, string _params)
	{
		profileRawImage.texture = _texture2d;
		profileUsername.text = UserData.player.username;
	}

	public void cancelClicked()
	{
		if (isHiding)	{	return;	}
		hideClass ();
	}

	private void hideClass()
	{
		isHiding = true;
		// Removing the listener here stops a late rank reply from writing into a destroyed dialog.
		SocketNode.removeListener("getRankResponse");

		insideRect.transform.DOScale (0, tweenDuration).SetEase(Ease.InBack);
		cancelButtonRect.transform.DOScale (0, tweenDuration).SetEase(Ease.InBack);
		// The fade waits one tweenDuration so the scale-out finishes first; its completion
		// destroys the dialog.
		bgrImage.DOColor(new Color(bgrImage.color.r, bgrImage.color.g, bgrImage.color.b, 0), tweenDuration).SetDelay(tweenDuration).OnComplete (onHideComplete);
	}

	private void onHideComplete()
	{
		Destroy (gameObject);
	}
}
