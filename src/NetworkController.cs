/*
 * Applies the rival's dice and moves received through SocketNode to the shared Table. init
 * registers two listeners. rollDice sets and shows both dice. playChecker moves one checker, then
 * either ends the turn or checks for the end of the game, as the message says.
 */
using UnityEngine;
using System.Collections.Generic;

public class NetworkController : Controller {

	public override void init() {
		base.init();
		SocketNode.addListener("rollDice", onRollDice);
		SocketNode.addListener("playChecker", onPlayChecker);
	}

	void onRollDice(JSONObject _json) {
		int value1 = _json.GetField("dice1").i;
		int value2 = _json.GetField("dice2").i;
		Table.instance.dice1.GetComponent<Dice>().value = value1;
		Table.instance.dice2.GetComponent<Dice>().value = value2;
		// Equal dice allow four moves, as in Table.settleDice.
		Table.instance.doubleMoveCount = value1 == value2 ? 4 : 0;
		DiceDialog.show(value1, value2, 1);
	}

	void onPlayChecker(JSONObject _json) {
		if (!_json.GetField("IsMovePossible").b) {
			Table.instance.EndTurn();
			return;
		}
		JSONObject prevChecker = _json.GetField("prevChecker");
		List<Checker> source = Table.instance.columns[prevChecker.GetField("columnNo").i].columnCheckers;
		int rowNo = prevChecker.GetField("rowNo").i;
		// The row from the message is used only if that slot still holds a checker of this
		// player's type; otherwise the last such checker in the column is moved.
		Checker checker = rowNo < source.Count && source[rowNo].type == player.type ? source[rowNo] : source.FindLast(item => item.type == player.type);
		source.Remove(checker);
		Table.instance.columns[_json.GetField("checker").GetField("columnNo").i].columnCheckers.Add(checker);
		Table.instance.OrganizeCheckers();

		// 1 ends the turn and 2 runs the game-end check, the same codes Table.CheckEndGame
		// returns; any other value keeps the turn going.
		int endTurn = _json.GetField("endTurn").i;
		if (endTurn == 1) {
			Table.instance.EndTurn();
		} else if (endTurn == 2) {
			Table.instance.CheckEndGame();
		}
	}
}
