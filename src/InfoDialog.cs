/*
 * Shows a scrollable info panel in Turkish or English, depending on Lang.suffix. show clears the
 * stored instance, so every call builds a new dialog. The background fades in first, then the
 * panel and close button pop in after one tween duration; closing runs the reverse and destroys
 * the object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using DG.Tweening.Core;
using DG;

public class InfoDialog : MonoBehaviour {

	public static InfoDialog m_instance;

	public Image bgrImage;
	public RectTransform insideRect;
	public RectTransform cancelButtonRect;
	public GameObject textTR;
	public GameObject textEN;
	public ScrollRect scrollRect;

	private bool isHiding;

	private float tweenDuration = 0.3f;

	private static InfoDialog getInstance() {		
		if (!m_instance) {
			m_instance = Instantiate (PrefabsCache.instance.infoDialogPrefab);
			m_instance.name = "InfoDialog";
	
			GameObject _canvas = GameObject.Find ("Canvas");
			m_instance.transform.SetParent (_canvas.transform);
			m_instance.transform.SetAsLastSibling ();		
			m_instance.GetComponent<RectTransform>().anchoredPosition = new Vector2 (0,0);
			m_instance.GetComponent<RectTransform>().sizeDelta = new Vector2 (0,0);
			m_instance.transform.localScale = new Vector3 (1, 1, 1);	

			// Localization is applied once, right after creation.
			Lang.executeHierarchy (m_instance.transform);
		}
		return m_instance;
	}

	public static InfoDialog show() {
		if (m_instance != null) {
			m_instance = null;		
		}
		return getInstance ().showClass ();
	}

	public InfoDialog showClass() {
		// Only the other language's text is disabled; the matching one keeps its prefab state.
		if (Lang.suffix == "tr") {
			textEN.SetActive (false);
		} else {
			textTR.SetActive (false);
		}
		scrollRect.verticalNormalizedPosition = 500;
		isHiding = false;
		bgrImage.color = new Color (bgrImage.color.r, bgrImage.color.g, bgrImage.color.b, 0);
		bgrImage.DOColor (new Color (bgrImage.color.r, bgrImage.color.g, bgrImage.color.b, 1), tweenDuration);

		insideRect.transform.localScale = Vector3.zero;
		insideRect.DOScale (1, tweenDuration).SetEase (Ease.OutBack).SetDelay(tweenDuration);

		cancelButtonRect.transform.localScale = Vector3.zero;
		cancelButtonRect.DOScale (1, tweenDuration).SetEase (Ease.OutBack).SetDelay(tweenDuration);
		return this;
	}

	public void cancelClicked() {
		// Repeated clicks while the close animation runs are ignored.
		if (isHiding) {
			return;		
		}
		hideClass ();
	}	

	private void hideClass() {
		isHiding = true;
		insideRect.DOScale (0, tweenDuration).SetEase (Ease.InBack);
		cancelButtonRect.DOScale (0, tweenDuration).SetEase (Ease.InBack);
		// The background fade waits for the scale-out, so destruction follows after about two
		// tween durations.
		bgrImage.DOColor (new Color (bgrImage.color.r, bgrImage.color.g, bgrImage.color.b, 0), tweenDuration).SetDelay(tweenDuration).OnComplete (onHideComplete);		
	}

	private void onHideComplete() {
		Destroy (gameObject);
	}
}
