/*
 * Plays two logo screens in turn and then moves to MenuScene through SceneTransition, unless a tap
 * skips ahead. Each screen fades in its background, bounces its image from scale 0 to 1, then
 * grows it to 1.05 over 3 s, so the full run takes about 8 s. mainTweener holds the running tween
 * so that each step, and the skip, can kill it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class Splash : MonoBehaviour {

	public RectTransform evderelBgr;
	public RectTransform evderel;

	public Image beldavikBgr;
	public RectTransform beldavikImage;

	private float tweenDuration = .5f;
	private float tweenStayDuration = 3f;

	private Tweener mainTweener;
	private int phase;

	/// <summary>
	/// Returning IEnumerator lets Unity run Start as a coroutine, so each wait pauses the sequence
	/// without blocking frames.
	/// </summary>
	private IEnumerator Start () {
		evderel.transform.localScale = Vector3.zero;
		mainTweener = evderelBgr.GetComponent<Image> ().DOFade (1, tweenDuration).SetEase (Ease.Linear);
		yield return new WaitForSeconds (tweenDuration);

		mainTweener.Kill ();
		mainTweener = evderel.transform.DOScale (1, tweenDuration).SetEase (Ease.OutBounce);
		yield return new WaitForSeconds (tweenDuration);

		mainTweener.Kill ();
		mainTweener = evderel.transform.DOScale (1.05f, tweenStayDuration).SetEase (Ease.Linear);
		yield return new WaitForSeconds (tweenStayDuration);

		mainTweener.Kill ();
		evderel.GetComponent<Image> ().DOFade (0, tweenDuration).SetEase (Ease.Linear);
		evderelBgr.GetComponent<Image> ().DOFade (0, tweenDuration).SetEase (Ease.Linear);

		beldavikBgr.gameObject.SetActive (true);
		beldavikImage.gameObject.SetActive (true);
		beldavikImage.transform.localScale = Vector3.zero;
		mainTweener = beldavikBgr.DOFade (1, tweenDuration).SetEase (Ease.Linear);
		yield return new WaitForSeconds (tweenDuration);

		mainTweener.Kill ();
		mainTweener = beldavikImage.transform.DOScale (1, tweenDuration).SetEase (Ease.OutBounce);
		yield return new WaitForSeconds (tweenDuration);

		mainTweener.Kill ();
		mainTweener = beldavikImage.transform.DOScale (1.05f, tweenStayDuration).SetEase (Ease.Linear);
		yield return new WaitForSeconds (tweenStayDuration);

		SceneTransition.loadScene ("MenuScene");
	}

	private void Update () {
		if (Input.GetMouseButtonDown (0) && phase == 0) {
			// phase becomes 1 on the first press, so later presses do nothing. Stopping the
			// coroutine keeps it from loading the scene a second time.
			phase = 1;
			StopAllCoroutines ();
			if (mainTweener != null)
				mainTweener.Kill ();
			SceneTransition.loadScene ("MenuScene");
		}
	}
}
