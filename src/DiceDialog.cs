/*
 * Shows the rolled dice for one turn and lets moves be undone. show builds the dice images,
 * playDice greys the die used by each move, recordMove pushes an UndoChecker, and onMoveBackClick
 * pops the newest one to restore the checker, the dice and, online, the server state. Apart from
 * show, the static wrappers return when no dialog exists, so they never create one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using DG.Tweening;
using DG.Tweening.Plugins.Options;
using DG.Tweening.Core;
using DG;

/// <summary>
/// A checker's position before a move, plus the double-move count at the time it was recorded, used
/// to undo that move.
/// </summary>
public class UndoChecker {

	public Checker checker;
	public int prevColoumnNo;
	public int prevRowNo;
	public int doubleMove; 

	public UndoChecker(Checker _checker, int _prevColoumnNo, int _prevRowNo) {
		checker = _checker;
		prevColoumnNo = _prevColoumnNo;
		prevRowNo = _prevRowNo;
	}
}

public class DiceDialog : MonoBehaviour {

	public static DiceDialog m_instance;

	public RectTransform insideRect;
	public GameObject backMoveButton;
	public Image[] diceUIPrefabs;

	public List<int> diceValues;
	public List<UndoChecker> undoCheckers;
	private int lastDice;

	private float tweenDuration = 0.3f;

	private static DiceDialog getInstance() {
		if (!m_instance) {
			m_instance = Instantiate (PrefabsCache.instance.diceDialogPrefab);
			m_instance.name = "DiceDialog";

			GameObject _canvas = GameObject.Find ("Canvas");
			m_instance.transform.SetParent (_canvas.transform);
			m_instance.transform.SetAsLastSibling ();		
			m_instance.GetComponent<RectTransform>().anchoredPosition = new Vector2 (0,0);
			m_instance.GetComponent<RectTransform>().sizeDelta = new Vector2 (0,0);
			m_instance.transform.localScale = new Vector3 (1, 1, 1);
		}
		return m_instance;
	}

	public static DiceDialog show(int _dice1, int _dice2, int _side) {
		return getInstance ().showClass (_dice1, _dice2, _side);
	}

	public static void playDice(int _diceNo) {
		if (m_instance == null) {
			return;
		}
		getInstance ().playDiceClass (_diceNo);
	}

	public static void hide() {
		if (m_instance == null) {
			return;
		}
		getInstance ().hideClass ();
	}

	public static void recordMove(UndoChecker _undoChecker) {
		if (m_instance == null) {
			return;
		}
		getInstance ().recordMoveClass (_undoChecker);
	}

	public DiceDialog showClass(int _dice1, int _dice2, int _side) {
		// Side 0 puts the dice on the left and keeps the undo button; any other side puts them on
		// the right and hides it.
		if (_side == 0) {
			insideRect.anchoredPosition = new Vector2 (-330, 0);
		} else {
			insideRect.anchoredPosition = new Vector2 (330, 0);
			backMoveButton.SetActive(false);
		}
		undoCheckers = new List<UndoChecker> ();
		diceValues = new List<int> ();
		// Doubles give four identical images at x = -200, -70, 60 and 190, so diceValues has four
		// entries, which later code uses to detect doubles. A die value of 0 adds no image, and
		// value v uses diceUIPrefabs[v-1].
		if (_dice1 == _dice2) {
			if (_dice1 > 0) {
				for (int i = 0; i < 4; i++) {
					Image _img = Instantiate (diceUIPrefabs [_dice1-1]);				
					_img.transform.SetParent (insideRect);
					_img.rectTransform.sizeDelta = new Vector2 (124, 134);
					_img.rectTransform.anchoredPosition = new Vector2 (-200 + (i*130), 0);
					_img.transform.localScale = Vector3.one;
					diceValues.Add (_dice1);
				}
			}
		} else {			
			if (_dice1 > 0) {
				Image _img1 = Instantiate (diceUIPrefabs [_dice1-1]);				
				_img1.transform.SetParent (insideRect);
				_img1.rectTransform.sizeDelta = new Vector2 (124, 134);
				_img1.rectTransform.anchoredPosition = new Vector2 (-70, 0);
				_img1.transform.localScale = Vector3.one;
				diceValues.Add (_dice1);
			}
			if (_dice2 > 0) {
				Image _img2 = Instantiate (diceUIPrefabs [_dice2-1]);		
				_img2.transform.SetParent (insideRect);
				_img2.rectTransform.sizeDelta = new Vector2 (124, 134);
				_img2.rectTransform.anchoredPosition = new Vector2 (70, 0);
				_img2.transform.localScale = Vector3.one;

				diceValues.Add (_dice2);
			}
		}			
		insideRect.transform.localScale = Vector3.zero;
		insideRect.DOScale (1, tweenDuration).SetEase (Ease.OutBack);

		return this;
	}

	public void recordMoveClass(UndoChecker _undoChecker) {
		_undoChecker.doubleMove = Table.instance.doubleMoveCount;
		undoCheckers.Add (_undoChecker);
	}

	public void playDiceClass(int _diceNo) {
		lastDice = _diceNo;
		// Child i + 1 is the image for diceValues[i], skipping insideRect's first child. For
		// doubles the first 4 - doubleMoveCount images are greyed, so a count of 3 greys one die.
		if (diceValues.Count == 4) {
			for (int i = 0; i < 4 - Table.instance.doubleMoveCount; i++) {
				insideRect.GetChild (i + 1).GetComponent<Image> ().color = Color.gray;
			}
		} else {
			for (int i = 0; i < diceValues.Count; i++) {
				if (diceValues [i] == _diceNo) {
					insideRect.GetChild (i + 1).GetComponent<Image> ().color = Color.gray;
					break;
				}
			}
		}		
	}

	public void onMoveBackClick() {
		if (undoCheckers.Count == 0) {
			return;
		}
		UndoChecker _undoChecker = undoCheckers [undoCheckers.Count - 1];
		// The checker's current state is captured before its position is reset, so the server
		// message carries both the position being left and the restored one.
		JSONObject _prevChecker = _undoChecker.checker.toJson ();
		_undoChecker.checker.columnNo = _undoChecker.prevColoumnNo;
		_undoChecker.checker.rowNo = _undoChecker.prevRowNo;
		// For doubles the stored count is restored and all four images are repainted from it.
		// Otherwise the first image showing lastDice is whitened and that value is given back to
		// dice1 if it is 0, else to dice2.
		if (diceValues.Count == 4) {
			Table.instance.doubleMoveCount = _undoChecker.doubleMove;
			for (int i = 0; i < 4; i++) {
				insideRect.GetChild (i + 1).GetComponent<Image> ().color = Color.white;
			}
			for (int i = 0; i < 4 - Table.instance.doubleMoveCount; i++) {
				insideRect.GetChild (i + 1).GetComponent<Image> ().color = Color.gray;
			}
		} else {
			for (int i = 0; i < diceValues.Count; i++) {
				if (diceValues [i] == lastDice) {
					insideRect.GetChild (i + 1).GetComponent<Image> ().color = Color.white;
					break;
				}
			}	
			if(Table.instance.dice1.GetComponent<Dice>().value == 0) {
				Table.instance.dice1.GetComponent<Dice> ().value = lastDice;
			} else {
				Table.instance.dice2.GetComponent<Dice> ().value = lastDice;
			}
		}
		// The checker leaves its current column list and joins the column it has just been reset
		// to.
		_undoChecker.checker.RemoveCheckerFromColumn ();
		Table.instance.columns [_undoChecker.checker.columnNo].columnCheckers.Add (_undoChecker.checker);
		_undoChecker.checker.DeselectChecker ();

		// Only online games (AILevel 0) report the undo, and they send endTurn 3.
		if (Table.AILevel == 0) {
			JSONObject _jsonObject = new JSONObject (JSONObject.Type.OBJECT);
			_jsonObject.AddField ("IsMovePossible", true);		
			_jsonObject.AddField ("prevChecker", _prevChecker);
			_jsonObject.AddField ("checker", _undoChecker.checker.toJson ());
			_jsonObject.AddField ("endTurn", 3);
			SocketNode.emit ("playChecker", _jsonObject);
		}
		undoCheckers.Remove (_undoChecker);
	}

	private void hideClass() {
		// m_instance is cleared before the scale-out tween, so a show during the animation creates
		// a separate dialog and static calls stop reaching this one.
		m_instance = null;
		insideRect.DOScale (0, tweenDuration).SetEase (Ease.InBack).OnComplete (onHideComplete);
	}

	private void onHideComplete() {
		Destroy (gameObject);
	}
}
