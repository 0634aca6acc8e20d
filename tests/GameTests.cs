using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GameTests
{
	private static Table table => Table.instance;

	private static string open(int _level, int _credits = 5)
	{
		TestHost.start("MenuScene");
		GameMenu.isHowtoSlideDiceActive = true;
		UserData.player.username = "Ann";
		UserData.player.connected = _level > 2;
		UserData.player.credits = _credits;
		UserData.player.selectedBoard = 2;
		Common.creditsForBot = 2;
		TestHost.press("StartMenu.onOfflinePlayClicked", 0.4f);
		return TestHost.press("SelectAIDialog.onLevelSelect " + _level, 1.2f);
	}

	private static void runUntil(Func<bool> _done)
	{
		for (int i = 0; i < 500 && !_done(); i++)
		{
			TestHost.run(TestHost.STEP);
		}
		Assert.True(_done());
	}

	// The roll that a command (or auto-dice, with none) starts, given these values before the dice settle.
	private static string roll(int _dice1, int _dice2, string _command = "swipe")
	{
		if (_command != null)
		{
			Host.command(_command);
		}
		runUntil(() => table.isDiceRolled);
		RulesTests.dice(_dice1, _dice2);
		TestHost.run(1.2f);
		return Host.screen();
	}

	private static void shows(string _screen, params string[] _parts)
	{
		Assert.All(_parts, _part => Assert.Contains(_part, _screen));
	}

	private static void pointer(GameObject _target, Vector3 _position, bool _pressed)
	{
		Engine.pointerTarget = _target;
		Engine.setMouse(_position, _pressed);
		TestHost.run(TestHost.STEP);
	}

	private static List<string> stacks() => table.columns.Select(_column => string.Concat(_column.columnCheckers.Select(_checker => _checker.type == Table.WHITE ? 'W' : 'B'))).ToList();

	private static int pips(int _type) => table.columns.Sum(_column => _column.columnCheckers.Count(_checker => _checker.type == _type) * _column.columnNo);

	[Fact]
	public void theGameOpensFromTheMenuAtEachLevel()
	{
		string[] _bots = { "Beginner", "Junior", "Senior", "Master" };
		for (int _level = 1; _level <= 4; _level++)
		{
			string _screen = open(_level);
			Assert.Equal("Scene", SceneManager.GetActiveScene().name);
			Assert.Contains("Ann\n" + _bots[_level - 1] + "\n0\n0\nSlide to roll the dice\n", _screen);
			Assert.Same(PrefabsCache.instance.botTextures[_level - 1], GameMenu.instance.playerProfileImage[1].texture);
			Assert.Same(GameMenu.instance.boardSprites[2], GameMenu.instance.activeBoardImage.sprite);
			Assert.Equal(_level > 2 ? 3 : 5, UserData.player.credits);
			Assert.Contains("1: W W W W W W W W W W W W W W W\n24: B B B B B B B B B B B B B B B\ndice: 0 0, turn: you", _screen);
		}
		Assert.Contains("You don't have enough credits", open(3, 0));
		Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void theHumanRollsDragsUndoesAndEndsTheTurn()
	{
		open(1);
		roll(6, 2);
		Assert.Equal(new List<int> { 6, 2 }, DiceDialog.m_instance.diceValues);
		Checker _checker = table.columns[1].columnCheckers.Last();
		pointer(_checker.gameObject, new Vector3(400, 300, 0), true);
		Assert.Equal(new[] { 3, 7, 9 }, table.columns.Where(_column => _column.unlocked).Select(_column => _column.columnNo));
		pointer(table.columns[7].gameObject, new Vector3(420, 250, 0), true);
		Assert.Equal(new Vector3(420, 1.5f, 250), _checker.transform.position);
		Assert.Equal(new Color(0, 255, 0, 0.45f), table.columns[7].GetComponent<MeshRenderer>().material.GetColor("_Color"));
		pointer(table.columns[7].gameObject, new Vector3(420, 250, 0), false);
		shows(TestHost.press("wait 0.1"), "\n7: W\n", "dice: 0 2, turn: you");
		shows(TestHost.press("drag 7 8"), "\n7: W\n", "dice: 0 2");
		shows(TestHost.press("DiceDialog.onMoveBackClick"), "\n1: W W W W W W W W W W W W W W W\n24", "dice: 6 2");
		shows(TestHost.press("drag 1 9"), "\n9: W\n", "dice: 0 0, turn: rival");
		roll(6, 5, null);

		Common.isAutoDiceRoll = true;
		runUntil(() => table.activePlayer == 0);
		roll(3, 3, null);
		foreach ((string _drag, int _left) in new[] { ("drag 1 4", 3), ("drag 4 7", 2), ("drag 1 7", 0) })
		{
			TestHost.press(_drag);
			Assert.Equal(_left, table.doubleMoveCount);
		}
		Assert.Equal((1, 2), (table.activePlayer, table.columns[7].columnCheckers.Count));
		roll(6, 5, null);

		Common.isAutoDiceRoll = false;
		runUntil(() => table.activePlayer == 0);
		RulesTests.lay((16, "W"), (19, "WB"), (20, "W"), (24, "BB"));
		roll(5, 4);
		shows(TestHost.press("drag 20 25"), "\n20: W\n", "dice: 5 4");
		pointer(table.columns[19].columnCheckers[0].gameObject, Vector3.zero, true);
		Assert.Equal(Checker.State.Idle, table.columns[19].columnCheckers[0].state);
		pointer(null, Vector3.zero, false);
		shows(TestHost.press("drag 16 20"), "\n20: W W\n", "dice: 5 0");
		shows(TestHost.press("drag 20 25"), "\n25: W\n", "dice: 0 0, turn: rival");
		roll(6, 5, null);

		runUntil(() => table.activePlayer == 0);
		RulesTests.lay((1, RulesTests.many('W', 15)), (2, "BB"), (3, "BB"), (4, "BB"), (5, "BB"), (6, "BB"), (7, "BB"), (24, "BBB"));
		Assert.Contains("No move is possible.", roll(6, 5));
		Assert.Equal(1, table.activePlayer);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void theAIRollsPlaysItsFirstCandidateAndHandsTheTurnBack()
	{
		for (int _level = 1; _level <= 4; _level++)
		{
			open(_level);
			roll(6, 5);
			Host.command("drag 1 12");
			List<string> _expected = stacks();
			roll(6, 6, null);
			runUntil(() => table.activePlayer == 0);
			List<ValidMove> _moves = (List<ValidMove>)typeof(AIController).GetField("possibleMovesList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(table.players[1].controller);
			for (int i = 0; i < _moves[0].sourceColumns.Count; i++)
			{
				_expected[_moves[0].targetColumns[i]] += _expected[_moves[0].sourceColumns[i]][^1];
				_expected[_moves[0].sourceColumns[i]] = _expected[_moves[0].sourceColumns[i]][..^1];
			}
			Assert.Equal(_expected, stacks());
			Assert.True(_level < 4 || _moves[0].prisonCount == 1);
			Assert.Contains("dice: 0 0, turn: you", Host.screen());
			Assert.True(table.youCanPlay);
		}
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void aGameEndsWhenAllFifteenAreOffAndTheMatchAtThreeWins()
	{
		open(3);
		Common.xpForWin = new JSONObject("[30, 20, 10]");
		RulesTests.lay((24, "W"), (25, RulesTests.many('W', 14)), (13, RulesTests.many('B', 15)));
		roll(1, 2);
		shows(TestHost.press("drag 24 25"), "Ann\nSenior\n2\n0\n", "25: W W W W W W W W W W W W W W W\n");
		shows(TestHost.press("wait 0.5"), "\n1: W W W W W W W W W W W W W W W\n24: B B B B B B B B B B B B B B B\n", "turn: rival");
		roll(6, 5, null);
		runUntil(() => table.activePlayer == 0);
		RulesTests.lay((23, "W"), (25, RulesTests.many('W', 14)), (6, RulesTests.many('B', 15)));
		roll(2, 1);
		string _screen = TestHost.press("drag 23 25", 1f);
		shows(_screen, "Ann\nSenior\n3\n0\n", "Congratulations!\nYou earned 0 points and 4 credits.\n", "\n25: W W W W W W W W W W W W W W W\n");
		Assert.Equal((7, 1, -1), (UserData.player.credits, UserData.player.won, Table.gameNO));
		TestHost.press("ResultDialog.cancelClicked", 1.2f);
		Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);
		Common.xpForWin = null;

		open(1);
		UserData.rival.currentWinGame = 1;
		RulesTests.lay((1, "B"), (0, RulesTests.many('B', 14)), (13, RulesTests.many('W', 15)));
		roll(6, 5);
		Host.command("drag 13 24");
		roll(6, 5, null);
		_screen = TestHost.press("wait 1");
		shows(_screen, "Ann\nBeginner\n0\n3\n", "You lost\n");
		Assert.False(ResultDialog.m_instance.infoText.gameObject.activeSelf);
		Assert.Equal(1, UserData.player.lost);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void pauseLeavesForTheMenuOnYesAndPlaysOnOnNo()
	{
		open(1);
		Assert.Contains("Are you sure you want to leave the game for the menu?", TestHost.press("GameMenu.onPauseClicked", 0.4f));
		TestHost.press("MessageDialog.cancelClicked", 0.4f);
		Assert.False(MessageDialog.m_instance);
		Assert.Contains("turn: rival", roll(6, 5) + TestHost.press("drag 1 12"));
		TestHost.press("GameMenu.onPauseClicked", 0.4f);
		TestHost.press("MessageDialog.okClicked", 1.2f);
		Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void timeOutPlaysRandomLegalMovesThenEndsTheTurn()
	{
		open(1);
		roll(4, 4);
		table.playRandomState = 2;
		GameMenu.instance.StartCoroutine(table.playRandom());
		runUntil(() => table.activePlayer == 1);
		Assert.Equal(15 + 16, pips(Table.WHITE));

		roll(6, 5, null);
		runUntil(() => table.activePlayer == 0);
		table.playRandomState = 1;
		table.RollDice();
		roll(6, 2, null);
		runUntil(() => table.activePlayer == 1);
		Assert.Equal(15 + 16 + 8, pips(Table.WHITE));
		Assert.Empty(Engine.errors);
	}
}
