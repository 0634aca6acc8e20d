/*
 * Holds the backgammon board state and runs each turn: rolling and settling the dice, finding
 * movable checkers, placing checkers and ending the turn or the game. After each change,
 * OrganizeCheckers syncs each checker's columnNo, rowNo and position to the column lists. In an
 * online game (AILevel 0), the local roll and any no-move pass are sent through SocketNode.
 * instance is the shared Table that other classes read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Table : MonoBehaviour {

	public static Table instance;

	public const int WHITE = 0;
	public const int BLACK = 1;

	public static int AILevel;
	public static int gameNO;

	public enum AILevels {
		easy = 1,
		medium,
		hard
	}

	public List<Column> columns;
	public Column emptyColumn;
	public Column raycastColumn;
	public Checkers checkers;
	public GameObject dice1;
	public GameObject dice2;
	public Player[] players;

	public int activePlayer;
	public int turn;
	public int doubleMoveCount;
	public int playRandomState;

	public bool youCanPlay;
	public bool isReadyToMove;
	public bool isDiceSlept;
	public bool isDiceRolled;
	public bool isDiceRolledFinished;
	public bool isPaused;

	public float CHECKER_SPEED = 0.5f;
	public Vector3 swipeStartPos;

	void Awake() {
		instance = this;
		// In an online game where the user does not play white, the rival moves first.
		activePlayer = (AILevel == 0 && UserData.player.type != WHITE) ? 1 : 0;
	}

	void Start() {
		resetBoard();
		GameMenu.instance.activeBoardImage.sprite = GameMenu.instance.boardSprites[UserData.player.selectedBoard];
		GameMenu.instance.avtiveBoardFgrImage.sprite = GameMenu.instance.boardFgrSprites[UserData.player.selectedBoard];
		GameMenu.instance.startTimer(activePlayer);
		youCanPlay = activePlayer == 0;
	}

	void resetBoard() {
		for (int i = 0; i < columns.Count; i++) {
			columns[i].columnNo = i;
			columns[i].columnCheckers = new List<Checker>();
		}
		for (int i = 0; i < checkers.checkers.Count; i++) {
			Checker checker = checkers.checkers[i];
			checker.type = i < 15 ? WHITE : BLACK;
			checker.state = Checker.State.Idle;
			// Every white checker starts on column 1 and every black one on column 24.
			columns[checker.type == WHITE ? 1 : 24].columnCheckers.Add(checker);
		}
		players[0].isMars = true;
		players[1].isMars = true;
		dice1.GetComponent<Dice>().value = 0;
		dice2.GetComponent<Dice>().value = 0;
		doubleMoveCount = 0;
		turn = 0;
		OrganizeCheckers();
		ResetColumns();
	}

	public void RollDice() {
		// The upper bound of the int Random.Range is exclusive, so each die gets a value from 1 to
		// 6.
		dice1.GetComponent<Dice>().value = Random.Range(1, 7);
		dice2.GetComponent<Dice>().value = Random.Range(1, 7);
		isDiceRolled = true;
		// Only the local player's own roll is sent in an online game; the rival's roll arrives
		// through NetworkController.
		if (AILevel == 0 && activePlayer == 0) {
			JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
			json.AddField("dice1", dice1.GetComponent<Dice>().value);
			json.AddField("dice2", dice2.GetComponent<Dice>().value);
			SocketNode.emit("rollDice", json);
		}
		StartCoroutine(settleDice());
	}

	IEnumerator settleDice() {
		// The dice count as settled after twice CHECKER_SPEED, which is 1 s by default.
		yield return new WaitForSeconds(CHECKER_SPEED * 2);
		int value1 = dice1.GetComponent<Dice>().value;
		int value2 = dice2.GetComponent<Dice>().value;
		isDiceRolledFinished = true;
		isDiceSlept = true;
		DiceDialog.show(value1, value2, activePlayer == 0 ? 0 : 1);
		// A double, for example 3 and 3, allows four moves.
		doubleMoveCount = value1 == value2 ? 4 : 0;
		isReadyToMove = true;
		// If the local player has no legal move, a warning is shown and the turn is passed.
		// Online, the rival is sent IsMovePossible false with endTurn 1.
		if (activePlayer == 0 && movableCheckers(players[0].type).Count == 0) {
			WarningDialog.show("NO_MOVES_POSSIBLE");
			if (AILevel == 0) {
				JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
				json.AddField("IsMovePossible", false);
				json.AddField("endTurn", 1);
				SocketNode.emit("playChecker", json);
			}
			EndTurn();
		} else if (playRandomState == 1) {
			StartCoroutine(playRandom());
		}
	}

	/// <summary>
	/// Only the top checker of each point from 1 to 24 is tested.
	/// </summary>
	List<Checker> movableCheckers(int _type) {
		List<Checker> movable = new List<Checker>();
		for (int i = 1; i <= 24; i++) {
			List<Checker> columnCheckers = columns[i].columnCheckers;
			if (columnCheckers.Count > 0) {
				Checker top = columnCheckers[columnCheckers.Count - 1];
				if (top.type == _type && top.CheckIfMoveIsPossible(false)) {
					movable.Add(top);
				}
			}
		}
		return movable;
	}

	public void OrganizeCheckers() {
		for (int i = 0; i < columns.Count; i++) {
			for (int j = 0; j < columns[i].columnCheckers.Count; j++) {
				Checker checker = columns[i].columnCheckers[j];
				checker.columnNo = i;
				checker.rowNo = j;
				if (checker.state != Checker.State.Selected) {
					checker.gameObject.layer = 0;
					checker.transform.position = checkerPosition(i, j);
				}
			}
		}
	}

	/// <summary>
	/// Columns 0 to 12 lie along z = -5 and column 1 sits at x 5.5, so its row 2 is at z -4.4.
	/// Columns 13 to 25 lie along z = 5, from x -5.5 at column 13 to 5.5 at column 24. Each row
	/// stacks 0.3 toward the middle.
	/// </summary>
	Vector3 checkerPosition(int _column, int _row) {
		if (_column <= 12) {
			return new Vector3(6.5f - _column, Checker.DEFAULT_Y, -5f + _row * 0.3f);
		}
		return new Vector3(_column - 18.5f, Checker.DEFAULT_Y, 5f - _row * 0.3f);
	}

	/// <summary>
	/// Relocks every column and points raycastColumn back to emptyColumn.
	/// </summary>
	public void ResetColumns() {
		for (int i = 0; i < columns.Count; i++) {
			columns[i].unlocked = false;
			columns[i].GetComponent<MeshRenderer>().material.SetColor("_Color", new Color(255f, 255f, 255f, 0f));
		}
		raycastColumn = emptyColumn;
	}

	/// <summary>
	/// Returns 2 when the game is over, 1 when the turn was ended, and 0 when play continues.
	/// </summary>
	public int CheckEndGame() {
		if (columns[25].columnCheckers.Count == 15 || columns[0].columnCheckers.Count == 15) {
			bool whiteWon = columns[25].columnCheckers.Count == 15;
			Player loser = whiteWon ? players[1] : players[0];
			// Player.isMars is only refreshed by CheckIfMayCollect.
			loser.CheckIfMayCollect();
			GameMenu.instance.setGameWin(whiteWon ? 1 : -1, loser.isMars);
			isPaused = true;
			youCanPlay = false;
			isReadyToMove = false;
			// A gameNO of -1 means no follow-up game is started.
			if (gameNO != -1) {
				StartCoroutine(nextGame());
			}
			return 2;
		}
		// Both dice at 0 means every move has been used.
		bool diceSpent = dice1.GetComponent<Dice>().value == 0 && dice2.GetComponent<Dice>().value == 0;
		if (diceSpent || movableCheckers(players[activePlayer].type).Count == 0) {
			EndTurn();
			return 1;
		}
		return 0;
	}

	IEnumerator nextGame() {
		yield return new WaitForSeconds(CHECKER_SPEED);
		resetBoard();
		isPaused = false;
		EndTurn();
	}

	public void EndTurn() {
		// Switches activePlayer between 0 and 1.
		activePlayer = activePlayer == 0 ? 1 : 0;
		turn++;
		dice1.GetComponent<Dice>().value = 0;
		dice2.GetComponent<Dice>().value = 0;
		doubleMoveCount = 0;
		isDiceRolled = false;
		isDiceRolledFinished = false;
		isDiceSlept = false;
		isReadyToMove = false;
		playRandomState = 0;
		DiceDialog.hide();
		ResetColumns();
		GameMenu.instance.startTimer(activePlayer);
		youCanPlay = activePlayer == 0;
	}

	/// <summary>
	/// Makes random legal moves for player 0, one every CHECKER_SPEED seconds, until the turn
	/// number changes or isReadyToMove is cleared. Each move unlocks target columns through
	/// CheckIfMoveIsPossible and then picks one of the unlocked columns.
	/// </summary>
	public IEnumerator playRandom() {
		int startTurn = turn;
		while (turn == startTurn && isReadyToMove) {
			List<Checker> movable = movableCheckers(players[0].type);
			Checker checker = movable[Random.Range(0, movable.Count)];
			ResetColumns();
			checker.CheckIfMoveIsPossible();
			List<Column> targets = columns.FindAll(column => column.unlocked);
			checker.moveTo(targets[Random.Range(0, targets.Count)]);
			yield return new WaitForSeconds(CHECKER_SPEED);
		}
	}
}
