/*
 * Rolls the local player's dice on their turn, either automatically or after a mouse swipe longer
 * than 50 pixels.
 */
using UnityEngine;

public class PlayerController : Controller {

	void Update() {
		if (Table.instance.activePlayer != player.no || !Table.instance.youCanPlay || Table.instance.isDiceRolled) {
			return;
		}
		if (Common.isAutoDiceRoll) {
			Table.instance.RollDice();
		} else if (Input.GetMouseButtonDown(0)) {
			Table.instance.swipeStartPos = Input.mousePosition;
			flag = true;
		} else if (flag && !Input.GetMouseButton(0)) {
			flag = false;
			if (Vector3.Distance(Input.mousePosition, Table.instance.swipeStartPos) > 50f) {
				Table.instance.RollDice();
			}
		}
	}
}
