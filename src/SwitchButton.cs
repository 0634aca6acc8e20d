/*
 * Animates a two-state toggle. Every assignment to isOn moves the background and knob with 0.3
 * second tweens, and Start applies the initial on state.
 */
using UnityEngine;
using DG.Tweening;

public class SwitchButton : MonoBehaviour {

    public bool isOn {
        get { return m_isOn; }
        set { m_isOn = value; setState(); }
    }
    private bool m_isOn = true;

    public RectTransform indicatorBgr;
    public RectTransform indicator;

    public Tweener switchTweener;

    void Start() {
        setState();
    }

    public void onButtonClick() {
        isOn = !isOn;
        setState();
    }

    private float tweenDuration = 0.3f;
    private void setState() {
        // On puts the background at x 0 and the knob at -55; off slides them to 148.5 and 55.
        if (isOn) {
            indicatorBgr.DOAnchorPos(new Vector2(0f, 0f), tweenDuration);
            indicator.DOAnchorPos(new Vector2(-55f, 0f), tweenDuration);
        } else {
            indicatorBgr.DOAnchorPos(new Vector2(148.5f, 0f), tweenDuration);
            indicator.DOAnchorPos(new Vector2(55f, 0f), tweenDuration);
        }
    }
}
