/*
 * Displays the weekly ranking popup. On show it fades in a background, scales in the panel and
 * cancel button after a 0.3 second delay, and asks the server for up to 100 entries. The reply
 * replaces the list rows and resizes the scroll content. Cancelling reverses the animations and
 * destroys the dialog.
 */
using UnityEngine;
using DG.Tweening;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class WeeklyDialog : MonoBehaviour {

    public static WeeklyDialog m_instance;

    private static WeeklyDialog getInstance() {
        if (!m_instance) {
            m_instance = Instantiate(PrefabsCache.instance.weeklyDialogPrefab);
            m_instance.name = "WeeklyDialog";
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

    public static WeeklyDialog show() {
        // Each call creates a new dialog because the static reference is cleared first.
        if (m_instance != null) m_instance = null;
        return getInstance().showClass();
     }

    public Image bgrImage;
    public RectTransform insideRect;
    public RectTransform cancelButtonRect;

    public RectTransform weeklyRoot;
    public WeeklyItem weeklyItemPrefab;

    private bool isHiding;

    private float tweenDuration = 0.3f;

    public WeeklyDialog showClass() {

        isHiding = false;

        bgrImage.color = new Color(bgrImage.color.r, bgrImage.color.g, bgrImage.color.b, 0f);
        bgrImage.DOColor(new Color(bgrImage.color.r, bgrImage.color.g, bgrImage.color.b, 1f), tweenDuration);
        insideRect.transform.localScale = Vector3.zero;
        insideRect.DOScale(1, tweenDuration).SetEase(Ease.OutBack).SetDelay(tweenDuration);
        cancelButtonRect.transform.localScale = Vector3.zero;
        cancelButtonRect.DOScale(1, tweenDuration).SetEase(Ease.OutBack).SetDelay(tweenDuration);

        SocketNode.addListener("getWeekListResponse", onGetWeekListResponse);

        JSONObject _msg = new JSONObject(JSONObject.Type.OBJECT);
        _msg.AddField("limit", 100);
        SocketNode.emit("getWeekList", _msg);

        return this;
    }

    public void onGetWeekListResponse(JSONObject msg) {
        // Only the first reply is handled; the listener is removed before rebuilding.
        SocketNode.removeListener("getWeekListResponse");

        for(int i = 0; i < weeklyRoot.childCount; i++) {
            Destroy(weeklyRoot.GetChild(i).gameObject);
        }

        // Destroy is deferred until the end of the frame, so the old rows are detached immediately
        // to keep them out of the rebuilt list.
        weeklyRoot.DetachChildren();

        int j = 0;
        for(int i = 0; i < msg.Count; i++) {
            WeeklyItem _weeklyItem = Instantiate(weeklyItemPrefab);
            _weeklyItem.transform.SetParent(weeklyRoot);
            // Rows are 80 units tall and placed every 100 units downward, so row index 3 sits at y
            // = -300 and shows rank 4.
            _weeklyItem.rect.anchoredPosition = new Vector2(0f, 0 - j * 100f);
            _weeklyItem.rect.sizeDelta = new Vector2(1920f, 80f);
            _weeklyItem.rect.localScale = new Vector3(1f, 1f, 1f);
            _weeklyItem.init(j + 1, msg[i].GetField("username").str, msg[i].GetField("fbid").str, msg[i].GetField("week_xp").i, msg[i].GetField("avatar").i);
            j++;
        }

        // Content height follows the row count; 25 entries give a height of 2500, so the scroll
        // area fits the list.
        weeklyRoot.sizeDelta = new Vector2(weeklyRoot.sizeDelta.x, j * 100);
    }

    public void cancelClicked() {
        if (isHiding) return;
        hideClass();
    }

    private void hideClass() {
        isHiding = true;
        // Removing the listener here stops a reply that arrives after cancelling from rebuilding
        // rows on a dialog being torn down.
        SocketNode.removeListener("getWeekListResponse");

        insideRect.DOScale(0f, tweenDuration).SetEase(Ease.InBack);
        cancelButtonRect.DOScale(0f, tweenDuration).SetEase(Ease.InBack);
        // The background fades only after the panel and button have scaled out, and its completion
        // destroys the dialog.
        bgrImage.DOColor(new Color(bgrImage.color.r, bgrImage.color.g, bgrImage.color.b, 0f), tweenDuration).SetDelay(tweenDuration).OnComplete(onHideComplete);
    }

    private void onHideComplete() {

        Destroy(gameObject);
    }
}
