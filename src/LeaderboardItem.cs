/*
 * One leaderboard row: the rank followed by a period, the name, and the points formatted by
 * Common.addSeperator.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardItem : MonoBehaviour {

	public RectTransform rect;
	public Text noText;
	public Text nameText;
	public Text pointsText;

	public LeaderboardItem() {
	}

	public void init(int _no, string _name, int _points) {
		noText.text = _no + ".";
		nameText.text = _name;
		pointsText.text = Common.addSeperator (_points);
	}
}
