/*
 * Shows a short warning that dismisses itself. show creates a fresh dialog under the Canvas, sets
 * its text through Lang.getText and scales the panel in. A coroutine then waits the given duration
 * (4 seconds by default), scales the panel out over 0.3 seconds and destroys the object, so the
 * caller never has to close it.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class WarningDialog : MonoBehaviour {

    public delegate void OkResultAction();

    public static WarningDialog m_instance;

    private static WarningDialog getInstance() {
        if (!m_instance) {
            m_instance = Instantiate(PrefabsCache.instance.warningDialogPrefab);
            m_instance.name = "WarningDialog";
            GameObject _canvas = GameObject.Find("Canvas");
            m_instance.transform.SetParent(_canvas.transform);
            m_instance.transform.SetAsLastSibling();
            m_instance.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            m_instance.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
            m_instance.transform.localScale = new Vector3(1, 1, 1);
        }
        return m_instance;
    }

    public static WarningDialog show(string _msgText, float _duration = 4f) {
        // Dropping the old reference means a second warning gets its own instance instead of
        // replacing the text of one already on screen.
        if (m_instance != null) m_instance = null;
        return getInstance().showClass(_msgText, _duration);
    }


    public RectTransform insideRect;

    public Text warningText;

    private float tweenDuration = 0.3f;

    public WarningDialog showClass(string _msgText, float _duration) {

        warningText.text = Lang.getText(_msgText);

        insideRect.transform.localScale = Vector3.zero;
        insideRect.DOScale(1, tweenDuration).SetEase(Ease.OutBack);

        // The wait starts when scaling in starts, so with the default a warning is fully gone
        // about 4.3 seconds after show.
        StartCoroutine(waitForDisappear(_duration));

        return this;
    }

    private IEnumerator waitForDisappear(float _duration) {
        yield return new WaitForSeconds(_duration);
        hideClass();
    }

    private void hideClass() {
        insideRect.DOScale(0f, tweenDuration).SetEase(Ease.InBack).OnComplete(onHideComplete);
    }

    private void onHideComplete() {
        Destroy(gameObject);
    }
}
