/*
 * Exercises the board rules and the AI's move search against a live scene. Each test calls start
 * to load the scene and pick the active player, lays out checkers with lay, sets the dice, and
 * then reads results back. reach, board and steps turn the table's state into column-number
 * strings for comparison. The AI is driven through its non-public members by reflection, and
 * candidates also checks that the search leaves the board as it found it. Every helper works on
 * the one shared Table.instance, so each test rebuilds the board rather than relying on earlier
 * tests.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xunit;

public class RulesTests
{
	private static Table table => Table.instance;

	// Clears the columns, then puts the given checkers on them, bottom first ('W' white, 'B' black).
	internal static void lay(params (int column, string checkers)[] _columns)
	{
		table.columns.ForEach(_column => _column.columnCheckers.Clear());
		// Two cursors into the shared checker pool, one per colour, indexed through Table.WHITE
		// and Table.BLACK and starting at 0 and 15, so each checker placed in one call is a
		// distinct object.
		int[] _next = { 0, 15 };
		foreach ((int _column, string _checkers) in _columns)
		{
			foreach (char _checker in _checkers)
			{
				table.columns[_column].columnCheckers.Add(table.checkers.checkers[_next[_checker == 'W' ? Table.WHITE : Table.BLACK]++]);
			}
		}
		table.OrganizeCheckers();
		table.ResetColumns();
	}

	internal static string many(char _checker, int _count) => new string(_checker, _count);

	internal static void dice(int _dice1, int _dice2)
	{
		table.dice1.GetComponent<Dice>().value = _dice1;
		table.dice2.GetComponent<Dice>().value = _dice2;
		// Doubles grant four moves, and any other pair sets the counter to zero.
		table.doubleMoveCount = _dice1 == _dice2 ? 4 : 0;
	}

	/// <summary>
	/// Lists only occupied columns, bottom checker first, for example "1:W 5:WB", so that boards
	/// can be compared before and after a search.
	/// </summary>
	private static string board() => string.Join(" ", table.columns.Where(_column => _column.columnCheckers.Count > 0)
		.Select(_column => _column.columnNo + ":" + string.Concat(_column.columnCheckers.Select(_checker => _checker.type == Table.WHITE ? 'W' : 'B'))));

	private static void start(int _activePlayer)
	{
		Table.AILevel = 4;
		TestHost.start("Scene");
		table.activePlayer = _activePlayer;
		table.turn = 3;
	}

	// The columns that a press on this checker lights, or "-" when it can't move.
	private static string reach(Checker _checker, int _dice1, int _dice2)
	{
		dice(_dice1, _dice2);
		table.ResetColumns();
		// A white checker alone on 1 with dice 6 and 2 lights 3, 7 and 9: each die alone and then
		// their sum.
		return _checker.CheckIfMoveIsPossible() ? string.Join(" ", table.columns.Where(_column => _column.unlocked).Select(_column => _column.columnNo)) : "-";
	}

	private static string reach(int _column, int _dice1, int _dice2) => reach(table.columns[_column].columnCheckers.Last(), _dice1, _dice2);

	// The AI's candidates for these dice, in its order; the search must leave the board as it was.
	private static List<ValidMove> candidates(int _dice1, int _dice2)
	{
		string _board = board();
		dice(_dice1, _dice2);
		AIController _ai = (AIController)table.players[1].controller;
		typeof(AIController).GetMethod("AIResetLists", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(_ai, null);
		typeof(AIController).GetMethod("AIEvaluateMoves", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(_ai, null);
		// Because boards are compared as strings, the search must return every checker to its
		// column and in the same order.
		Assert.Equal(_board, board());
		return (List<ValidMove>)typeof(AIController).GetField("possibleMovesList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_ai);
	}

	/// <summary>
	/// Each candidate becomes its from&gt;to pairs joined by spaces, and a candidate with no steps
	/// gives an empty string.
	/// </summary>
	private static List<string> steps(List<ValidMove> _moves) => _moves.Select(_move => string.Join(" ", _move.sourceColumns.Zip(_move.targetColumns, (_from, _to) => _from + ">" + _to))).ToList();

	private static void assertBestFirst(List<ValidMove> _moves)
	{
		(int, int, int) _key(ValidMove _move) => (_move.prisonCount, _move.doorCount, -_move.openCount);
		Assert.All(_moves, _move => Assert.True(_key(_move).CompareTo(_key(_moves[0])) <= 0));
	}

	[Fact]
	public void aCheckerReachesWhatItsDiceAllow()
	{
		start(0);
		lay((1, "W"), (5, "WB"), (24, "B"));
		// 1+2, 1+6 and 1+8 are lit, while the white checker under black on 5 cannot move at all.
		Assert.Equal("3 7 9", reach(1, 6, 2));
		Assert.Equal("-", reach(table.columns[5].columnCheckers[0], 6, 2));

		lay((1, "W"), (3, "BB"), (10, "BB"), (24, "B"));
		// Column 3 holds a black pair, so only 7 and the sum 9 remain; with double 3 the checker
		// steps to 4 and 7, then stops at 10.
		Assert.Equal("7 9", reach(1, 6, 2));
		Assert.Equal("4 7", reach(1, 3, 3));
		lay((1, "W"), (3, "BB"), (7, "BB"));
		// With both 3 and 7 blocked, the sum can't be reached either.
		Assert.Equal("-", reach(1, 6, 2));

		lay((20, "W"), (23, "W"), (25, many('W', 13)));
		// From 20, the 5 bears off exactly and the 3 lands on 23; from 23 both dice overshoot
		// while a checker still stands further back on 20.
		Assert.Equal("23 25", reach(20, 5, 3));
		Assert.Equal("-", reach(23, 5, 3));
		lay((19, "W"), (25, many('W', 14)));
		Assert.Equal("21 23 25", reach(19, 2, 2));
		lay((22, "W"), (25, many('W', 14)));
		// The rearmost checker may bear off with a die larger than it needs.
		Assert.Equal("25", reach(22, 5, 6));
		lay((10, "W"), (22, "W"));
		// A white checker on 10 is outside home, so 22 can't bear off.
		Assert.Equal("-", reach(22, 3, 5));

		table.activePlayer = 1;
		lay((18, "WW"), (24, "B"));
		// Black moves downward: 18 is blocked, so the checker reaches 22 and then 16.
		Assert.Equal("16 22", reach(24, 6, 2));
		lay((3, "B"), (5, "B"));
		// Black bears off to 0, but 3 can't overshoot while 5 sits behind it.
		Assert.Equal("0", reach(5, 5, 6));
		Assert.Equal("-", reach(3, 5, 6));
	}

	[Fact]
	public void checkEndGameSaysPlayOnTurnOverOrGameOver()
	{
		start(0);
		lay((1, many('W', 15)), (24, many('B', 15)));
		dice(6, 2);
		Assert.Equal(0, table.CheckEndGame());
		dice(0, 0);
		// With both dice spent, CheckEndGame returns 1, hands play to black and advances the turn.
		Assert.Equal(1, table.CheckEndGame());
		Assert.Equal((1, 4), (table.activePlayer, table.turn));

		table.activePlayer = 0;
		lay((1, many('W', 15)), (7, "BB"), (24, many('B', 13)));
		dice(0, 6);
		// White's only move, 1+6, lands on black's pair at 7, so the turn ends at once.
		Assert.Equal(1, table.CheckEndGame());
		Assert.Equal(1, table.activePlayer);

		lay((25, many('W', 15)), (6, many('B', 15)));
		// With all fifteen white checkers off, the game ends and a win is counted.
		Assert.Equal(2, table.CheckEndGame());
		Assert.Equal(1, UserData.player.currentWinGame);
		Assert.False(table.youCanPlay);
	}

	[Fact]
	public void aPlayerMayBearOffOnlyWithAllAtHomeAndIsMarsUntilThen()
	{
		start(0);
		Player _white = table.players[0], _black = table.players[1];
		lay((18, "W"), (19, many('W', 14)), (24, many('B', 15)));
		Assert.False(_white.CheckIfMayCollect());
		lay((10, "WB"), (19, many('W', 14)), (24, many('B', 14)));
		Assert.False(_white.CheckIfMayCollect());
		lay((10, "BW"), (19, many('W', 14)), (24, many('B', 14)));
		// Even on top of black at 10, the white checker is outside home, and isMars stays set.
		Assert.False(_white.CheckIfMayCollect());
		Assert.True(_white.isMars);
		lay((19, many('W', 14)), (20, "BW"), (6, many('B', 14)));
		// With white on top at 20, white may bear off and isMars clears, while black, with a
		// checker pinned there, may not.
		Assert.True(_white.CheckIfMayCollect());
		Assert.False(_white.isMars);
		Assert.False(_black.CheckIfMayCollect());
		Assert.True(_black.isMars);
		lay((19, many('W', 15)), (6, "WBB"), (1, many('B', 13)));
		Assert.True(_black.CheckIfMayCollect());
		Assert.False(_black.isMars);
	}

	[Fact]
	public void theAIPairsTheDiceAndPutsTheBestFirst()
	{
		start(1);
		lay((0, many('B', 13)), (1, many('W', 13)), (9, "W"), (10, "B"), (21, "W"), (24, "B"));
		List<ValidMove> _moves = candidates(3, 1);
		// Both dice orders are tried for each of the two movable black checkers. Either order that
		// lands on the lone white checkers at 9 and 21 must come first.
		Assert.Equal(new[] { "10>7 24>23", "10>7 7>6", "10>9 24>21", "10>9 9>6", "24>21 10>9", "24>21 21>20", "24>23 10>7", "24>23 23>20" }, steps(_moves).OrderBy(_step => _step));
		Assert.Contains(steps(_moves)[0], new[] { "10>9 24>21", "24>21 10>9" });
		assertBestFirst(_moves);

		lay((0, many('B', 14)), (1, many('W', 11)), (9, "WW"), (12, "WW"), (13, "B"));
		// 13>12 and the follow-on 10>9 both land on white pairs, so only the single step 13>10
		// remains.
		Assert.Equal(new[] { "13>10" }, steps(candidates(3, 1)));
	}

	[Fact]
	public void theAIPlaysADoubleFourTimesOrAsFarAsItCan()
	{
		start(1);
		lay((0, many('B', 14)), (1, many('W', 15)), (24, "B"));
		Assert.Equal(new[] { "24>18 18>12 12>6 6>0" }, steps(candidates(6, 6)));

		lay((0, many('B', 11)), (1, many('W', 13)), (3, "BB"), (12, "WW"), (24, "BB"));
		// White's pair on 12 blocks 18>12, and the pair on 3 can't bear off while black stands on
		// 18, so only two steps are played.
		Assert.Equal(new[] { "24>18 24>18" }, steps(candidates(6, 6)));

		lay((0, many('B', 12)), (1, many('W', 13)), (14, "W"), (18, "W"), (20, "B"), (22, "B"), (24, "B"));
		List<ValidMove> _moves = candidates(2, 2);
		Assert.True(_moves.Count > 10);
		// Every candidate uses all four moves of the double.
		Assert.All(_moves, _move => Assert.Equal(4, _move.sourceColumns.Count));
		assertBestFirst(_moves);
	}

	[Fact]
	public void theAIBearsOffItsOwnCheckersOnlyOverOpenColumns()
	{
		start(1);
		lay((1, "WW"), (2, "WBB"), (6, many('B', 13)));
		Assert.Equal(new[] { "2>0 2>0 6>4 6>4" }, steps(candidates(2, 2)));
		lay((0, many('B', 11)), (3, "B"), (5, "B"), (6, "BB"));
		// 5 and 3 bear off exactly; with 4 and 2 one checker goes 6 to 4 and then off; with 6 and
		// 1, one checker bears off from 6 and the other moves to 5.
		Assert.Equal(new[] { "5>0 3>0" }, steps(candidates(5, 3)));
		Assert.Equal(new[] { "6>4 4>0" }, steps(candidates(4, 2)));
		Assert.Equal(new[] { "6>0 6>5" }, steps(candidates(6, 1)));
		lay((0, many('B', 13)), (2, "BB"));
		// Both dice overshoot, which is allowed because 2 is the rearmost column.
		Assert.Equal(new[] { "2>0 2>0" }, steps(candidates(6, 5)));

		lay((0, many('B', 13)), (1, "WW"), (3, "B"), (4, "B"), (13, many('W', 13)));
		// 4>1 lands on white's pair and 4 can't overshoot, so only 3>0 is played.
		Assert.Equal(new[] { "3>0" }, steps(candidates(3, 3)));
		lay((0, many('B', 13)), (1, "WW"), (2, "B"), (5, "B"), (13, many('W', 13)));
		// An empty candidate means no legal move: 5>1 and 2>1 are blocked, and 2 can't overshoot
		// while 5 is behind it.
		Assert.Equal(new[] { "" }, steps(candidates(4, 4)));
		lay((0, many('B', 13)), (1, "WW"), (2, "BB"), (13, many('W', 13)));
		Assert.Equal(new[] { "" }, steps(candidates(1, 1)));
		lay((0, many('B', 13)), (2, "B"), (3, "WW"), (4, "B"), (13, many('W', 13)));
		// 4>3 is blocked by white, so 4 goes to 1 with the 3, then 2 goes to 1 with the 1.
		Assert.Equal(new[] { "4>1 2>1" }, steps(candidates(3, 1)));
	}
}
