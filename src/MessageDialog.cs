/*
 * Shows a modal message with an optional title, OK button and cancel button, and passes the user's
 * choice to callbacks. The static show builds a new dialog from the cached prefab under the scene
 * object named "Canvas". It then calls showClass, which fills the texts and tweens the dialog in,
 * and returns the dialog so callers can chain onOkSelected and onCancelSelected. If the OK text is
 * empty, a five-second progress bar replaces the OK button and presses OK when it finishes. Either
 * button runs hideClass, which tweens out, fires the matching event, clears both events and
 * destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MessageDialog : MonoBehaviour
{
	public delegate void						OkResultAction();
	public delegate void						CancelResultAction();

	/// <summary>
	/// Points to the most recently created dialog; show resets it before every call, so it does not
	/// limit the game to one dialog.
	/// </summary>
	public static MessageDialog					m_instance;
	public Image								bgrImage;
	public RectTransform 						insideRect;
	public Text									messageText;
	public Text									titleText;
	public Text									okText;
	public Text									cancelText;
	public RectTransform						progressBarRect;
	private bool 								isHiding;
	private bool 								isOkSelected;
	private float 								tweenDuration = 0.3f;
	private event OkResultAction 				OnOkResultAction;
	private event CancelResultAction 			OnCancelResultAction;

	private static MessageDialog getInstance()
	{
		if (!m_instance)
		{
			m_instance = GameObject.Instantiate(PrefabsCache.instance.messageDialogPrefab);
			m_instance.name = "MessageDialog";
			GameObject _canvas = GameObject.Find("Canvas");
			m_instance.transform.SetParent (_canvas.transform);
			m_instance.transform.SetAsLastSibling ();
			m_instance.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0,0);
			m_instance.GetComponent<RectTransform> ().sizeDelta = new Vector2 (0,0);
			m_instance.transform.localScale = new Vector3 (1,1,1);
		}
		return m_instance;
	}

	public static MessageDialog show(string _msgText, string _okText, string _cancelText = "", string _titleText = "", bool _autoLang = true)
	{
		// Clearing the reference makes getInstance always instantiate a new dialog, even while an
		// earlier one is on screen; the earlier one still hides and destroys itself on its own.
		if (m_instance != null) {	m_instance = null;	}
		return getInstance ().showClass (_msgText, _okText, _cancelText, _titleText, _autoLang);
	}

	public MessageDialog onOkSelected(OkResultAction _action)
	{
		OnOkResultAction += _action;
		return this;
	}

	public MessageDialog onCancelSelected(CancelResultAction _action)
	{
		OnCancelResultAction += _action;
		return this;
	}

	public MessageDialog showClass(string _msgText, string _okText, string _cancelText = "", string _titleText = "", bool _autoLang = true)
	{
		isHiding = false;
		if (_autoLang)
		{
			messageText.text = Lang.getText(_msgText);
			okText.text = Lang.getText(_okText);
			cancelText.text = Lang.getText(_cancelText);
			titleText.text = Lang.getText(_titleText);
		}
		else
		{
			messageText.text = _msgText;
			okText.text = _okText;
			cancelText.text = _cancelText;
			titleText.text = _titleText;
		}

		// The test uses the raw argument, not the localized text, so an empty _okText hides OK
		// even when _autoLang is true.
		if (_okText == string.Empty)
		{
			okText.transform.parent.gameObject.SetActive(false);
			progressBarRect.gameObject.SetActive(true);

			// Grows the bar linearly to 1000x120 over 5 seconds, then calls okClicked, which does
			// nothing if the user already cancelled.
			progressBarRect.DOSizeDelta(new Vector2(1000, 120), 5f).SetEase(Ease.Linear).OnComplete(onProgressComplete);
		}

		if (_cancelText == string.Empty)
		{
			cancelText.transform.parent.gameObject.SetActive(false);
		}

		if (_titleText == string.Empty)
		{
			titleText.transform.parent.gameObject.SetActive(false);
			// Without a title, the message panel's top-right offset becomes -32,-32 so the panel
			// takes over the title's space.
			messageText.transform.parent.GetComponent<RectTransform>().offsetMax = new Vector2(-32, -32);
		}

		bgrImage.color = new Color(0, 0, 0, 0);
		bgrImage.DOColor(new Color(0, 0, 0, 0.5f), tweenDuration);
		insideRect.transform.localScale = Vector3.zero;
		insideRect.transform.DOScale (1, tweenDuration).SetEase(Ease.OutBack);
		return this;
	}

	private void onProgressComplete()
	{
		okClicked();
	}

	public void okClicked()
	{
		// The first press wins; any later press, or the progress bar finishing, is ignored while
		// the hide tween runs.
		if (isHiding)	{	return;	}
		isOkSelected = true;
		hideClass ();
	}

	public void cancelClicked()
	{
		if (isHiding)	{	return;	}
		isOkSelected = false;
		hideClass ();
	}

	private void hideClass()
	{
		isHiding = true;
		bgrImage.DOColor(new Color(0, 0, 0, 0), tweenDuration);
		insideRect.transform.DOScale (0, tweenDuration).SetEase(Ease.InBack).OnComplete (onHideComplete);
	}

	private void onHideComplete()
	{
		// Only the event matching the chosen button runs, and only after the scale-out tween has
		// finished.
		if (isOkSelected)
		{
			if (OnOkResultAction != null)		{	OnOkResultAction();	}
		}
		else
		{
			if (OnCancelResultAction != null)	{	OnCancelResultAction();	}
		}
		OnOkResultAction = null;
		OnCancelResultAction = null;

		Destroy (gameObject);
	}
}
