/*
 * Shows a settings panel for auto dice roll, language and board choice. showClass syncs the
 * controls with Common and scrolls the board strip to the player's selection. When the socket is
 * connected, it also asks the server which boards are owned, and onGetBoardsResponse then lays a
 * lock item over each board the reply marks unowned. Choices go into Common and UserData as soon
 * as they are made, so closing only has to revert an unowned board selection.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class SettingsDialog : MonoBehaviour
{
	public static SettingsDialog m_instance;

	public Image bgrImage;
	public RectTransform insideRect;
    public RectTransform cancelButtonRect;
    public RectTransform boardContent;
    public Text langText;

    public BoardLockItem boardLockItemPrefab;

	private float tweenDuration = 0.3f;
	
	private bool isHiding;

	private static SettingsDialog getInstance() {
		if (m_instance == null) {
			m_instance = Instantiate(PrefabsCache.instance.settingsDialogPrefab);
			m_instance.name = "SettingsDialog";
			GameObject go = GameObject.Find ("Canvas");
			m_instance.transform.SetParent (go.transform);
			m_instance.transform.SetAsLastSibling();
            m_instance.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0f, 0f);
            m_instance.GetComponent<RectTransform>().sizeDelta = new Vector2 (0f, 0f);
			m_instance.transform.localScale = new Vector3 (1f, 1f, 1f);
			Lang.executeHierarchy (m_instance.transform);
		}
		return m_instance;
	}

	public static SettingsDialog show() {
        if (m_instance != null)
            m_instance = null;
		return getInstance().showClass();
	}

	public SettingsDialog showClass() {
        // The switch is found by object name in the scene, so an object called
        // SwitchButtonAutoDice must exist when this runs.
        GameObject.Find("SwitchButtonAutoDice").GetComponent<SwitchButton>().isOn = Common.isAutoDiceRoll;
        
        if (Common.selectedLang == "en")
            langText.text = "English";
        else
            langText.text = "Türkçe";
        
        Lang.executeHierarchy(transform);

		isHiding = false;
        
        // A step of 0 only clamps the saved board index into range and scrolls the strip to it.
        onSlideBoardClick(0);

		bgrImage.color = new Color(bgrImage.color.r, bgrImage.color.g, bgrImage.color.b, 0);
		bgrImage.DOColor(new Color(bgrImage.color.r, bgrImage.color.g, bgrImage.color.b, 1), tweenDuration);

        insideRect.transform.localScale = Vector3.zero;
        insideRect.transform.DOScale(1, tweenDuration).SetEase(Ease.OutBounce).SetDelay(tweenDuration);

        cancelButtonRect.transform.localScale = Vector3.zero;
        cancelButtonRect.transform.DOScale(1, tweenDuration).SetEase(Ease.OutBounce).SetDelay(tweenDuration);
        
        if (SocketNode.isConnected())
            refreshOwnedBoards();
        else {
            Common.ownedBoards = null;
            for (int i = 0; i < Common.ownedBoards.list.Count; i++) {
                if (!Common.ownedBoards.list[i].b) {
                    BoardLockItem boardLockItem = Instantiate(boardLockItemPrefab);
                    boardLockItem.transform.SetParent(boardContent.GetChild(i));
                    boardLockItem.transform.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0f, -50f);
                    boardLockItem.transform.GetComponent<RectTransform> ().sizeDelta = new Vector2 (200f, 200f);
                    boardLockItem.transform.localScale = new Vector3 (1f, 1f, 1f);
                    boardLockItem.init(i);
                }
            }
            Lang.executeHierarchy(transform);
        }
        return this;
    }

    public void refreshOwnedBoards() {
        ActivityIndicator.show();
        SocketNode.addListener("getBoardsResponse", onGetBoardsResponse);
        
        JSONObject message = new JSONObject(JSONObject.Type.OBJECT);
        SocketNode.emit("getBoards", message);
    }

    public void onGetBoardsResponse(JSONObject msg) {
        // Removing the listener first means only this response is handled; a later refresh
        // registers the listener again.
        SocketNode.removeListener("getBoardsResponse");
        // The boards field arrives as a JSON string and is parsed into its own object. Each list
        // entry is a boolean owned flag, indexed like the children of boardContent.
        Common.ownedBoards = new JSONObject(msg.GetField("boards").str);

        for (int i = 0; i < Common.ownedBoards.list.Count; i++) {
            if (!Common.ownedBoards.list[i].b) {
                BoardLockItem boardLockItem = Instantiate(boardLockItemPrefab);
                // The lock for entry i goes under the i-th child, so the reply must not list more
                // boards than boardContent has children.
                boardLockItem.transform.SetParent(boardContent.GetChild(i));
                boardLockItem.transform.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0f, -50f);
                boardLockItem.transform.GetComponent<RectTransform>().sizeDelta = new Vector2 (200f, 200f);
                boardLockItem.transform.localScale = new Vector3 (1f, 1f, 1f);
                boardLockItem.init(i);
            }
        }
        Lang.executeHierarchy(transform);
        ActivityIndicator.hide();
    }
    
    public void onSlideBoardClick(int _value) {
        // Clamp keeps the index within the children. With 4 boards, index 3 plus 1 stays 3, and
        // index 0 minus 1 stays 0.
        UserData.player.selectedBoard = Mathf.Clamp(UserData.player.selectedBoard + _value, 0, boardContent.childCount - 1);

        // The strip moves left by 768 per board, so board 2 sits at x = -1536.
        boardContent.DOAnchorPos(new Vector2(UserData.player.selectedBoard * -768, 0), tweenDuration);
    }
    
    public void onSelectLanguageClick() {
        // Any value other than "en" switches to English, so the toggle only ever lands on "en" or
        // "tr".
        if (Common.selectedLang == "en") {
            Common.selectedLang = "tr";
            langText.text = "Türkçe";
        } else {
            Common.selectedLang = "en";
            langText.text = "English";
        }
        StartMenu.instance.profilePage.show(SocketNode.isConnected());
        Lang.executeHierarchy(transform);
    }
    
    public void onAutoDiceSwitchClicked(SwitchButton _switchButton) {
        Common.isAutoDiceRoll = _switchButton.isOn;
    }
    
	public void cancelClicked() {
		if (isHiding)
			return;

        // Leaving with an unowned board selected falls back to board 0. This reads
        // Common.ownedBoards, so it must be filled by then.
        if (!Common.ownedBoards.list[UserData.player.selectedBoard].b)
            UserData.player.selectedBoard = 0;
        hideClass();
	}

	private void hideClass() {
		isHiding = true;

		insideRect.transform.DOScale(0, tweenDuration).SetEase(Ease.InBack);
        cancelButtonRect.transform.DOScale(0, tweenDuration).SetEase(Ease.InBack);

        // The background fade starts after the panel has shrunk, so the object is destroyed about
        // 0.6 s after closing begins.
        bgrImage.DOColor(new Color(bgrImage.color.r, bgrImage.color.g, bgrImage.color.b, 0), tweenDuration).SetDelay(tweenDuration).OnComplete(onHideComplete);
	}

	private void onHideComplete() {
		Destroy(gameObject);
	}
}
