/*
 * Runs a computer player's turn on the shared Table. Update starts PlayTurn to roll when it
 * becomes this player's turn, and once Table.instance.isDiceSlept is set it builds candidate moves
 * and starts AIMove to play the first one. Candidates are found by applying trial moves directly
 * to Table.instance.columns, scoring the board with three column counts, then undoing the moves
 * last-first, so the live board has to be back as it was before AIMove replays the chosen steps.
 * Bearing off goes through CollectCheckers, and SortList orders candidates by AILevel with some
 * randomness.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Board conventions used by the methods below: Table.instance.columns is indexed 1..24 for points
/// and 0 for borne-off checkers. Own checkers move toward lower indices, so a die d takes column i
/// to i - d, and bearing off works from columns 1..6. A move takes the last element of the source
/// list and appends it to the target, so a checker that is landed on keeps index 0 and the arriving
/// one becomes index 1.
/// </summary>
public class AIController : Controller {

    /// <summary>
    /// Candidate turns for the current roll. The generators append ValidMove entries while
    /// exploring, SortList reorders them, and AIMove plays only the entry at index 0. The list is
    /// replaced with an empty one in init and in PlayTurn before each roll, so candidates do not
    /// carry over from an earlier turn.
    /// </summary>
    private List<ValidMove> possibleMovesList;

    /// <summary>
    /// Polled each frame. It does nothing unless the table's active player number matches this
    /// controller's player. It splits the turn into two phases: starting the roll, and then, once
    /// the dice have settled, choosing and playing a move.
    /// </summary>
    private void Update()
    {
        
        if (Table.instance.activePlayer == player.no)
        {
            // flag stays true from the start of the roll until AIMove finishes, so PlayTurn is
            // started once per turn even though Update runs every frame. A paused table delays
            // this start, but the settled-dice branch below does not check the pause.
            if (!flag && !Table.instance.isPaused)
            {
                Debug.Log(player.no + "'s Turn...");

                flag = true;
                StartCoroutine(PlayTurn());
            }

            if (Table.instance.isDiceSlept)
            {
                // The flag is cleared before evaluation so this branch runs once per settled roll.
                // AIEvaluateMoves has to finish before AIMove starts, because AIMove reads the
                // first entry of the list that evaluation fills and sorts.
                Table.instance.isDiceSlept = false;

                AIEvaluateMoves();
                StartCoroutine(AIMove());
            }
        }
    }

    #region Initialization
    /// <summary>
    /// Runs the base setup and then gives the controller an empty candidate list, so the list
    /// exists before any evaluation appends to it.
    /// </summary>
    public override void init()
    {
        base.init();
        AIResetLists();


    }
    #endregion

    #region AIRoutines

    /// <summary>
    /// Started once per turn from Update. The wait of CHECKER_SPEED seconds comes before the roll.
    /// The list is emptied just before RollDice, so the evaluation triggered by the settled dice
    /// starts with no candidates.
    /// </summary>
    IEnumerator PlayTurn()
    {
        yield return new WaitForSeconds(Table.instance.CHECKER_SPEED);
        AIResetLists();
        Table.instance.RollDice();
  
    }

    void AIResetLists()
    {
        possibleMovesList = new List<ValidMove>();
        Debug.Log("AIResetLists");
    }

    void AIRollDice()
    {
        Table.instance.RollDice();
    }

    /// <summary>
    /// Counts columns 1..24 where an opponent checker sits at index 0 with an own checker directly
    /// above it, which holds the opponent checker there; column 0 is not scanned. Throughout this
    /// class a column is ours when it holds exactly one own checker, or more than one with an own
    /// checker at index 1. Index 0 alone decides only for single-checker columns, because in a
    /// taller column it may be a held opponent. Example: [opponent, own, own] adds one here and
    /// also counts as ours.
    /// </summary>
    int CalculatePrisonCount(List<Column> tableState)
    {
        int cnt = 0;
        for (int c = 24; c >= 1; c--)
        {
            if (
                (tableState[c].columnCheckers.Count > 1)
                &&
                (tableState[c].columnCheckers[0].type == (int)Checker.Type.opponent)
                &&
                (tableState[c].columnCheckers[1].type == (int)Checker.Type.checker)
                )
            {
                cnt++;
            }
        }
        return cnt;
    }

    /// <summary>
    /// Counts columns that hold exactly one own checker and nothing else. A column of [opponent,
    /// own] is not counted because its count is two. After SortList, candidates with fewer of these
    /// columns come nearer the front.
    /// </summary>
    int CalculateOpenCount(List<Column> tableState)
    {
        int cnt = 0;
        for (int c = 24; c >= 1; c--)
        {
            if (
                (tableState[c].columnCheckers.Count == 1)
                &&
                (tableState[c].columnCheckers[0].type == (int)Checker.Type.checker)
                )
            {
                cnt++;
            }
        }
        return cnt;
    }
    /// <summary>
    /// Counts columns whose checkers at indices 0 and 1 are both own, that is, stacks of at least
    /// two with no held opponent at the bottom. [opponent, own, own] is not counted here and is
    /// counted as a prison instead.
    /// </summary>
    int CalculateDoorCount(List<Column> tableState)
    {
        int cnt = 0;
        for (int c = 24; c >= 1; c--)
        {
            if (
                (tableState[c].columnCheckers.Count > 1)
                &&
                (tableState[c].columnCheckers[0].type == (int)Checker.Type.checker)
                &&
                (tableState[c].columnCheckers[1].type == (int)Checker.Type.checker)
                )
            {
                cnt++;
            }
        }
        return cnt;
    }

    /// <summary>
    /// Whether our checker on home column _column may go _steps steps of _dice: each column it
    /// lands on above 0 must be open, and a die larger than needed bears off only the highest
    /// checker.
    /// </summary>
    bool MayMoveHome(int _column, int _dice, int _steps = 1)
    {
        // Checks each landing column _column - _dice*i while it stays above 0. A column blocks
        // only when it has two or more checkers and index 1 is not own, so an empty column, or one
        // with a single checker of either side, passes. Example: _column 6, _dice 2, _steps 3
        // checks columns 4 and 2, then stops at i = 3 because 6 - 6 = 0 is not above 0.
        for (int i = 1; i <= _steps && _column - _dice * i > 0; i++)
        {
            if (Table.instance.columns[_column - _dice * i].columnCheckers.Count > 1 && Table.instance.columns[_column - _dice * i].columnCheckers[1].type != (int)Checker.Type.checker)
            {
                return false;
            }
        }
        // Runs only when the last step overshoots below 0; an exact landing on 0 skips it. When it
        // runs, any own column above _column up to 6 makes the move fail. Example: _column 3,
        // _dice 5 gives 3 - 5 = -2, so columns 4, 5 and 6 are checked, and an own checker on 5
        // returns false. _column 5, _dice 5 lands exactly on 0 and returns true without looking at
        // 6.
        for (int i = _column + 1; i <= 6 && _column - _dice * _steps < 0; i++)
        {
            if ((Table.instance.columns[i].columnCheckers.Count == 1 && Table.instance.columns[i].columnCheckers[0].type == (int)Checker.Type.checker) || (Table.instance.columns[i].columnCheckers.Count > 1 && Table.instance.columns[i].columnCheckers[1].type == (int)Checker.Type.checker))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Builds bearing-off candidates on the live table. sources and targets carry moves the caller
    /// has already applied, and movesLeft is how many die uses remain. Each move made here is
    /// appended to both lists as it is applied, the candidate is recorded with the board counts,
    /// and then the table is restored. For two different dice, movesLeft is not read; instead the
    /// callers zero a die that is already used, so a nonzero die is one still to be played.
    /// </summary>
    void CollectCheckers(int dice1Value, int dice2Value, List<int> sources, List<int> targets, int movesLeft)
    {
        // Doubles. For each call in this class that reaches this point, sources.Count + movesLeft
        // is 4: four with empty lists from AIEvaluateMoves, or 3, 2 or 1 uses left after one, two
        // or three moves from PlayDoubles. Each branch below appends as many entries as it
        // subtracts from movesLeft, so when movesLeft reaches 0 the lists hold four steps and
        // indices 0..3 are all valid.
        if(dice1Value == dice2Value)
        {
            if((Table.instance.columns[dice1Value].columnCheckers.Count == 1 && Table.instance.columns[dice1Value].columnCheckers[0].type == (int)Checker.Type.checker) || (Table.instance.columns[dice1Value].columnCheckers.Count > 1 && Table.instance.columns[dice1Value].columnCheckers[1].type == (int)Checker.Type.checker))
            {
                // On doubles, bear off as many own checkers from the exact column as both the stack
                // and the remaining moves allow; a prisoner under them stays. For example, three
                // checkers and four moves take three and leave one.
                int maksCollect = Mathf.Min(Table.instance.columns[dice1Value].columnCheckers.FindAll(item => item.type == (int)Checker.Type.checker).Count, movesLeft);
                for(int i = 0; i < maksCollect; i++)
                {
                    // The top checker goes onto column 0, and each one is logged as its own step
                    // from dice1Value to 0, so AIMove replays them one by one.
                    Table.instance.columns[0].columnCheckers.Add(Table.instance.columns[dice1Value].columnCheckers[Table.instance.columns[dice1Value].columnCheckers.Count - 1]);
                    Table.instance.columns[dice1Value].columnCheckers.RemoveAt(Table.instance.columns[dice1Value].columnCheckers.Count - 1);
                    sources.Add(dice1Value);
                    targets.Add(0);
                }
                movesLeft -= maksCollect;

                if (movesLeft == 0)
                {
                    // All four die uses are spent. The candidate is stored, then the four steps
                    // are undone last-first. Each undo moves the top checker of the target back to
                    // its source. Going in reverse means each pop returns the checker that its
                    // step added, even when a later step moved a checker that an earlier step had
                    // placed.
                    possibleMovesList.Add(new ValidMove(sources, targets, CalculatePrisonCount(Table.instance.columns), CalculateDoorCount(Table.instance.columns), CalculateOpenCount(Table.instance.columns)));
                    Table.instance.columns[sources[3]].columnCheckers.Add(Table.instance.columns[targets[3]].columnCheckers[Table.instance.columns[targets[3]].columnCheckers.Count - 1]);
                    Table.instance.columns[targets[3]].columnCheckers.RemoveAt(Table.instance.columns[targets[3]].columnCheckers.Count - 1);
                    Table.instance.columns[sources[2]].columnCheckers.Add(Table.instance.columns[targets[2]].columnCheckers[Table.instance.columns[targets[2]].columnCheckers.Count - 1]);
                    Table.instance.columns[targets[2]].columnCheckers.RemoveAt(Table.instance.columns[targets[2]].columnCheckers.Count - 1);
                    Table.instance.columns[sources[1]].columnCheckers.Add(Table.instance.columns[targets[1]].columnCheckers[Table.instance.columns[targets[1]].columnCheckers.Count - 1]);
                    Table.instance.columns[targets[1]].columnCheckers.RemoveAt(Table.instance.columns[targets[1]].columnCheckers.Count - 1);
                    Table.instance.columns[sources[0]].columnCheckers.Add(Table.instance.columns[targets[0]].columnCheckers[Table.instance.columns[targets[0]].columnCheckers.Count - 1]);
                    Table.instance.columns[targets[0]].columnCheckers.RemoveAt(Table.instance.columns[targets[0]].columnCheckers.Count - 1);
                    SortList();
                    return;
                }
            }
            // Tries to carry one checker from column dice1Value*k all the way off using k die
            // uses, for k = 2..4, while the product stays within 6 and enough uses remain.
            // Example: die 2 with movesLeft 4 tries column 4 (k = 2) and column 6 (k = 3); k = 4
            // would need column 8 and is skipped.
            for (int k = 2; k <= 4; k++)
            {
                if(movesLeft >= k &&  dice1Value * k <= 6)
                {
                    if (((Table.instance.columns[dice1Value * k].columnCheckers.Count == 1 && Table.instance.columns[dice1Value * k].columnCheckers[0].type == (int)Checker.Type.checker) || (Table.instance.columns[dice1Value * k].columnCheckers.Count > 1 && Table.instance.columns[dice1Value * k].columnCheckers[1].type == (int)Checker.Type.checker)) && MayMoveHome(dice1Value * k, dice1Value, k))
                    {
                        // The checker is moved straight onto column 0 on the table but logged as k
                        // single-die steps; for k = 3 these are 3d to 2d, 2d to d, and d to 0. The
                        // undo then pops 0 to d and d to 2d and so on, passing the checker back
                        // through the same columns, and AIMove can replay each hop.
                        Table.instance.columns[0].columnCheckers.Add(Table.instance.columns[dice1Value * k].columnCheckers[Table.instance.columns[dice1Value * k].columnCheckers.Count - 1]);
                        Table.instance.columns[dice1Value * k].columnCheckers.RemoveAt(Table.instance.columns[dice1Value * k].columnCheckers.Count - 1);

                        if (k == 2)
                        {
                            sources.Add(dice1Value * 2);
                            targets.Add(dice1Value);
                            Debug.Log("*" + k + " --- " + sources[sources.Count - 1] + " -> " + targets[targets.Count - 1]);

                            sources.Add(dice1Value);
                            targets.Add(0);

                            Debug.Log("*" + k + " --- " + sources[sources.Count - 1] + " -> " + targets[targets.Count - 1]);
                            movesLeft -= 2;
                        }
                        else if(k == 3)
                        {
                            sources.Add(dice1Value * 3);
                            targets.Add(dice1Value * 2);
                            sources.Add(dice1Value * 2);
                            targets.Add(dice1Value);
                            sources.Add(dice1Value);
                            targets.Add(0);
                            movesLeft -= 3;
                        }
                        else if (k == 4)
                        {
                            sources.Add(dice1Value * 4);
                            targets.Add(dice1Value * 3);
                            sources.Add(dice1Value * 3);
                            targets.Add(dice1Value * 2);
                            sources.Add(dice1Value * 2);
                            targets.Add(dice1Value);
                            sources.Add(dice1Value);
                            targets.Add(0);
                            movesLeft -= 4;

                        }
                        // Decrementing k makes the loop's k++ retry the same multiplier, so one
                        // column can give up several checkers while moves remain. Example: die 2,
                        // movesLeft 4, at least two own checkers on column 4 and column 2
                        // passable. k = 2 is taken twice, four steps (4 to 2, 2 to 0, twice) are
                        // logged, and movesLeft ends at 0.
                        k--;
                    }
                }
            }

            if (movesLeft == 0)
            {
                possibleMovesList.Add(new ValidMove(sources, targets, CalculatePrisonCount(Table.instance.columns), CalculateDoorCount(Table.instance.columns), CalculateOpenCount(Table.instance.columns)));
                Table.instance.columns[sources[3]].columnCheckers.Add(Table.instance.columns[targets[3]].columnCheckers[Table.instance.columns[targets[3]].columnCheckers.Count - 1]);
                Table.instance.columns[targets[3]].columnCheckers.RemoveAt(Table.instance.columns[targets[3]].columnCheckers.Count - 1);
                Table.instance.columns[sources[2]].columnCheckers.Add(Table.instance.columns[targets[2]].columnCheckers[Table.instance.columns[targets[2]].columnCheckers.Count - 1]);
                Table.instance.columns[targets[2]].columnCheckers.RemoveAt(Table.instance.columns[targets[2]].columnCheckers.Count - 1);
                Table.instance.columns[sources[1]].columnCheckers.Add(Table.instance.columns[targets[1]].columnCheckers[Table.instance.columns[targets[1]].columnCheckers.Count - 1]);
                Table.instance.columns[targets[1]].columnCheckers.RemoveAt(Table.instance.columns[targets[1]].columnCheckers.Count - 1);
                Table.instance.columns[sources[0]].columnCheckers.Add(Table.instance.columns[targets[0]].columnCheckers[Table.instance.columns[targets[0]].columnCheckers.Count - 1]);
                Table.instance.columns[targets[0]].columnCheckers.RemoveAt(Table.instance.columns[targets[0]].columnCheckers.Count - 1);
                SortList();
                return;
            }

            //hedefte kalanlar
            for (int k = 6; k >= 1; k--)
            {
                if (movesLeft > 0)
                {

                    // Remaining uses are played one at a time, each scan running from column 6
                    // down and taking the first own column that MayMoveHome accepts for a single
                    // step. Every path inside the first accepted column returns. So only the
                    // highest movable column starts the sequence, and the method ends with either
                    // a full candidate or a call to PrematureEnding.
                    if (((Table.instance.columns[k].columnCheckers.Count == 1 && Table.instance.columns[k].columnCheckers[0].type == (int)Checker.Type.checker) || (Table.instance.columns[k].columnCheckers.Count > 1 && Table.instance.columns[k].columnCheckers[1].type == (int)Checker.Type.checker)) && MayMoveHome(k, dice1Value))
                    {
                        // A landing above 0 stays on the board; a landing on 0 or below bears the
                        // checker off to column 0. Example: die 4 takes column 6 to 2, while
                        // column 3 gives -1 and the checker is borne off.
                        if (k - dice1Value > 0)
                        {
                            Table.instance.columns[k - dice1Value].columnCheckers.Add(Table.instance.columns[k].columnCheckers[Table.instance.columns[k].columnCheckers.Count - 1]);
                            targets.Add(k - dice1Value);
                        }
                        else
                        {
                            Table.instance.columns[0].columnCheckers.Add(Table.instance.columns[k].columnCheckers[Table.instance.columns[k].columnCheckers.Count - 1]);
                            targets.Add(0);
                        }
                        Table.instance.columns[k].columnCheckers.RemoveAt(Table.instance.columns[k].columnCheckers.Count - 1);
                        sources.Add(k);

                        movesLeft--;

                        if (movesLeft > 0)
                        {
                            // The next use scans from the same column k down, not from 6. So it
                            // can take another checker from k, or the one just moved to k -
                            // dice1Value, and columns above k are not reconsidered. The k2 and k3
                            // scans follow the same rule, one nesting level per remaining use,
                            // four levels in all.
                            for (int k1 = k; k1 >= 1; k1--)
                            {
                                if (((Table.instance.columns[k1].columnCheckers.Count == 1 && Table.instance.columns[k1].columnCheckers[0].type == (int)Checker.Type.checker) || (Table.instance.columns[k1].columnCheckers.Count > 1 && Table.instance.columns[k1].columnCheckers[1].type == (int)Checker.Type.checker)) && MayMoveHome(k1, dice1Value))
                                {
                                    if (k1 - dice1Value > 0)
                                    {
                                        Table.instance.columns[k1 - dice1Value].columnCheckers.Add(Table.instance.columns[k1].columnCheckers[Table.instance.columns[k1].columnCheckers.Count - 1]);
                                        targets.Add(k1 - dice1Value);
                                    }
                                    else
                                    {
                                        Table.instance.columns[0].columnCheckers.Add(Table.instance.columns[k1].columnCheckers[Table.instance.columns[k1].columnCheckers.Count - 1]);
                                        targets.Add(0);
                                    }
                                    Table.instance.columns[k1].columnCheckers.RemoveAt(Table.instance.columns[k1].columnCheckers.Count - 1);
                                    sources.Add(k1);

                                    movesLeft--;

                                    if (movesLeft > 0)
                                    {
                                        for (int k2 = k1; k2 >= 1; k2--)
                                        {
                                            if (((Table.instance.columns[k2].columnCheckers.Count == 1 && Table.instance.columns[k2].columnCheckers[0].type == (int)Checker.Type.checker) || (Table.instance.columns[k2].columnCheckers.Count > 1 && Table.instance.columns[k2].columnCheckers[1].type == (int)Checker.Type.checker)) && MayMoveHome(k2, dice1Value))
                                            {
                                                if (k2 - dice1Value > 0)
                                                {
                                                    Table.instance.columns[k2 - dice1Value].columnCheckers.Add(Table.instance.columns[k2].columnCheckers[Table.instance.columns[k2].columnCheckers.Count - 1]);
                                                    targets.Add(k2 - dice1Value);
                                                }
                                                else
                                                {
                                                    Table.instance.columns[0].columnCheckers.Add(Table.instance.columns[k2].columnCheckers[Table.instance.columns[k2].columnCheckers.Count - 1]);
                                                    targets.Add(0);
                                                }
                                                Table.instance.columns[k2].columnCheckers.RemoveAt(Table.instance.columns[k2].columnCheckers.Count - 1);
                                                sources.Add(k2);

                                                movesLeft--;
                                                if (movesLeft > 0)
                                                {
                                                    for (int k3 = k2; k3 >= 1; k3--)
                                                    {
                                                        if (((Table.instance.columns[k3].columnCheckers.Count == 1 && Table.instance.columns[k3].columnCheckers[0].type == (int)Checker.Type.checker) || (Table.instance.columns[k3].columnCheckers.Count > 1 && Table.instance.columns[k3].columnCheckers[1].type == (int)Checker.Type.checker)) && MayMoveHome(k3, dice1Value))
                                                        {
                                                            if (k3 - dice1Value > 0)
                                                            {
                                                                Table.instance.columns[k3 - dice1Value].columnCheckers.Add(Table.instance.columns[k3].columnCheckers[Table.instance.columns[k3].columnCheckers.Count - 1]);
                                                                targets.Add(k3 - dice1Value);
                                                            }
                                                            else
                                                            {
                                                                Table.instance.columns[0].columnCheckers.Add(Table.instance.columns[k3].columnCheckers[Table.instance.columns[k3].columnCheckers.Count - 1]);
                                                                targets.Add(0);
                                                            }
                                                            Table.instance.columns[k3].columnCheckers.RemoveAt(Table.instance.columns[k3].columnCheckers.Count - 1);
                                                            sources.Add(k3);
                                                            movesLeft--;

                                                            // This is the fourth use of the turn, so movesLeft
                                                            // is 0 and the stored candidate has four steps, all
                                                            // of which are undone last-first.
                                                            possibleMovesList.Add(new ValidMove(sources, targets, CalculatePrisonCount(Table.instance.columns), CalculateDoorCount(Table.instance.columns), CalculateOpenCount(Table.instance.columns)));
                                                            Table.instance.columns[sources[3]].columnCheckers.Add(Table.instance.columns[targets[3]].columnCheckers[Table.instance.columns[targets[3]].columnCheckers.Count - 1]);
                                                            Table.instance.columns[targets[3]].columnCheckers.RemoveAt(Table.instance.columns[targets[3]].columnCheckers.Count - 1);
                                                            Table.instance.columns[sources[2]].columnCheckers.Add(Table.instance.columns[targets[2]].columnCheckers[Table.instance.columns[targets[2]].columnCheckers.Count - 1]);
                                                            Table.instance.columns[targets[2]].columnCheckers.RemoveAt(Table.instance.columns[targets[2]].columnCheckers.Count - 1);
                                                            Table.instance.columns[sources[1]].columnCheckers.Add(Table.instance.columns[targets[1]].columnCheckers[Table.instance.columns[targets[1]].columnCheckers.Count - 1]);
                                                            Table.instance.columns[targets[1]].columnCheckers.RemoveAt(Table.instance.columns[targets[1]].columnCheckers.Count - 1);
                                                            Table.instance.columns[sources[0]].columnCheckers.Add(Table.instance.columns[targets[0]].columnCheckers[Table.instance.columns[targets[0]].columnCheckers.Count - 1]);
                                                            Table.instance.columns[targets[0]].columnCheckers.RemoveAt(Table.instance.columns[targets[0]].columnCheckers.Count - 1);
                                                            SortList();
                                                            return;
                                                        }
                                                    }
                                                    // No column at or below k2 could take the remaining
                                                    // use. The partial sequence is stored with the steps
                                                    // it reached, and PrematureEnding restores the
                                                    // table.
                                                    PrematureEnding(sources, targets);
                                                    return;
                                                }
                                                else
                                                {
                                                    possibleMovesList.Add(new ValidMove(sources, targets, CalculatePrisonCount(Table.instance.columns), CalculateDoorCount(Table.instance.columns), CalculateOpenCount(Table.instance.columns)));
                                                    Table.instance.columns[sources[3]].columnCheckers.Add(Table.instance.columns[targets[3]].columnCheckers[Table.instance.columns[targets[3]].columnCheckers.Count - 1]);
                                                    Table.instance.columns[targets[3]].columnCheckers.RemoveAt(Table.instance.columns[targets[3]].columnCheckers.Count - 1);
                                                    Table.instance.columns[sources[2]].columnCheckers.Add(Table.instance.columns[targets[2]].columnCheckers[Table.instance.columns[targets[2]].columnCheckers.Count - 1]);
                                                    Table.instance.columns[targets[2]].columnCheckers.RemoveAt(Table.instance.columns[targets[2]].columnCheckers.Count - 1);
                                                    Table.instance.columns[sources[1]].columnCheckers.Add(Table.instance.columns[targets[1]].columnCheckers[Table.instance.columns[targets[1]].columnCheckers.Count - 1]);
                                                    Table.instance.columns[targets[1]].columnCheckers.RemoveAt(Table.instance.columns[targets[1]].columnCheckers.Count - 1);
                                                    Table.instance.columns[sources[0]].columnCheckers.Add(Table.instance.columns[targets[0]].columnCheckers[Table.instance.columns[targets[0]].columnCheckers.Count - 1]);
                                                    Table.instance.columns[targets[0]].columnCheckers.RemoveAt(Table.instance.columns[targets[0]].columnCheckers.Count - 1);
                                                    SortList();
                                                    return;
                                                }
                                            }
                                        }
                                        PrematureEnding(sources, targets);
                                        return;
                                    }
                                    else
                                    {
                                        possibleMovesList.Add(new ValidMove(sources, targets, CalculatePrisonCount(Table.instance.columns), CalculateDoorCount(Table.instance.columns), CalculateOpenCount(Table.instance.columns)));
                                        Table.instance.columns[sources[3]].columnCheckers.Add(Table.instance.columns[targets[3]].columnCheckers[Table.instance.columns[targets[3]].columnCheckers.Count - 1]);
                                        Table.instance.columns[targets[3]].columnCheckers.RemoveAt(Table.instance.columns[targets[3]].columnCheckers.Count - 1);
                                        Table.instance.columns[sources[2]].columnCheckers.Add(Table.instance.columns[targets[2]].columnCheckers[Table.instance.columns[targets[2]].columnCheckers.Count - 1]);
                                        Table.instance.columns[targets[2]].columnCheckers.RemoveAt(Table.instance.columns[targets[2]].columnCheckers.Count - 1);
                                        Table.instance.columns[sources[1]].columnCheckers.Add(Table.instance.columns[targets[1]].columnCheckers[Table.instance.columns[targets[1]].columnCheckers.Count - 1]);
                                        Table.instance.columns[targets[1]].columnCheckers.RemoveAt(Table.instance.columns[targets[1]].columnCheckers.Count - 1);
                                        Table.instance.columns[sources[0]].columnCheckers.Add(Table.instance.columns[targets[0]].columnCheckers[Table.instance.columns[targets[0]].columnCheckers.Count - 1]);
                                        Table.instance.columns[targets[0]].columnCheckers.RemoveAt(Table.instance.columns[targets[0]].columnCheckers.Count - 1);
                                        SortList();
                                        return;
                                    }
                                }
                            }
                            PrematureEnding(sources, targets);
                            return;
                        }
                        else
                        {
                            // The last remaining use has just been made. The debug loop prints the
                            // steps of the candidate at index 0, which is the one just added only
                            // if the list was empty before.
                            possibleMovesList.Add(new ValidMove(sources, targets, CalculatePrisonCount(Table.instance.columns), CalculateDoorCount(Table.instance.columns), CalculateOpenCount(Table.instance.columns)));

                            for (int m = 0; m < 4; m++)
                            {
                                Debug.Log("m = " + m + " - " + possibleMovesList[0].sourceColumns[m] + " --> " + possibleMovesList[0].targetColumns[m]);
                            }

                            Table.instance.columns[sources[3]].columnCheckers.Add(Table.instance.columns[targets[3]].columnCheckers[Table.instance.columns[targets[3]].columnCheckers.Count - 1]);
                            Table.instance.columns[targets[3]].columnCheckers.RemoveAt(Table.instance.columns[targets[3]].columnCheckers.Count - 1);
                            Table.instance.columns[sources[2]].columnCheckers.Add(Table.instance.columns[targets[2]].columnCheckers[Table.instance.columns[targets[2]].columnCheckers.Count - 1]);
                            Table.instance.columns[targets[2]].columnCheckers.RemoveAt(Table.instance.columns[targets[2]].columnCheckers.Count - 1);
                            Table.instance.columns[sources[1]].columnCheckers.Add(Table.instance.columns[targets[1]].columnCheckers[Table.instance.columns[targets[1]].columnCheckers.Count - 1]);
                            Table.instance.columns[targets[1]].columnCheckers.RemoveAt(Table.instance.columns[targets[1]].columnCheckers.Count - 1);
                            Table.instance.columns[sources[0]].columnCheckers.Add(Table.instance.columns[targets[0]].columnCheckers[Table.instance.columns[targets[0]].columnCheckers.Count - 1]);
                            Table.instance.columns[targets[0]].columnCheckers.RemoveAt(Table.instance.columns[targets[0]].columnCheckers.Count - 1);
                            SortList();
                            return;
                        }
                    }

                }
                
            }
            PrematureEnding(sources, targets);
            return;
        }

        // Two different dice. Exact bear-offs come first, larger die first: a die whose column
        // holds an own checker removes that checker and is set to 0 to mark it used. The
        // dice2Value > 0 guard matters when the caller has already zeroed a die, because it keeps
        // column 0, where borne-off checkers sit, from being taken as a source. Example: dice 5
        // and 2 with own checkers on columns 5 and 2 bear off both and leave both dice at 0.
        if (dice1Value > dice2Value)
        {

            if ((Table.instance.columns[dice1Value].columnCheckers.Count == 1 && Table.instance.columns[dice1Value].columnCheckers[0].type == (int)Checker.Type.checker) || (Table.instance.columns[dice1Value].columnCheckers.Count > 1 && Table.instance.columns[dice1Value].columnCheckers[1].type == (int)Checker.Type.checker))
            {
                Table.instance.columns[0].columnCheckers.Add(Table.instance.columns[dice1Value].columnCheckers[Table.instance.columns[dice1Value].columnCheckers.Count - 1]);
                Table.instance.columns[dice1Value].columnCheckers.RemoveAt(Table.instance.columns[dice1Value].columnCheckers.Count - 1);
                sources.Add(dice1Value);
                targets.Add(0);
                dice1Value = 0;
            }

            if ((dice2Value > 0) && ((Table.instance.columns[dice2Value].columnCheckers.Count == 1 && Table.instance.columns[dice2Value].columnCheckers[0].type == (int)Checker.Type.checker) || (Table.instance.columns[dice2Value].columnCheckers.Count > 1 && Table.instance.columns[dice2Value].columnCheckers[1].type == (int)Checker.Type.checker)))
            {
                Table.instance.columns[0].columnCheckers.Add(Table.instance.columns[dice2Value].columnCheckers[Table.instance.columns[dice2Value].columnCheckers.Count - 1]);
                Table.instance.columns[dice2Value].columnCheckers.RemoveAt(Table.instance.columns[dice2Value].columnCheckers.Count - 1);
                sources.Add(dice2Value);
                targets.Add(0);
                dice2Value = 0;
            }
        }
        
        else
        {
            if ((Table.instance.columns[dice2Value].columnCheckers.Count == 1 && Table.instance.columns[dice2Value].columnCheckers[0].type == (int)Checker.Type.checker) || (Table.instance.columns[dice2Value].columnCheckers.Count > 1 && Table.instance.columns[dice2Value].columnCheckers[1].type == (int)Checker.Type.checker))
            {
                Table.instance.columns[0].columnCheckers.Add(Table.instance.columns[dice2Value].columnCheckers[Table.instance.columns[dice2Value].columnCheckers.Count - 1]);
                Table.instance.columns[dice2Value].columnCheckers.RemoveAt(Table.instance.columns[dice2Value].columnCheckers.Count - 1);
                sources.Add(dice2Value);
                targets.Add(0);
                dice2Value = 0;
            }

            if ((dice1Value > 0) && ((Table.instance.columns[dice1Value].columnCheckers.Count == 1 && Table.instance.columns[dice1Value].columnCheckers[0].type == (int)Checker.Type.checker) || (Table.instance.columns[dice1Value].columnCheckers.Count > 1 && Table.instance.columns[dice1Value].columnCheckers[1].type == (int)Checker.Type.checker)))
            {
                Table.instance.columns[0].columnCheckers.Add(Table.instance.columns[dice1Value].columnCheckers[Table.instance.columns[dice1Value].columnCheckers.Count - 1]);
                Table.instance.columns[dice1Value].columnCheckers.RemoveAt(Table.instance.columns[dice1Value].columnCheckers.Count - 1);
                sources.Add(dice1Value);
                targets.Add(0);
                dice1Value = 0;
            }
        }

        // Both dice were used by exact bear-offs. Every call that gets here holds two steps:
        // either two bear-offs, or the caller's one move plus one bear-off. These are undone
        // last-first. There is no return, so control falls to the end of the method, and the
        // caller's SortList orders the list.
        if ((dice1Value == 0) && (dice2Value == 0))
        {
            possibleMovesList.Add(new ValidMove(sources, targets, CalculatePrisonCount(Table.instance.columns), CalculateDoorCount(Table.instance.columns), CalculateOpenCount(Table.instance.columns)));
            Table.instance.columns[sources[1]].columnCheckers.Add(Table.instance.columns[targets[1]].columnCheckers[Table.instance.columns[targets[1]].columnCheckers.Count - 1]);
            Table.instance.columns[targets[1]].columnCheckers.RemoveAt(Table.instance.columns[targets[1]].columnCheckers.Count - 1);
            Table.instance.columns[sources[0]].columnCheckers.Add(Table.instance.columns[targets[0]].columnCheckers[Table.instance.columns[targets[0]].columnCheckers.Count - 1]);
            Table.instance.columns[targets[0]].columnCheckers.RemoveAt(Table.instance.columns[targets[0]].columnCheckers.Count - 1);
        }
        else
        {
            // With a die still unused, tries moving one checker from column dice1Value +
            // dice2Value using both dice. The intermediate column checked, sum minus min, equals
            // the max column the steps are logged through. Example: dice 4 and 2, no own checkers
            // on 4 or 2, own checker on 6. MayMoveHome(6, 2) checks column 4, and the steps 6 to 4
            // and 4 to 0 are logged.
            if (((Table.instance.columns[dice1Value + dice2Value].columnCheckers.Count == 1 && Table.instance.columns[dice1Value + dice2Value].columnCheckers[0].type == (int)Checker.Type.checker) || (Table.instance.columns[dice1Value + dice2Value].columnCheckers.Count > 1 && Table.instance.columns[dice1Value + dice2Value].columnCheckers[1].type == (int)Checker.Type.checker)) && MayMoveHome(dice1Value + dice2Value, Mathf.Min(dice1Value, dice2Value)))
            {
                Table.instance.columns[0].columnCheckers.Add(Table.instance.columns[dice1Value + dice2Value].columnCheckers[Table.instance.columns[dice1Value + dice2Value].columnCheckers.Count - 1]);
                Table.instance.columns[dice1Value + dice2Value].columnCheckers.RemoveAt(Table.instance.columns[dice1Value + dice2Value].columnCheckers.Count - 1);
                sources.Add(dice1Value + dice2Value);
                targets.Add(Mathf.Max(dice1Value, dice2Value));
                sources.Add(Mathf.Max(dice1Value, dice2Value));
                targets.Add(0);

                possibleMovesList.Add(new ValidMove(sources, targets, CalculatePrisonCount(Table.instance.columns), CalculateDoorCount(Table.instance.columns), CalculateOpenCount(Table.instance.columns)));

                // Only one physical move was made, straight from the sum column to 0, so only that
                // checker is put back before returning.
                Table.instance.columns[dice1Value + dice2Value].columnCheckers.Add(Table.instance.columns[0].columnCheckers[Table.instance.columns[0].columnCheckers.Count-1]);
                Table.instance.columns[0].columnCheckers.RemoveAt(Table.instance.columns[0].columnCheckers.Count - 1);

                SortList();
                return;
            }


            // Otherwise each remaining die moves the highest own checker in the home columns,
            // 6..1, that may move, bearing it off when the die overshoots. The larger die is
            // played first.
            if(dice1Value > dice2Value)
            {
                // Example with a die of 5: own checkers on 6 and 3, and column 1 holding two
                // opponent checkers. MayMoveHome(6, 5) fails at column 1. Column 3 overshoots
                // while an own checker is still on 6, so it fails too, and this die logs no step.
                if (dice1Value != 0)
                {
                    for (int i = 6; i > 0; i--)
                    {
                        if (((Table.instance.columns[i].columnCheckers.Count == 1 && Table.instance.columns[i].columnCheckers[0].type == (int)Checker.Type.checker) || (Table.instance.columns[i].columnCheckers.Count > 1 && Table.instance.columns[i].columnCheckers[1].type == (int)Checker.Type.checker)) && MayMoveHome(i, dice1Value))
                        {
                            if (i - dice1Value > 0)
                            {
                                Table.instance.columns[i - dice1Value].columnCheckers.Add(Table.instance.columns[i].columnCheckers[Table.instance.columns[i].columnCheckers.Count - 1]);
                                targets.Add(i - dice1Value);
                            }
                            else
                            {
                                Table.instance.columns[0].columnCheckers.Add(Table.instance.columns[i].columnCheckers[Table.instance.columns[i].columnCheckers.Count - 1]);
                                targets.Add(0);
                            }
                            Table.instance.columns[i].columnCheckers.RemoveAt(Table.instance.columns[i].columnCheckers.Count-1);
                            sources.Add(i);

                            break;
                        }
                    }
                }
                if (dice2Value != 0)
                {
                    for (int i = 6; i > 0; i--)
                    {
                        if (((Table.instance.columns[i].columnCheckers.Count == 1 && Table.instance.columns[i].columnCheckers[0].type == (int)Checker.Type.checker) || (Table.instance.columns[i].columnCheckers.Count > 1 && Table.instance.columns[i].columnCheckers[1].type == (int)Checker.Type.checker)) && MayMoveHome(i, dice2Value))
                        {
                            if ((i - dice2Value) > 0)
                                {
                                    Table.instance.columns[i - dice2Value].columnCheckers.Add(Table.instance.columns[i].columnCheckers[Table.instance.columns[i].columnCheckers.Count - 1]);
                                    targets.Add(i - dice2Value);
                                }
                            else
                            {
                                
                                Table.instance.columns[0].columnCheckers.Add(Table.instance.columns[i].columnCheckers[Table.instance.columns[i].columnCheckers.Count - 1]);
                                targets.Add(0);
                            }

                            Table.instance.columns[i].columnCheckers.RemoveAt(Table.instance.columns[i].columnCheckers.Count - 1);
                            sources.Add(i);

                            break;
                        }
                    }
                }
            }
            else
            {
                if (dice2Value != 0)
                {
                    for (int i = 6; i > 0; i--)
                    {
                        if (((Table.instance.columns[i].columnCheckers.Count == 1 && Table.instance.columns[i].columnCheckers[0].type == (int)Checker.Type.checker) || (Table.instance.columns[i].columnCheckers.Count > 1 && Table.instance.columns[i].columnCheckers[1].type == (int)Checker.Type.checker)) && MayMoveHome(i, dice2Value))
                        {
                            if (i - dice2Value > 0)
                            {
                                Table.instance.columns[i - dice2Value].columnCheckers.Add(Table.instance.columns[i].columnCheckers[Table.instance.columns[i].columnCheckers.Count - 1]);
                                targets.Add(i - dice2Value);
                            }
                            else
                            {
                                Table.instance.columns[0].columnCheckers.Add(Table.instance.columns[i].columnCheckers[Table.instance.columns[i].columnCheckers.Count - 1]);
                                targets.Add(0);
                            }
                            Table.instance.columns[i].columnCheckers.RemoveAt(Table.instance.columns[i].columnCheckers.Count - 1);
                            sources.Add(i);

                            break;
                        }
                    }
                }
                if (dice1Value != 0)
                {
                    for (int i = 6; i > 0; i--)
                    {
                        if (((Table.instance.columns[i].columnCheckers.Count == 1 && Table.instance.columns[i].columnCheckers[0].type == (int)Checker.Type.checker) || (Table.instance.columns[i].columnCheckers.Count > 1 && Table.instance.columns[i].columnCheckers[1].type == (int)Checker.Type.checker)) && MayMoveHome(i, dice1Value))
                        {
                            if (i - dice1Value > 0)
                            {
                                Table.instance.columns[i - dice1Value].columnCheckers.Add(Table.instance.columns[i].columnCheckers[Table.instance.columns[i].columnCheckers.Count - 1]);
                                targets.Add(i - dice1Value);
                            }
                            else
                            {
                                Table.instance.columns[0].columnCheckers.Add(Table.instance.columns[i].columnCheckers[Table.instance.columns[i].columnCheckers.Count - 1]);
                                targets.Add(0);
                            }
                            Table.instance.columns[i].columnCheckers.RemoveAt(Table.instance.columns[i].columnCheckers.Count - 1);
                            sources.Add(i);

                            break;
                        }
                    }
                }
            }
            // The candidate is stored with whatever steps were found, possibly fewer than two or
            // none. Then every logged step, including one passed in by PlaySingles, is undone
            // last-first.
            possibleMovesList.Add(new ValidMove(sources, targets, CalculatePrisonCount(Table.instance.columns), CalculateDoorCount(Table.instance.columns), CalculateOpenCount(Table.instance.columns)));
            for (int i = sources.Count - 1; i >= 0; i--)
            {
                Table.instance.columns[sources[i]].columnCheckers.Add(Table.instance.columns[targets[i]].columnCheckers[Table.instance.columns[targets[i]].columnCheckers.Count - 1]);
                Table.instance.columns[targets[i]].columnCheckers.RemoveAt(Table.instance.columns[targets[i]].columnCheckers.Count - 1);
            }

        }

    }

    /// <summary>
    /// Reads both dice and picks a generator: CollectCheckers when player.CheckIfMayCollect is
    /// already true, otherwise PlaySingles or PlayDoubles depending on whether the dice match.
    /// Nothing is evaluated unless player.type is the AI type. In that case the list stays as
    /// PlayTurn emptied it, and AIMove ends the turn.
    /// </summary>
    void AIEvaluateMoves()
    {
        int dice1Value = Table.instance.dice1.GetComponent<Dice>().value;
        int dice2Value = Table.instance.dice2.GetComponent<Dice>().value;

        if (player.type == (int)Player.Type.ai)
        {
            
            if (player.CheckIfMayCollect())
            {
                // Starts with fresh empty lists and four uses. For two different dice the four is
                // not read, and the zeroed dice track what has been used instead.
                CollectCheckers(dice1Value, dice2Value, new List<int>(), new List<int>(), 4);
            }
            else
            {
                if (dice1Value != dice2Value)
                {
                    Debug.Log("PlaySingle");
                    PlaySingles();
                }
                else
                {
                    Debug.Log("PlayDouble");
                    PlayDoubles();
                }
            }

            // Each SortList call draws a new chance value and reorders the whole list, and several
            // generator paths have already sorted. The order AIMove sees is therefore the one from
            // this final call.
            SortList();


        }

    }

    /// <summary>
    /// Records a sequence that stopped before all four die uses were spent, so the candidate has
    /// fewer than four steps and may have none. It then restores the table by undoing the steps
    /// last-first and sorts. Callers return right after it.
    /// </summary>
    void PrematureEnding(List<int> _sources, List<int> _targets)
    {
        possibleMovesList.Add(new ValidMove(_sources, _targets, CalculatePrisonCount(Table.instance.columns), CalculateDoorCount(Table.instance.columns), CalculateOpenCount(Table.instance.columns)));
        for (int i = _sources.Count - 1; i >= 0; i--)
        {
            Table.instance.columns[_sources[i]].columnCheckers.Add(Table.instance.columns[_targets[i]].columnCheckers[Table.instance.columns[_targets[i]].columnCheckers.Count - 1]);
            Table.instance.columns[_targets[i]].columnCheckers.RemoveAt(Table.instance.columns[_targets[i]].columnCheckers.Count - 1);
        }

        SortList();
    }
    /// <summary>
    /// Builds a random permutation. Each round picks a uniform index in 0..Count-1 (the integer
    /// Random.Range excludes its upper bound), moves that candidate to the new list and removes it
    /// from the old one, so every candidate appears exactly once. The old list object ends up
    /// empty.
    /// </summary>
    void possibleMovesRandomSort()
    {
        List<ValidMove> tempList = possibleMovesList;
        possibleMovesList = new List<ValidMove>();

        while (tempList.Count > 0)
        {
            int i = UnityEngine.Random.Range(0, tempList.Count);

            possibleMovesList.Add(tempList[i]);
            tempList.RemoveAt(i);

        }
    }

    /// <summary>
    /// Sorts ascending by prison count, then door count, then open count descending; SortList
    /// reverses afterwards. Example with (prison, door, open) values A(1,2,3), B(1,2,1), C(0,5,0):
    /// they sort to C, A, B and reverse to B, A, C. With _checkPrison false, prisons are ignored:
    /// the order is A, B, C, the reverse is C, B, A, and C is played. List.Sort is not stable, so
    /// candidates equal on every key may come out in any order.
    /// </summary>
    void possibleMovesBestSort(bool _checkPrison)
    {
        possibleMovesList.Sort((ValidMove a, ValidMove b) =>
        {
            if (_checkPrison)
            {
                if (a.prisonCount.CompareTo(b.prisonCount) != 0) return a.prisonCount.CompareTo(b.prisonCount);
                else if (a.doorCount.CompareTo(b.doorCount) != 0) return a.doorCount.CompareTo(b.doorCount);
                else return b.openCount.CompareTo(a.openCount);
            }
            else
            {
                if (a.doorCount.CompareTo(b.doorCount) != 0) return a.doorCount.CompareTo(b.doorCount);
                else return b.openCount.CompareTo(a.openCount);
            }
        });
    }

    /// <summary>
    /// Orders the candidates by AILevel so that index 0 is the move AIMove plays. chance comes from
    /// the integer Random.Range(0, 100), so it is a whole number from 0 to 99. Medium uses the full
    /// ranking for 81..99 (19%), doors and opens only for 11..80 (70%), and random order for 0..10
    /// (11%). Hard splits the same way as 79%, 17% and 4%. Easy is always random, and any other
    /// level always uses the full ranking.
    /// </summary>
    void SortList()
    {
        float chance = UnityEngine.Random.Range(0, 100);

        if (Table.AILevel == (int)Table.AILevels.easy)
        {
            possibleMovesRandomSort();
        }
        else if (Table.AILevel == (int)Table.AILevels.medium)
        {
            if (chance > 80)
            {
                possibleMovesBestSort(true);
            }
            else if (chance > 10)
            {
                possibleMovesBestSort(false);
            }
            else
            {
                possibleMovesRandomSort();
            }
        }
        else if (Table.AILevel == (int)Table.AILevels.hard)
        {
            if (chance > 20)
            {
                possibleMovesBestSort(true);
            }
            else if (chance > 3)
            {
                possibleMovesBestSort(false);
            }
            else
            {
                possibleMovesRandomSort();
            }
        }
        else
        {
            possibleMovesBestSort(true);
        }

        // possibleMovesBestSort leaves the highest-ranked candidate last, so reversing puts it at
        // index 0. A random order stays random after reversing.
        possibleMovesList.Reverse();

        // While turn is below 3, if the front and back candidates tie on prisons and doors and the
        // front has fewer open columns, the whole list is reversed. Example: front open 1, back
        // open 3, other counts equal, so the list is reversed and the former last candidate is
        // played. Only the two ends are compared.
        if (Table.instance.turn < 3 && possibleMovesList.Count > 0)
        {
            if (possibleMovesList[0].prisonCount == possibleMovesList[possibleMovesList.Count - 1].prisonCount)
            {
                if (possibleMovesList[0].doorCount == possibleMovesList[possibleMovesList.Count - 1].doorCount)
                {
                    if (possibleMovesList[0].openCount < possibleMovesList[possibleMovesList.Count - 1].openCount)
                    {
                        possibleMovesList.Reverse();
                    }
                }
            }
        }

    }

    /// <summary>
    /// Generates candidates for two different dice without bearing off; a target must be above 0.
    /// Each die order is tried in turn by applying trial moves and undoing them. As soon as a first
    /// move makes player.CheckIfMayCollect true, the rest of the turn is handed to CollectCheckers
    /// and the search stops. If neither order gives a two-move sequence, candidates that use one
    /// die alone are listed instead.
    /// </summary>
    void PlaySingles()
    {
        //Tekli fiş + normal zar:
        int dice1Value = Table.instance.dice1.GetComponent<Dice>().value;
        int dice2Value = Table.instance.dice2.GetComponent<Dice>().value;
        bool noSpecialMove = true;


        //Önce kare1 kare2 veya kare2 kare1 hareketləri araƟdırılıyor:
        for (int i = 24; i >= 1; i--)
        {
            if ((Table.instance.columns[i].columnCheckers.Count == 1 && Table.instance.columns[i].columnCheckers[0].type == (int)Checker.Type.checker) || (Table.instance.columns[i].columnCheckers.Count > 1 && Table.instance.columns[i].columnCheckers[1].type == (int)Checker.Type.checker))
            {
                if (i - dice1Value > 0)
                {
                    // Target test: an empty column, a column with a single checker of either side,
                    // or a column whose index 1 is own. Landing on a single opponent checker puts
                    // ours at index 1 above it, which CalculatePrisonCount then counts as a
                    // prison. Example: dice1 3 moves a checker from column 13 onto column 10
                    // holding one opponent checker, giving [opponent, own] on column 10.
                    if (Table.instance.columns[i - dice1Value].columnCheckers.Count <= 1 || (Table.instance.columns[i - dice1Value].columnCheckers.Count > 1 && Table.instance.columns[i - dice1Value].columnCheckers[1].type == (int)Checker.Type.checker))
                    {

                        Table.instance.columns[i - dice1Value].columnCheckers.Add(Table.instance.columns[i].columnCheckers[Table.instance.columns[i].columnCheckers.Count - 1]);
                        Table.instance.columns[i].columnCheckers.RemoveAt(Table.instance.columns[i].columnCheckers.Count - 1);

                        // The first move alone allows bearing off. dice1Value is zeroed to mark
                        // that die used, the move is passed in the lists, and CollectCheckers
                        // plays the other die and restores this move along with its own. Returning
                        // here skips the remaining first moves and the second pass.
                        if (player.CheckIfMayCollect())
                        {
                            List<int> sources = new List<int>();
                            sources.Add(i);
                            List<int> targets = new List<int>();
                            targets.Add(i - dice1Value);

                            dice1Value = 0;
                            CollectCheckers(dice1Value, dice2Value, sources, targets, 1);


                            return;
                        }
                        else
                        {
                            // Second move with dice2Value, scanned from column 24 down over the
                            // board as it stands after the first move, so the same checker can
                            // move twice. Example: dice 3 and 5, with a lone own checker on 13. It
                            // goes to 10 with dice1, then j = 10 takes it on to 5 with dice2,
                            // logged as 13 to 10 and 10 to 5.
                            for (int j = 24; j >= 1; j--)
                            {
                                if ((Table.instance.columns[j].columnCheckers.Count == 1 && Table.instance.columns[j].columnCheckers[0].type == (int)Checker.Type.checker) || (Table.instance.columns[j].columnCheckers.Count > 1 && Table.instance.columns[j].columnCheckers[1].type == (int)Checker.Type.checker))
                                {

                                    if (j - dice2Value > 0)
                                    {

                                        if (Table.instance.columns[j - dice2Value].columnCheckers.Count <= 1 || (Table.instance.columns[j - dice2Value].columnCheckers.Count > 1 && Table.instance.columns[j - dice2Value].columnCheckers[1].type == (int)Checker.Type.checker))
                                        {

                                            Table.instance.columns[j - dice2Value].columnCheckers.Add(Table.instance.columns[j].columnCheckers[Table.instance.columns[j].columnCheckers.Count - 1]);
                                            Table.instance.columns[j].columnCheckers.RemoveAt(Table.instance.columns[j].columnCheckers.Count - 1);

                                            List<int> sources = new List<int>();
                                            sources.Add(i);
                                            sources.Add(j);
                                            List<int> targets = new List<int>();
                                            targets.Add(i - dice1Value);
                                            targets.Add(j - dice2Value);

                                            possibleMovesList.Add(new ValidMove(sources, targets, CalculatePrisonCount(Table.instance.columns), CalculateDoorCount(Table.instance.columns), CalculateOpenCount(Table.instance.columns)));
                                            noSpecialMove = false;

                                            // The second move is undone right after its candidate
                                            // is stored, so the next j sees the board with only
                                            // the first move applied.
                                            Table.instance.columns[j].columnCheckers.Add(Table.instance.columns[j - dice2Value].columnCheckers[Table.instance.columns[j - dice2Value].columnCheckers.Count - 1]);
                                            Table.instance.columns[j - dice2Value].columnCheckers.RemoveAt(Table.instance.columns[j - dice2Value].columnCheckers.Count - 1);

                                        }


                                    }
                                }
                            }
                            // Undoes the first move after all second moves have been tried. It is
                            // skipped only on the CollectCheckers path, where that method restores
                            // the move itself.
                            Table.instance.columns[i].columnCheckers.Add(Table.instance.columns[i - dice1Value].columnCheckers[Table.instance.columns[i - dice1Value].columnCheckers.Count - 1]);
                            Table.instance.columns[i - dice1Value].columnCheckers.RemoveAt(Table.instance.columns[i - dice1Value].columnCheckers.Count - 1);
                        }


                    }


                }
            }
        }

        //Sonra kare2 kare1 veya kare1 kare2 hareketləri araƟdırılıyor:
        for (int i = 24; i >= 1; i--)
        {
            // The same search with the dice in the other order, so a second move that only becomes
            // possible once the other die is played first is also found. Two checkers moved by
            // different dice can therefore appear twice, once per order.
            if ((Table.instance.columns[i].columnCheckers.Count == 1 && Table.instance.columns[i].columnCheckers[0].type == (int)Checker.Type.checker) || (Table.instance.columns[i].columnCheckers.Count > 1 && Table.instance.columns[i].columnCheckers[1].type == (int)Checker.Type.checker))
            {
                if (i - dice2Value > 0)
                {
                    if (Table.instance.columns[i - dice2Value].columnCheckers.Count <= 1 || (Table.instance.columns[i - dice2Value].columnCheckers.Count > 1 && Table.instance.columns[i - dice2Value].columnCheckers[1].type == (int)Checker.Type.checker))
                    {

                        Table.instance.columns[i - dice2Value].columnCheckers.Add(Table.instance.columns[i].columnCheckers[Table.instance.columns[i].columnCheckers.Count - 1]);
                        Table.instance.columns[i].columnCheckers.RemoveAt(Table.instance.columns[i].columnCheckers.Count - 1);


                        if (player.CheckIfMayCollect())
                        {
                            List<int> sources = new List<int>();
                            sources.Add(i);
                            List<int> targets = new List<int>();
                            targets.Add(i - dice2Value);

                            dice2Value = 0;

                            CollectCheckers(dice1Value, dice2Value, sources, targets, 1);

                            return;

                        }
                        else
                        {

                            for (int j = 24; j >= 1; j--)
                            {
                                if ((Table.instance.columns[j].columnCheckers.Count == 1 && Table.instance.columns[j].columnCheckers[0].type == (int)Checker.Type.checker) || (Table.instance.columns[j].columnCheckers.Count > 1 && Table.instance.columns[j].columnCheckers[1].type == (int)Checker.Type.checker))
                                {

                                    if (j - dice1Value > 0)
                                    {

                                        if (Table.instance.columns[j - dice1Value].columnCheckers.Count <= 1 || (Table.instance.columns[j - dice1Value].columnCheckers.Count > 1 && Table.instance.columns[j - dice1Value].columnCheckers[1].type == (int)Checker.Type.checker))
                                        {

                                            Table.instance.columns[j - dice1Value].columnCheckers.Add(Table.instance.columns[j].columnCheckers[Table.instance.columns[j].columnCheckers.Count - 1]);
                                            Table.instance.columns[j].columnCheckers.RemoveAt(Table.instance.columns[j].columnCheckers.Count - 1);

                                            List<int> sources = new List<int>();
                                            sources.Add(i);
                                            sources.Add(j);
                                            List<int> targets = new List<int>();
                                            targets.Add(i - dice2Value);
                                            targets.Add(j - dice1Value);

                                            possibleMovesList.Add(new ValidMove(sources, targets, CalculatePrisonCount(Table.instance.columns), CalculateDoorCount(Table.instance.columns), CalculateOpenCount(Table.instance.columns)));
                                            noSpecialMove = false;


                                            Table.instance.columns[j].columnCheckers.Add(Table.instance.columns[j - dice1Value].columnCheckers[Table.instance.columns[j - dice1Value].columnCheckers.Count - 1]);
                                            Table.instance.columns[j - dice1Value].columnCheckers.RemoveAt(Table.instance.columns[j - dice1Value].columnCheckers.Count - 1);

                                        }


                                    }
                                }
                            }
                            Table.instance.columns[i].columnCheckers.Add(Table.instance.columns[i - dice2Value].columnCheckers[Table.instance.columns[i - dice2Value].columnCheckers.Count - 1]);
                            Table.instance.columns[i - dice2Value].columnCheckers.RemoveAt(Table.instance.columns[i - dice2Value].columnCheckers.Count - 1);
                        }

                    }


                }
            }
        }

        //Normal hareket yoksa araƟdırılıyor:
        if (noSpecialMove)
        {
            // Reached when neither order gave a two-move sequence. Each legal single move of
            // either die becomes its own one-step candidate, and the table is not changed in this
            // branch.
            Debug.Log("GELE SINGLE");
            //Kare 1 hareketi:
            for (int i = 24; i >= 1; i--)
            {
                if ((Table.instance.columns[i].columnCheckers.Count == 1 && Table.instance.columns[i].columnCheckers[0].type == (int)Checker.Type.checker) || (Table.instance.columns[i].columnCheckers.Count > 1 && Table.instance.columns[i].columnCheckers[1].type == (int)Checker.Type.checker))
                {
                    if (i - dice1Value > 0)
                    {
                        if (Table.instance.columns[i - dice1Value].columnCheckers.Count <= 1 || (Table.instance.columns[i - dice1Value].columnCheckers.Count > 1 && Table.instance.columns[i - dice1Value].columnCheckers[1].type == (int)Checker.Type.checker))
                        {
                            List<int> sources = new List<int>();
                            sources.Add(i);
                            List<int> targets = new List<int>();
                            targets.Add(i - dice1Value);

                            possibleMovesList.Add(new ValidMove(sources, targets, CalculatePrisonCount(Table.instance.columns), CalculateDoorCount(Table.instance.columns), CalculateOpenCount(Table.instance.columns)));
                        }


                    }

                }

            }


            //Kare 2 hareketi:
            for (int i = 24; i >= 1; i--)
            {
                if ((Table.instance.columns[i].columnCheckers.Count == 1 && Table.instance.columns[i].columnCheckers[0].type == (int)Checker.Type.checker) || (Table.instance.columns[i].columnCheckers.Count > 1 && Table.instance.columns[i].columnCheckers[1].type == (int)Checker.Type.checker))
                {
                    if (i - dice2Value > 0)
                    {
                        if (Table.instance.columns[i - dice2Value].columnCheckers.Count <= 1 || (Table.instance.columns[i - dice2Value].columnCheckers.Count > 1 && Table.instance.columns[i - dice2Value].columnCheckers[1].type == (int)Checker.Type.checker))
                        {
                            List<int> sources = new List<int>();
                            sources.Add(i);
                            List<int> targets = new List<int>();
                            targets.Add(i - dice2Value);

                            possibleMovesList.Add(new ValidMove(sources, targets, CalculatePrisonCount(Table.instance.columns), CalculateDoorCount(Table.instance.columns), CalculateOpenCount(Table.instance.columns)));
                        }


                    }

                }


            }


        }
    }

    /// <summary>
    /// Generates candidates for a double by depth-first search four levels deep (i, j, k, l). Each
    /// level applies one move of dice1Value, scanning from column 24 down, and undoes it after its
    /// inner level has been explored. Any level where CheckIfMayCollect turns true hands the
    /// applied moves and the remaining uses (3, 2 or 1) to CollectCheckers and returns at once.
    /// When no full four-move sequence exists, one fallback sequence as long as the deepest level
    /// reached is built afterwards.
    /// </summary>
    void PlayDoubles()
    {
        int dice1Value = Table.instance.dice1.GetComponent<Dice>().value;
        // The deepest level at which a move was made: -1 when no first move exists, otherwise 1 to
        // 4. Each level raises it to its own number once its inner search is done, so it ends as
        // the maximum depth over the whole search.
        int movesBeforeGele = -1;

        //tek tek kare1
        for (int i = 24; i >= 1; i--)
        {
            if ((Table.instance.columns[i].columnCheckers.Count == 1 && Table.instance.columns[i].columnCheckers[0].type == (int)Checker.Type.checker) || (Table.instance.columns[i].columnCheckers.Count > 1 && Table.instance.columns[i].columnCheckers[1].type == (int)Checker.Type.checker))
            {
                if (i - dice1Value > 0 && ((Table.instance.columns[i - dice1Value].columnCheckers.Count <= 1 || (Table.instance.columns[i - dice1Value].columnCheckers.Count > 1 && Table.instance.columns[i - dice1Value].columnCheckers[1].type == (int)Checker.Type.checker))))
                {
                    Table.instance.columns[i - dice1Value].columnCheckers.Add(Table.instance.columns[i].columnCheckers[Table.instance.columns[i].columnCheckers.Count - 1]);
                    Table.instance.columns[i].columnCheckers.RemoveAt(Table.instance.columns[i].columnCheckers.Count - 1);


                    // Checked right after each first trial move. A true result ends the whole
                    // search, even if other first moves could lead to four-move sequences.
                    if (player.CheckIfMayCollect())
                    {
                        Debug.Log("toplaarı 1");

                        List<int> sources = new List<int>();
                        sources.Add(i);
                        List<int> targets = new List<int>();
                        targets.Add(i - dice1Value);

                        CollectCheckers(dice1Value, dice1Value, sources, targets, 3);

                        return;

                    }
                    else
                    {
                        for (int j = 24; j >= 1; j--)
                        {
                            if ((Table.instance.columns[j].columnCheckers.Count == 1 && Table.instance.columns[j].columnCheckers[0].type == (int)Checker.Type.checker) || (Table.instance.columns[j].columnCheckers.Count > 1 && Table.instance.columns[j].columnCheckers[1].type == (int)Checker.Type.checker))
                            {
                                if (j - dice1Value > 0 && ((Table.instance.columns[j - dice1Value].columnCheckers.Count <= 1 || (Table.instance.columns[j - dice1Value].columnCheckers.Count > 1 && Table.instance.columns[j - dice1Value].columnCheckers[1].type == (int)Checker.Type.checker))))
                                {
                                    Table.instance.columns[j - dice1Value].columnCheckers.Add(Table.instance.columns[j].columnCheckers[Table.instance.columns[j].columnCheckers.Count - 1]);
                                    Table.instance.columns[j].columnCheckers.RemoveAt(Table.instance.columns[j].columnCheckers.Count - 1);


                                    if (player.CheckIfMayCollect())
                                    {

                                        Debug.Log("toplaarı 2 ---- " + i + " " + j);


                                        List<int> sources = new List<int>();
                                        sources.Add(i);
                                        sources.Add(j);

                                        List<int> targets = new List<int>();
                                        targets.Add(i - dice1Value);
                                        targets.Add(j - dice1Value);


                                        CollectCheckers(dice1Value, dice1Value, sources, targets, 2);

                                        return;
                                    }
                                    else
                                    {
                                        for (int k = 24; k >= 1; k--)
                                        {
                                            if ((Table.instance.columns[k].columnCheckers.Count == 1 && Table.instance.columns[k].columnCheckers[0].type == (int)Checker.Type.checker) || (Table.instance.columns[k].columnCheckers.Count > 1 && Table.instance.columns[k].columnCheckers[1].type == (int)Checker.Type.checker))
                                            {
                                                if (k - dice1Value > 0 && ((Table.instance.columns[k - dice1Value].columnCheckers.Count <= 1 || (Table.instance.columns[k - dice1Value].columnCheckers.Count > 1 && Table.instance.columns[k - dice1Value].columnCheckers[1].type == (int)Checker.Type.checker))))
                                                {
                                                    Table.instance.columns[k - dice1Value].columnCheckers.Add(Table.instance.columns[k].columnCheckers[Table.instance.columns[k].columnCheckers.Count - 1]);
                                                    Table.instance.columns[k].columnCheckers.RemoveAt(Table.instance.columns[k].columnCheckers.Count - 1);

                                                    if (player.CheckIfMayCollect())
                                                    {
                                                        Debug.Log("toplaarı 3");

                                                        List<int> sources = new List<int>();
                                                        sources.Add(i);
                                                        sources.Add(j);
                                                        sources.Add(k);

                                                        List<int> targets = new List<int>();
                                                        targets.Add(i - dice1Value);
                                                        targets.Add(j - dice1Value);
                                                        targets.Add(k - dice1Value);


                                                        CollectCheckers(dice1Value, dice1Value, sources, targets, 1);

                                                        return;

                                                    }
                                                    else
                                                    {
                                                        for (int l = 24; l >= 1; l--)
                                                        {
                                                            if ((Table.instance.columns[l].columnCheckers.Count == 1 && Table.instance.columns[l].columnCheckers[0].type == (int)Checker.Type.checker) || (Table.instance.columns[l].columnCheckers.Count > 1 && Table.instance.columns[l].columnCheckers[1].type == (int)Checker.Type.checker))
                                                            {
                                                                if (l - dice1Value > 0 && ((Table.instance.columns[l - dice1Value].columnCheckers.Count <= 1 || (Table.instance.columns[l - dice1Value].columnCheckers.Count > 1 && Table.instance.columns[l - dice1Value].columnCheckers[1].type == (int)Checker.Type.checker))))
                                                                {
                                                                    Table.instance.columns[l - dice1Value].columnCheckers.Add(Table.instance.columns[l].columnCheckers[Table.instance.columns[l].columnCheckers.Count - 1]);
                                                                    Table.instance.columns[l].columnCheckers.RemoveAt(Table.instance.columns[l].columnCheckers.Count - 1);

                                                                    List<int> sources = new List<int>();
                                                                    sources.Add(i);
                                                                    sources.Add(j);
                                                                    sources.Add(k);
                                                                    sources.Add(l);

                                                                    List<int> targets = new List<int>();
                                                                    targets.Add(i - dice1Value);
                                                                    targets.Add(j - dice1Value);
                                                                    targets.Add(k - dice1Value);
                                                                    targets.Add(l - dice1Value);

                                                                    possibleMovesList.Add(new ValidMove(sources, targets, CalculatePrisonCount(Table.instance.columns), CalculateDoorCount(Table.instance.columns), CalculateOpenCount(Table.instance.columns)));
                                                                    Debug.Log("possibleMovesList ekleme : " + possibleMovesList.Count);

                                                                    // A sequence that uses all four moves exists, which
                                                                    // turns off the fallback below.
                                                                    movesBeforeGele = 4;


                                                                    Table.instance.columns[l].columnCheckers.Add(Table.instance.columns[l - dice1Value].columnCheckers[Table.instance.columns[l - dice1Value].columnCheckers.Count - 1]);
                                                                    Table.instance.columns[l - dice1Value].columnCheckers.RemoveAt(Table.instance.columns[l - dice1Value].columnCheckers.Count - 1);

                                                                }


                                                            }

                                                        }
                                                        Table.instance.columns[k].columnCheckers.Add(Table.instance.columns[k - dice1Value].columnCheckers[Table.instance.columns[k - dice1Value].columnCheckers.Count - 1]);
                                                        Table.instance.columns[k - dice1Value].columnCheckers.RemoveAt(Table.instance.columns[k - dice1Value].columnCheckers.Count - 1);

                                                        // Runs after every third-level move has had its
                                                        // fourth-level search, recording that at least three
                                                        // moves in a row were possible.
                                                        if (movesBeforeGele < 3)
                                                        {
                                                            movesBeforeGele = 3;
                                                        }
                                                        Debug.Log("movesBeforeGele : " + movesBeforeGele);

                                                    }


                                                }


                                            }

                                        }
                                        Table.instance.columns[j].columnCheckers.Add(Table.instance.columns[j - dice1Value].columnCheckers[Table.instance.columns[j - dice1Value].columnCheckers.Count - 1]);
                                        Table.instance.columns[j - dice1Value].columnCheckers.RemoveAt(Table.instance.columns[j - dice1Value].columnCheckers.Count - 1);

                                        if (movesBeforeGele < 2)
                                        {
                                            movesBeforeGele = 2;
                                        }
                                        Debug.Log("movesBeforeGele : " + movesBeforeGele);

                                    }


                                }


                            }

                        }
                        Table.instance.columns[i].columnCheckers.Add(Table.instance.columns[i - dice1Value].columnCheckers[Table.instance.columns[i - dice1Value].columnCheckers.Count - 1]);
                        Table.instance.columns[i - dice1Value].columnCheckers.RemoveAt(Table.instance.columns[i - dice1Value].columnCheckers.Count - 1);

                        if (movesBeforeGele < 1)
                        {
                            movesBeforeGele = 1;
                        }
                        Debug.Log("movesBeforeGele : " + movesBeforeGele);
                    }


                }


            }

        }

        // Fallback when no sequence used all four moves. It plays movesBeforeGele moves greedily,
        // each time taking the highest movable column, and records them as one candidate. Example:
        // movesBeforeGele 2, dice 6, highest movable column 20. The first step 20 to 14 drops the
        // count to 1 and restarts the scan at 24; the next movable column found gives the second
        // step, the count reaches 0, and the two steps are stored.
        if (movesBeforeGele < 4)
        {
            Debug.Log("GELE DOUBLE: " + possibleMovesList.Count + " " + movesBeforeGele);
            //gelecek moves
            List<int> sources = new List<int>();
            List<int> targets = new List<int>();
            List<int> geriAlInds = new List<int>();

            for (int i = 24; i >= 1; i--)
            {
                if ((Table.instance.columns[i].columnCheckers.Count == 1 && Table.instance.columns[i].columnCheckers[0].type == (int)Checker.Type.checker) || (Table.instance.columns[i].columnCheckers.Count > 1 && Table.instance.columns[i].columnCheckers[1].type == (int)Checker.Type.checker))
                {
                    if (i - dice1Value > 0 && ((Table.instance.columns[i - dice1Value].columnCheckers.Count <= 1 || (Table.instance.columns[i - dice1Value].columnCheckers.Count > 1 && Table.instance.columns[i - dice1Value].columnCheckers[1].type == (int)Checker.Type.checker))))
                    {
                        Debug.Log("kalan gele " + movesBeforeGele);

                        Table.instance.columns[i - dice1Value].columnCheckers.Add(Table.instance.columns[i].columnCheckers[Table.instance.columns[i].columnCheckers.Count - 1]);
                        Table.instance.columns[i].columnCheckers.RemoveAt(Table.instance.columns[i].columnCheckers.Count - 1);

                        // geriAlInds keeps each source column in order, so the loop after the scan
                        // can undo every fallback move whether or not a candidate was stored.
                        geriAlInds.Add(i);


                        sources.Add(i);
                        targets.Add(i - dice1Value);
                        movesBeforeGele--;

                        // When movesBeforeGele started at -1 no first move exists, so the scan
                        // finds nothing and this test is not reached. If the scan runs out of
                        // moves before the count reaches 0, no candidate is added.
                        if (movesBeforeGele == 0)
                        {
                            Debug.Log("i want to break free");

                            possibleMovesList.Add(new ValidMove(sources, targets, CalculatePrisonCount(Table.instance.columns), CalculateDoorCount(Table.instance.columns), CalculateOpenCount(Table.instance.columns)));

                            break;
                        }
                        else
                        {
                            // Setting i to 25 lets the loop's i-- restart the scan at column 24
                            // after each move, so every step takes the highest movable column of
                            // the updated board.
                            i = 25;
                        }
                    }


                }

            }
            Debug.Log("ne ayak müdür" + geriAlInds.Count);
            // Undoes the fallback moves last-first. Each one pops the top checker of source -
            // dice1Value back to its source, restoring the board before AIMove replays the chosen
            // candidate.
            for (int i = geriAlInds.Count - 1; i >= 0; i--)
            {
                Debug.Log("geri al " + i + " " + geriAlInds[i]);
                Table.instance.columns[geriAlInds[i]].columnCheckers.Add(Table.instance.columns[geriAlInds[i] - dice1Value].columnCheckers[Table.instance.columns[geriAlInds[i] - dice1Value].columnCheckers.Count - 1]);
                Table.instance.columns[geriAlInds[i] - dice1Value].columnCheckers.RemoveAt(Table.instance.columns[geriAlInds[i] - dice1Value].columnCheckers.Count - 1);

            }

        }

    }

    /// <summary>
    /// Plays possibleMovesList[0] on the live table one step at a time, waiting CHECKER_SPEED after
    /// each step. It then zeroes both dice, clears flag and calls CheckEndGame; with no candidates
    /// it calls EndTurn instead. It relies on the board matching the state the candidate was built
    /// from.
    /// </summary>
    IEnumerator AIMove()
    {

        Debug.Log("possibleMovesList.Count: " + possibleMovesList.Count);
        if (possibleMovesList.Count > 0)
        {
            for (int i = 0; i < possibleMovesList[0].sourceColumns.Count; i++)
            {
                Debug.Log("Result = " + i + " " + possibleMovesList[0].sourceColumns[i] + " --> " + possibleMovesList[0].targetColumns[i]);
                // Each step moves the top checker of the source column onto the target, so the
                // steps must be played in logged order. A later step may move the checker that an
                // earlier step placed, as in 13 to 10 followed by 10 to 5.
                Table.instance.columns[possibleMovesList[0].targetColumns[i]].columnCheckers.Add(Table.instance.columns[possibleMovesList[0].sourceColumns[i]].columnCheckers[Table.instance.columns[possibleMovesList[0].sourceColumns[i]].columnCheckers.Count - 1]);
                Table.instance.columns[possibleMovesList[0].sourceColumns[i]].columnCheckers.Remove(Table.instance.columns[possibleMovesList[0].sourceColumns[i]].columnCheckers[Table.instance.columns[possibleMovesList[0].sourceColumns[i]].columnCheckers.Count - 1]);

                Table.instance.OrganizeCheckers();


                yield return new WaitForSeconds(Table.instance.CHECKER_SPEED);
            }
            // The dice are zeroed only after the last step. flag is cleared only after all steps,
            // so Update does not start another roll while the moves are still being played.
            Table.instance.dice1.GetComponent<Dice>().value = 0;
            Table.instance.dice2.GetComponent<Dice>().value = 0;
            flag = false;
            Table.instance.CheckEndGame();
        }
        else
        {
            // No candidate was found. The turn ends without moving, and flag is cleared so that
            // this player's next turn starts a new roll.
            Debug.Log("MOVE YOK");
            Table.instance.EndTurn();
            flag = false;

        }
        yield return new WaitForSeconds(Table.instance.CHECKER_SPEED);

    }

    #endregion

}
