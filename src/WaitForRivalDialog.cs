/*
 * Runs the online matchmaking popup. Each show builds a fresh dialog, registers three socket
 * listeners and emits iAmWaiting with the Facebook preference and chosen board. A
 * matchUserResponse fills UserData.rival, reveals the rival and marks the match as accepted, after
 * which cancelling does nothing. matchStartResponse assigns colours and closes the dialog. Closing
 * removes the listeners and scales the panel out, and the registered ok callback runs before the
 * object is destroyed only if a match was accepted.
 */
using UnityEngine;
using DG.Tweening;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class WaitForRivalDialog : MonoBehaviour {

    public delegate void OkResultAction();

    public static WaitForRivalDialog m_instance;

    private static WaitForRivalDialog getInstance() {
        if (!m_instance) {
            m_instance = Instantiate(PrefabsCache.instance.waitForRivalDialogPrefab);
            m_instance.name = "WaitForRivalDialog";
            GameObject _canvas = GameObject.Find("Canvas");
            m_instance.transform.SetParent(_canvas.transform);
            m_instance.transform.SetAsLastSibling();
            m_instance.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            m_instance.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
            m_instance.transform.localScale = new Vector3(1, 1, 1);
            Lang.executeHierarchy(m_instance.transform);
        }
        return m_instance;
    }

    public static WaitForRivalDialog show() {
        // Clearing the static reference makes getInstance instantiate a new dialog on every call
        // rather than reuse an existing one.
        if(m_instance != null) m_instance = null;
        return getInstance().showClass();
        
     }

    public Image bgrImage;
    public RectTransform insideRect;
    public RectTransform startProgress;

    public RawImage playerRawImage;
    public Text playerText;

    public RawImage rivalRawImage;
    public Text rivalText;

    public RectTransform rivalIndicatorRect;

    Tweener startProgressTweener;

    bool isHiding;
    bool isOkSelected;

    private float tweenDuration = 0.3f;

    public WaitForRivalDialog showClass() {

        isHiding = false;

        playerRawImage.texture = UserData.player.profileImage;
        playerText.text = UserData.player.username;
        startProgress.sizeDelta = new Vector2(0f, 120f);
        rivalRawImage.transform.parent.localScale = Vector3.zero;
        rivalText.text = Lang.getText("WAITING");

        SocketNode.addListener("matchUserResponse", onMatchUserResponse);
        SocketNode.addListener("matchCancelResponse", onMatchCancelResponse);
        SocketNode.addListener("matchStartResponse", onMatchStartResponse);
        JSONObject _msg = new JSONObject(JSONObject.Type.OBJECT);
        _msg.AddField("firstFacebook", Common.isMatchFacebook);
        _msg.AddField("selectedBoard", UserData.player.selectedBoard);
        SocketNode.emit("iAmWaiting", _msg);

		bgrImage.color = new Color(0, 0, 0, 0);
		bgrImage.DOColor(new Color(0, 0, 0, 0.5f), tweenDuration);
		insideRect.transform.localScale = Vector3.zero;
        insideRect.DOScale(1, tweenDuration).SetEase(Ease.OutBack);

        return this;
    }

    private void onMatchUserResponse(JSONObject _msg) {
        UserData.rival.id = _msg.GetField("id").i;
        UserData.rival.avatarId = _msg.GetField("avatar").i;
        UserData.rival.username = _msg.GetField("username").str;
        UserData.rival.selectedBoard = _msg.GetField("selectedBoard").i;
        UserData.rival.fbid = _msg.GetField("fbid").str;
        rivalText.text = UserData.rival.username;

        if(UserData.rival.fbid == string.Empty) {
            // Avatar ids are used as 1-based indexes into avatarTextures, so id 1 picks element 0;
            // a non-empty fbid loads the picture asynchronously instead.
            UserData.rival.profileImage = PrefabsCache.instance.avatarTextures[UserData.rival.avatarId - 1];
            rivalRawImage.texture = UserData.rival.profileImage;
        } else {
            FacebookUtils.instance.getProfileImage(UserData.rival.fbid, onRivalFacebookProfileImageLoaded);
        }

        showRival(true);
        // From here cancelClicked returns at once, and closing the dialog will fire the ok
        // callback.
        isOkSelected = true;        
    }

    private void onRivalFacebookProfileImageLoaded(Texture2D _texture2d, string _params) {
        UserData.rival.profileImage = _texture2d;
        rivalRawImage.texture = UserData.rival.profileImage;
    }

    private void onMatchCancelResponse(JSONObject _msg) {
        // Clearing the flag lets cancelClicked proceed even if a rival had already been matched.
        isOkSelected = false;
        cancelClicked();
    }

    private void onMatchStartResponse(JSONObject _msg) {
        UserData.rival.type = _msg.GetField("type").i;
        // The message carries the rival's colour and the player takes the other one, so a rival
        // type of Table.WHITE makes the player Table.BLACK.
        UserData.player.type = _msg.GetField("type").i == Table.WHITE ? Table.BLACK : Table.WHITE;
        if (isHiding) return;
        hideClass();
    }

    private void showRival(bool _state) {
        if(_state) {
            rivalRawImage.transform.parent.DOScale(1f, tweenDuration).SetEase(Ease.OutBack);
            // The start bar widens linearly from 0 to 1000 over 5 seconds while the spinning
            // waiting indicator shrinks away.
            startProgressTweener = startProgress.DOSizeDelta(new Vector2(1000f, 120f), 5f).SetEase(Ease.Linear).OnComplete(onStartProgressComplete);
            rivalIndicatorRect.DOScale(0f, tweenDuration).SetEase(Ease.InBack);
        } else {
            rivalRawImage.transform.parent.DOScale(0f, tweenDuration).SetEase(Ease.InBack);
            startProgress.DOSizeDelta(new Vector2(0f, 120f), tweenDuration).SetEase(Ease.InBack);
            rivalIndicatorRect.DOScale(1f, tweenDuration).SetEase(Ease.OutBack);
        }
    }

    private void onStartProgressComplete() {
    }

    private void Update() {
        // Turns the waiting indicator 100 degrees per second, clockwise since the z step is
        // negative.
        rivalIndicatorRect.Rotate(new Vector3(0, 0, -Time.deltaTime * 100));
    }

    public void cancelClicked() {
        if (isOkSelected) return;
        UserData.resetRival();
        JSONObject _msg = new JSONObject(JSONObject.Type.OBJECT);
        SocketNode.emit("cancelWaiting", _msg);
        // The cancelWaiting message is sent even when the dialog is already closing; only the hide
        // animation is skipped.
        if (isHiding) return;
        isOkSelected = false;
        hideClass();
    }

    private void hideClass() {

        // Listeners are removed first so a late server reply cannot reach a dialog that is about
        // to be destroyed.
        SocketNode.removeListener("matchUserResponse");
        SocketNode.removeListener("matchCancelResponse");
        SocketNode.removeListener("matchStartResponse");

        isHiding = true;

        bgrImage.DOColor(new Color(0, 0, 0, 0), tweenDuration);
        insideRect.DOScale(0f, tweenDuration).SetEase(Ease.InBack).OnComplete(onHideComplete);
    }

    private void onHideComplete() {
        // The callback runs at most once per dialog because it is cleared right after and the
        // object is destroyed.
        if(isOkSelected && OnOkResultAction != null) OnOkResultAction();
        OnOkResultAction = null;
        Destroy(gameObject);        
    }

    private event OkResultAction OnOkResultAction;
    /// <summary>
    /// Returns this so a caller can chain it onto show, as StartMenu does with
    /// onOnlineMatchSelected.
    /// </summary>
    public WaitForRivalDialog onOkSelected(OkResultAction _action) {
        OnOkResultAction += _action;
        return this;
    }
}
