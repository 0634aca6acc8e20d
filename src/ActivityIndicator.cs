/*
 * Shows a modal busy overlay: a lazily created singleton under the scene's Canvas fades in a
 * half-black background and a spinning indicator, then fades both out and destroys itself. Once
 * shown, a 5-second timer tween must finish before a mouse press can dismiss it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using DG.Tweening.Core;
using DG;

public class ActivityIndicator : MonoBehaviour {

	private static ActivityIndicator m_instance;

	public Image bgrImage;
	public RectTransform indicatorRect;

	private bool hasStarted;
	private bool canExit;

	private float timer;
	private float tweenDuration = 0.3f;
	private Tweener timerTweener;

	/// <summary>
	/// Unity's overloaded bool check treats a destroyed instance as missing, so after
	/// onHideComplete the next call builds a fresh overlay stretched over the Canvas.
	/// </summary>
	private static ActivityIndicator getInstance() {		
		if (!m_instance) {
			m_instance = Instantiate (PrefabsCache.instance.activityIndicatorPrefab);
			m_instance.name = "ActivityIndicator";

			GameObject _canvas = GameObject.Find ("Canvas");
			m_instance.transform.SetParent (_canvas.transform);
			m_instance.transform.SetAsLastSibling ();		
			m_instance.GetComponent<RectTransform>().anchoredPosition = new Vector2 (0,0);
			m_instance.GetComponent<RectTransform>().sizeDelta = new Vector2 (0,0);
			m_instance.transform.localScale = new Vector3 (1, 1, 1);
		}
		return m_instance;
	}

	public static void show() {
		getInstance ().showClass ();
	}

	/// <summary>
	/// If no overlay exists, hide first creates one, which then fades out and is destroyed.
	/// </summary>
	public static void hide() {
		getInstance ().hideClass ();
	}	

	public void showClass() {		
		// Calls made while the overlay is already shown are ignored; hasStarted is never reset
		// because the object is destroyed on hide.
		if (!hasStarted) {
			hasStarted = true;
			bgrImage.color = new Color (0, 0, 0, 0);
			bgrImage.DOColor (new Color (0, 0, 0, 0.5f), tweenDuration);

			indicatorRect.GetComponent<Image> ().color = new Color (1, 1, 1, 0);
			indicatorRect.GetComponent<Image> ().DOColor (new Color (1, 1, 1, 1), tweenDuration);		
			timer = 0;
			timerTweener = DOTween.To (() => timer, value => timer = value, 5 , 5).SetEase(Ease.Linear).OnComplete(onTimerTweenComplete);
		}
	}

	private void onTimerTweenComplete () {
		canExit = true;
	}

	private void Update() {
		if (Input.GetMouseButton (0)) {
			if (canExit) {
				hideClass ();
			}
		}
		indicatorRect.Rotate(-Vector3.forward*Time.deltaTime * 100);
	}

	private void hideClass() {
		bgrImage.DOColor (new Color (0, 0, 0, 0), tweenDuration);
		indicatorRect.GetComponent<Image> ().DOColor (new Color (1, 1, 1, 0), tweenDuration).OnComplete(onHideComplete);
	}

	private void onHideComplete() {
		if (timerTweener != null) {
			timerTweener.Kill ();
		}
		Destroy (gameObject);
	}
}
