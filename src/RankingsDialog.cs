/*
 * Shows a leaderboard with "all" and "friends" tabs, filled from the server. show creates a new
 * instance under "Canvas", localizes it, tweens it in and opens the "all" tab. Each tab click
 * highlights its label, registers onGetRankingsResponse and emits getRankings with the tab type.
 * The response replaces the rows with new RankingItem rows. cancelClicked removes the listener,
 * tweens out and destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RankingsDialog : MonoBehaviour
{
	public static RankingsDialog				m_instance;
	public Image								bgrImage;
	public RectTransform 						insideRect;
	public RectTransform 						cancelButtonRect;
	public RectTransform 						rankingsRoot;
	public RankingItem 							rankingItemPrefab;
	public Text 								allText;
	public Text 								friendsText;
	private bool 								isHiding;
	private float 								tweenDuration = 0.3f;

	private static RankingsDialog getInstance()
	{
		if (!m_instance)
		{
			m_instance = GameObject.Instantiate(PrefabsCache.instance.rankingsDialogPrefab);
			m_instance.name = "RankingsDialog";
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

	public static RankingsDialog show()
	{
		if (m_instance != null) {	m_instance = null;	}
		return getInstance ().showClass ();
	}

	public RankingsDialog showClass()
	{
		isHiding = false;
		bgrImage.color = new Color(bgrImage.color.r, bgrImage.color.g, bgrImage.color.b, 0);
		bgrImage.DOColor(new Color(bgrImage.color.r, bgrImage.color.g, bgrImage.color.b, 1), tweenDuration);
		insideRect.transform.localScale = Vector3.zero;
		insideRect.transform.DOScale (1, tweenDuration).SetEase(Ease.OutBack).SetDelay(tweenDuration);
		cancelButtonRect.transform.localScale = Vector3.zero;
		cancelButtonRect.transform.DOScale (1, tweenDuration).SetEase(Ease.OutBack).SetDelay(tweenDuration);

		onRankingTypeClick ("all");

		return this;
	}

	public void onRankingTypeClick(string _value)
	{
		// The friends tab needs a Facebook login; without one, a warning is shown and the tab
		// stays as it is.
		if(_value == "friends" && !FacebookUtils.instance.isFBLoggedIn)
		{
			MessageDialog.show("FIRST_YOU_NEED_TO_LOGIN_WITH_FACEBOOK", "OK", string.Empty, "WARNING", true);
			return;
		}

		if (_value == "all")
		{
			allText.color = new Color(allText.color.r, allText.color.g, allText.color.b, 1);
			// Both labels take their RGB from allText and differ only in alpha: 1 for the selected
			// tab, 0.5 for the other.
			friendsText.color = new Color(allText.color.r, allText.color.g, allText.color.b, 0.5f);
		}
		else
		{
			allText.color = new Color(allText.color.r, allText.color.g, allText.color.b, 0.5f);
			friendsText.color = new Color(allText.color.r, allText.color.g, allText.color.b, 1);
		}

		// The listener is added on every tab click and removed on the first response or when the
		// dialog closes.
		SocketNode.addListener("getRankingsResponse", onGetRankingsResponse);
		JSONObject _params = new JSONObject(JSONObject.Type.OBJECT);
		_params.AddField("type", _value);
		
		SocketNode.emit("getRankings", _params );
	}

	public void onGetRankingsResponse(JSONObject msg)
	{
		SocketNode.removeListener("getRankingsResponse");
		Debug.Log("getRankingsResponse: " + msg);

		// Destroy takes effect at the end of the frame, so the old rows still count here.
		// DetachChildren then empties rankingsRoot at once, so new rows are not mixed with old
		// ones.
		for(int _i=0; _i<rankingsRoot.childCount; _i++)
		{
			Destroy(rankingsRoot.GetChild(_i).gameObject);
		}
		rankingsRoot.DetachChildren();
		
		int _total = 0;

		// msg is read as an array whose entries each carry username, fbid, won, lost, xp and
		// avatar.
		for (int _i=0; _i<msg.Count; _i++)
		{
			RankingItem _item = GameObject.Instantiate(rankingItemPrefab);
			_item.transform.SetParent(rankingsRoot);
			// Rows are 1920x80 and placed 100 units apart going down from 0, so the third row
			// (_total 2) sits at -200.
			_item.rect.anchoredPosition = new Vector2(0, -_total*100);
			_item.rect.sizeDelta = new Vector2(1920, 80);
			_item.rect.localScale = new Vector3(1, 1, 1);
			_item.init(_total+1, msg[_i].GetField("username").str , msg[_i].GetField("fbid").str, msg[_i].GetField("won").i, msg[_i].GetField("lost").i, msg[_i].GetField("xp").i, msg[_i].GetField("avatar").i); 
			_total++;
		}
		
		// The root height matches the rows, for example 25 rows give 2500.
		rankingsRoot.sizeDelta = new Vector2(rankingsRoot.sizeDelta.x, _total*100);
	}

	public void cancelClicked()
	{
		if (isHiding)	{	return;	}
		hideClass ();
	}

	private void hideClass()
	{
		isHiding = true;
		// Removing the listener here keeps a late reply from filling a destroyed dialog.
		SocketNode.removeListener("getRankingsResponse");

		insideRect.transform.DOScale (0, tweenDuration).SetEase(Ease.InBack);
		cancelButtonRect.transform.DOScale (0, tweenDuration).SetEase(Ease.InBack);
		bgrImage.DOColor(new Color(bgrImage.color.r, bgrImage.color.g, bgrImage.color.b, 0), tweenDuration).SetDelay(tweenDuration).OnComplete (onHideComplete);
	}

	private void onHideComplete()
	{
		Destroy (gameObject);
	}
}
