/*
 * Pops up a level picker, lets the caller subscribe a level callback, and plays a shrink animation
 * before reporting the choice. show builds a fresh dialog each time, and onOkSelected returns the
 * same instance so the two calls can be chained. The callback runs only from onHideComplete, and
 * only when a level choice closed the dialog rather than cancel.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class SelectAIDialog : MonoBehaviour
{
	public static SelectAIDialog m_instance;

	public Image bgrImage;
	public RectTransform insideRect;

	private float tweenDuration = 0.3f;

	private int selectedLevel;
	private bool isHiding;

	private bool isOkSelected;
	public delegate void OkResultAction(int _level);
	private event OkResultAction OnOkResultAction;

	private static SelectAIDialog getInstance() {
		if (m_instance == null) {
			m_instance = Instantiate(PrefabsCache.instance.selectAIDialogPrefab);
			m_instance.name = "SelectAIDialog";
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

	public static SelectAIDialog show() {
		if (m_instance != null)
			m_instance = null;
		return getInstance().showClass();
	}

	public SelectAIDialog onOkSelected(OkResultAction _action) {
		OnOkResultAction += _action;
		return this;
	}

	public SelectAIDialog showClass() {
		isHiding = false;

		bgrImage.color = new Color(0, 0, 0, 0);
		bgrImage.DOColor(new Color(0, 0, 0, .5f), tweenDuration);

		insideRect.transform.localScale = Vector3.zero;
		insideRect.transform.DOScale(1, tweenDuration).SetEase(Ease.OutBounce);

		return this;
	}

	public void onLevelSelect(int _level) {
		// isHiding is set once closing starts, so taps during the close animation are ignored.
		if (isHiding)
			return;

		// Levels above 2 need a connected player with at least one credit. For example, level 3
		// with 0 credits opens the shop prompt and leaves this dialog open, while any level of 2
		// or below closes it at once.
		if (_level > 2) {
			if (UserData.player.connected) {
                if (UserData.player.credits <= 0) {
                    MessageDialog.show("YOU_HAVE_NOT_ENOUGH_CREDITS", "BUY", "CANCEL", "WARNING", true).onOkSelected(onShopConfirmed);
                } else {
                    selectedLevel = _level;
                    isOkSelected = true;
                    hideClass();
                }
            } else
                MessageDialog.show("FIRST_YOU_NEED_TO_LOGIN", "YES", "NO", "WARNING", true).onOkSelected(StartMenu.instance.onYouNeedToLoginConfirmed);
		} else {
            selectedLevel = _level;
            isOkSelected = true;
            hideClass();
		}
	}

    private void onShopConfirmed() {
        ShopDialog.show();
    }
    
	public void cancelClicked() {
		if (isHiding)
			return;

		isOkSelected = false;
		hideClass();
	}

	private void hideClass() {
		isHiding = true;
		
		bgrImage.DOColor(new Color(0, 0, 0, 0), tweenDuration);

		insideRect.transform.DOScale(0, tweenDuration).SetEase(Ease.InBack).OnComplete (onHideComplete);
	}

	private void onHideComplete() {
		if (isOkSelected)
			if (OnOkResultAction != null)
				OnOkResultAction(selectedLevel);

		// The event is cleared before Destroy, so handlers fire at most once per dialog.
		OnOkResultAction = null;
		Destroy(gameObject);
	}
}
