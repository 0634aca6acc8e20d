/*
 * Shows the end-of-game result dialog. show drops the cached static reference, so getInstance
 * builds a fresh copy of the prefab under the "Canvas" object. showClass then works out xp and
 * credits from Table.AILevel and _rivalWin, sends a win to the server, updates the local player's
 * totals and animates the dialog in. cancelClicked leaves the table when AILevel is 0, then shows
 * an interstitial ad and loads the menu. hideClass plays the animation in reverse and destroys the
 * dialog.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ResultDialog : MonoBehaviour
{
    public static ResultDialog m_instance;

    public Image bgrImage;
    public RectTransform insideRect;
    public Color winnerColor;
    public Color loserColor;

    public Text resultText;
    public Text infoText;

    bool isHiding;
    float tweenDuration = 0.3f;

    // create instance of result dialog
    static ResultDialog getInstance()
    {
         if (!m_instance)
        {   
            // Needs PrefabsCache.instance to be set and a GameObject named "Canvas" to exist, or
            // the following lines throw.
            m_instance = Instantiate(PrefabsCache.instance.ResultDialogPrefab);

            m_instance.name = "ResultDialog";
            GameObject rootCanvas = GameObject.Find("Canvas");
            m_instance.transform.SetParent(rootCanvas.transform);
			// Being the last sibling makes the dialog draw above everything else on the canvas.
			m_instance.transform.SetAsLastSibling();
            m_instance.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            m_instance.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
            m_instance.transform.localScale = new Vector3(1, 1, 1);
            Lang.executeHierarchy(m_instance.transform);   
        }

        return m_instance;
    }
										 
	// show the result dialog
	public static ResultDialog show(bool _isWinner, int _rivalWin)
    {
        if (m_instance != null)
        {
            // Clearing the reference makes getInstance build a new dialog on every show call.
            m_instance = null;
        }

		return getInstance().showClass(_isWinner, _rivalWin);
	}

	// fill and animate the dialog
	public ResultDialog showClass(bool _isWinner, int _rivalWin)
    {
        isHiding = false;

		int xp = 0;
		int loserXp = 0;
		int credits = 0;

		if(_isWinner == true)
		{
			// When AILevel is 0, the winner's xp entry runs opposite to _rivalWin: a rival count
			// of 2 picks list[0], 1 picks list[1], and anything else picks list[2].
			if(Table.AILevel == 0)
			{
				if (_rivalWin == 2)
				{
					xp = Common.xpForWin != null ? Common.xpForWin.list[0].i : 0;
				}
				else if (_rivalWin == 1)
				{
					xp = Common.xpForWin != null ? Common.xpForWin.list[1].i : 0;
				}
				else
				{
					xp = Common.xpForWin != null ? Common.xpForWin.list[2].i : 0;
				}

				// Credits are only granted when xpForWin is loaded, even though they come from
				// creditsForPlayer.
				credits = Common.xpForWin != null ? Common.creditsForPlayer * 2 : 0;
			}
			else if(Table.AILevel > 2)
			{
				// For AILevel above 2, the player gets bot credits but xp stays 0.
				credits = Common.xpForWin != null ? Common.creditsForBot * 2 : 0;
			}

			// The loser's xp is indexed in the same order as _rivalWin: 2 picks list[2] and 0
			// picks list[0].
			if(Table.AILevel == 0)
			{
				if (_rivalWin == 2)
				{
					loserXp = Common.xpForLost != null ? Common.xpForLost.list[2].i : 0;
				}
				else if (_rivalWin == 1)
				{
					loserXp = Common.xpForLost != null ? Common.xpForLost.list[1].i : 0;
				}
				else
				{
					loserXp = Common.xpForLost != null ? Common.xpForLost.list[0].i : 0;
				}
			}

			// send data to remote server
			var data = new JSONObject(JSONObject.Type.OBJECT);
			data.AddField ("xp", xp);
			data.AddField ("credit", credits);
			data.AddField ("won", 1);
			data.AddField ("lost", 0);
			data.AddField ("loserId", UserData.rival.id);
			data.AddField ("loserXp", loserXp);
			// Only the winner's client sends the result, and it carries the loser's xp as well.
			SocketNode.emit ("sendGameResult", data);

			// update local user data
			UserData.player.xp += xp;
			UserData.player.won++;

			UserData.player.credits += credits;

			resultText.text = Lang.getText("CONGRATULATIONS");
			infoText.text = Lang.getText("YOU_WON_INFO", new object[]{xp, credits});
			bgrImage.color = winnerColor;
		}
		else
		{		
			if(Table.AILevel == 0)
			{
				if (_rivalWin == 2)
				{
					xp = Common.xpForLost != null ? Common.xpForLost.list[2].i : 0;
				}
				else if (_rivalWin == 1)
				{
					xp = Common.xpForLost != null ? Common.xpForLost.list[1].i : 0;
				}
				else
				{
					xp = Common.xpForLost != null ? Common.xpForLost.list[0].i : 0;
				}
			}

			// update xp
			UserData.player.xp += xp;
			UserData.player.lost++;

			resultText.text = Lang.getText("YOU_HAVE_LOST");
			infoText.text = Lang.getText("YOU_LOST_INFO", new object[]{xp});
			bgrImage.color = loserColor;
		}

		// For AILevel 1 or 2 the reward text is hidden, because those games earn neither xp nor
		// credits.
		if(Table.AILevel > 0 && Table.AILevel < 3)
		{
			infoText.gameObject.SetActive(false);
		}
			
        // show element
        bgrImage.color = new Color(bgrImage.color.r, bgrImage.color.g, bgrImage.color.b, 0);
        // The background fades from alpha 0 to 1 over 0.3 s. The panel starts scaling up only
        // after a 0.3 s delay, so the two animations play one after the other.
        bgrImage.DOColor(new Color(bgrImage.color.r, bgrImage.color.g, bgrImage.color.b, 1f), tweenDuration);
        insideRect.transform.localScale = Vector3.zero;
        insideRect.transform.DOScale(1f, tweenDuration).SetEase(Ease.OutBack).SetDelay(tweenDuration);
		return this;
	}

	// cancel clicked
    public void cancelClicked()
    {
        if (Table.AILevel == 0)
        {
            // send data to remote server
			var data = new JSONObject(JSONObject.Type.OBJECT);
			SocketNode.emit ("leaveTable", data);
        }

		// The menu scene loads in the ad callback, so the scene only changes once the ad step has
		// finished.
		AdsManager.instance.showInterstitial (onAfterInterstitial);
    }

	void onAfterInterstitial()
	{
		SceneTransition.loadScene("MenuScene");
	}

    // hide dialog
    void hideClass()
    {
        isHiding = true;
        // The reverse order applies here: the panel shrinks first, the background fades after a
        // 0.3 s delay, and the object is destroyed when that fade completes.
        insideRect.transform.DOScale(0, tweenDuration).SetEase(Ease.InBack);
        bgrImage.DOColor(new Color(bgrImage.color.r, bgrImage.color.g, bgrImage.color.b, 0), tweenDuration).SetDelay(tweenDuration).OnComplete(onHideComplete);
    }

	// hide dialog complete
    void onHideComplete()
    {
        Destroy(this.gameObject);
    }
}
