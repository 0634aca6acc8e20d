/*
 * Each instance is one piece on a board of numbered columns, belonging to the WHITE or BLACK side.
 * A click on a piece of the active player's side calls CheckIfMoveIsPossible, which marks each
 * reachable column in Table.instance.columns as unlocked and paints it yellow. While the piece is
 * selected, Update drags it under the cursor and highlights the hovered column. Releasing it over
 * an unlocked column calls moveTo, which uses up dice values, records an undo entry, updates the
 * piece's column and row, and may emit the move over the socket. All game state is shared through
 * Table.instance: columns, both dice, doubleMoveCount, raycastColumn and the players.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class Checker : MonoBehaviour
{
    /// <summary>
    /// Starts as Idle. SelectChecker sets Selected and DeselectChecker sets Idle again; Update only
    /// does work while the state is Selected.
    /// </summary>
    public State state = State.Idle;

    /// <summary>
    /// The side values used in type. CheckIfMoveIsPossible moves WHITE upward toward column 25 and
    /// BLACK downward toward column 0.
    /// </summary>
    public const int WHITE = 0;
    public const int BLACK = 1;

    /// <summary>
    /// Holds WHITE or BLACK as an int, and is compared with the players' type to decide whose turn
    /// the piece belongs to; the Type enum below is not what is stored here.
    /// </summary>
    public int type = 0;

    public const float DEFAULT_Y = 1f;

    public const float COLLECT_X = 1f;
    public const float COLLECT_Y = 1f;
    public const float COLLECT_Z_WHITE = 1f;
    public const float COLLECT_Z_BLACK = -1f;

    public const float OFFSET_Z = 1f;
    public const float HEIGHT = 0.2f;
    public const float RADIUS = 1f;
    /// <summary>
    /// rowNo is this piece's index in its column's columnCheckers list, so 0 is the first piece in
    /// the list; moveTo sets it to Count - 1 after appending. columnNo indexes
    /// Table.instance.columns, where 25 is the collection target for WHITE and 0 the one for BLACK.
    /// </summary>
    public int rowNo = 0;
    public int columnNo = 0;

    float distance = 0;


    public enum State
    {
        Idle,
        Selected,
        Collected
    }

    public enum Type
    {
        opponent,
        checker
    }

    /// <summary>
    /// Packs type, rowNo and a mirrored column number into a JSON object for moveTo's network
    /// message.
    /// </summary>
    public JSONObject toJson()
    {
        JSONObject jsonSend = new JSONObject(JSONObject.Type.OBJECT);
        jsonSend.AddField("type", this.type);
        jsonSend.AddField("rowNo", this.rowNo);
        // The column is mirrored before sending: column 3 is written as 22, and collection column
        // 25 is written as 0.
        jsonSend.AddField("columnNo", 25 - this.columnNo);

        return jsonSend;
    }


    /// <summary>
    /// Reads the three fields back as written, with no mirroring. A toJson then fromJson round trip
    /// on the same object therefore turns columnNo c into 25 - c.
    /// </summary>
    public void fromJson(JSONObject _json)
    {
        this.type = _json.GetField("type").i;
        this.rowNo = _json.GetField("rowNo").i;
        this.columnNo = _json.GetField("columnNo").i;
    }


    /// <summary>
    /// Runs every frame but only acts on a selected piece, making it follow the cursor and keeping
    /// one hovered column highlighted.
    /// </summary>
    void Update()
    {
        if (this.state == State.Selected)
        {
            // Places the piece where the cursor ray meets the horizontal plane at height 1.5, so
            // it floats above the board while dragged.
            this.transform.position = GetWorldPositionOnPlane(Input.mousePosition, 1.5f);

            RaycastHit hit;

            // SelectChecker moved this piece to layer 2, Unity's Ignore Raycast layer, so this ray
            // hits the column or piece underneath instead of the dragged piece.
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100f))
            {
                Column raycastColumn = null;
                if (hit.transform.tag == "Column")
                {
                    raycastColumn = hit.transform.GetComponent<Column>();
                }
                else if (hit.transform.tag == "Checker")
                {
                    // Hovering another piece counts as hovering its column; that piece's columnNo
                    // is used as the index.
                    raycastColumn = Table.instance.columns[hit.transform.GetComponent<Checker>().columnNo];
                }
                // Colors change only when the hover moves to a different column, not every frame.
                // Table.instance.raycastColumn is dereferenced below, so it must already hold a
                // column; emptyColumn is the placeholder used when nothing is hovered.
                if (raycastColumn != null && raycastColumn != Table.instance.raycastColumn)
                {
                    if (raycastColumn.unlocked == true)
                    {
                        // Only an unlocked hover target turns green. A locked column under the
                        // cursor keeps its color but still becomes the tracked raycastColumn.
                        raycastColumn.GetComponent<MeshRenderer>().material.SetColor("_Color", new Color(0f, 255f, 0f, 0.45f));
                    }
                    // The column the cursor just left goes back to yellow if it is a legal target,
                    // or fully transparent otherwise.
                    if (Table.instance.raycastColumn.unlocked == true)
                    {
                        Table.instance.raycastColumn.GetComponent<MeshRenderer>().material.SetColor("_Color", new Color(255f, 255f, 0f, 0.45f));
                    }
                    else
                    {
                        Table.instance.raycastColumn.GetComponent<MeshRenderer>().material.SetColor("_Color", new Color(255f, 255f, 255f, 0f));
                    }
                    Table.instance.raycastColumn = raycastColumn;
                }
            }
            else
            {
                // When the ray hits nothing, every unlocked column is painted yellow again and the
                // hover is reset to emptyColumn, so no green highlight stays behind.
                for (int i = 0; i < Table.instance.columns.Count; i++)
                {
                    if (Table.instance.columns[i].unlocked == true)
                    {
                        Table.instance.columns[i].GetComponent<MeshRenderer>().material.SetColor("_Color", new Color(255f, 255f, 0f, 0.45f));
                        Table.instance.raycastColumn = Table.instance.emptyColumn;
                    }
                }
            }

        }

    }

    /// <summary>
    /// Selection needs four things: play is allowed, the table is ready to move, the click is not
    /// over a UI element, and this piece is on the active player's side. CheckIfMoveIsPossible runs
    /// with visual on, so it also unlocks and paints the targets that OnMouseUp later checks. A
    /// piece with no legal move is never selected.
    /// </summary>
    void OnMouseDown()
    {
        if (!Table.instance.youCanPlay)
        {
            return;
        }
        if (Table.instance.isReadyToMove)
        {
            if (!EventSystem.current.IsPointerOverGameObject() && state != State.Selected && Table.instance.players[Table.instance.activePlayer].type == this.type)
            {
                if (this.CheckIfMoveIsPossible())
                {
                    this.SelectChecker();
                    // The dice hint is turned off only after the first successful selection.
                    GameMenu.isHowtoSlideDiceActive = false;
                    GameMenu.instance.howtoSlideDice.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Ends a drag. Every path while Selected either calls moveTo or DeselectChecker, and moveTo
    /// itself deselects, so the piece always leaves the Selected state here.
    /// </summary>
    void OnMouseUp()
    {
        if (!Table.instance.youCanPlay)
        {
            return;
        }
        if (Table.instance.isReadyToMove)
        {
            if (state == State.Selected)
            {
                RaycastHit hit;

                if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100f))
                {
                    Column targetColumn;

                    // The target column is resolved the same way as in Update. A hit on the board
                    // surface or on anything else with another tag cancels the drag.
                    if (hit.transform.tag == "Column")
                    {
                        targetColumn = hit.transform.GetComponent<Column>();
                    }
                    else if (hit.transform.tag == "Checker")
                    {
                        targetColumn = Table.instance.columns[(hit.transform.GetComponent<Checker>().columnNo)];
                    }
                    else if (hit.transform.tag == "Table")
                    {
                        this.DeselectChecker();
                        return;
                    }
                    else
                    {
                        this.DeselectChecker();
                        return;
                    }

                    // Only columns unlocked by the CheckIfMoveIsPossible call made at selection
                    // time accept the piece; dropping on any other column cancels the move.
                    if (targetColumn.unlocked)
                    {
                        this.moveTo(targetColumn);
                    }
                    else
                    {
                        this.DeselectChecker();
                    }


                }else if (state == State.Selected)
                {
                    this.DeselectChecker();
                }
            }

        }
    }

    /// <summary>
    /// Moves the piece to the given column and consumes the matching dice. The order matters: the
    /// piece is appended to the new column's list before rowNo is computed from it, the undo entry
    /// and the JSON snapshot are taken before columnNo and rowNo change, and deselection comes
    /// after the fields are set.
    /// </summary>
    public void moveTo(Column _column)
    {
        // Takes the piece out of whichever column list holds it, so it is never listed in two
        // columns after the Add below.
        this.RemoveCheckerFromColumn();
        _column.columnCheckers.Add(this);

        // The move length in columns, the same in either direction. For example, from column 3 to
        // column 9 it is 6.
        float distance = Mathf.Abs(_column.columnNo - this.columnNo);

        Debug.Log(" Table.instance.doubleMoveCount " + Table.instance.doubleMoveCount);
        // The undo entry gets the old column and row, because the fields are only overwritten
        // further down.
        DiceDialog.recordMove(new UndoChecker(this, this.columnNo, this.rowNo));

        // Doubles branch: both dice are equal and steps remain in doubleMoveCount.
        if (Table.instance.dice1.GetComponent<Dice>().value == Table.instance.dice2.GetComponent<Dice>().value && Table.instance.doubleMoveCount > 0)
        {
            // Compares float division with integer division, so this holds only when distance is
            // an exact multiple of the die. With die 3 and distance 6, 2.0 equals 2 and two steps
            // are taken off doubleMoveCount. With distance 7, 2.33 does not equal 2.
            if (distance / Table.instance.dice1.GetComponent<Dice>().value == (int)distance / Table.instance.dice1.GetComponent<Dice>().value)
            {
                Table.instance.doubleMoveCount -= ((int)distance / Table.instance.dice1.GetComponent<Dice>().value);
                DiceDialog.playDice(Table.instance.dice1.GetComponent<Dice>().value);
            }
            else if (Table.instance.dice1.GetComponent<Dice>().value > distance)
            {
                Table.instance.doubleMoveCount -= (((int)distance / Table.instance.dice1.GetComponent<Dice>().value) + 1);
                DiceDialog.playDice(Table.instance.dice1.GetComponent<Dice>().value);
            }
            // Once the last double step is used, both dice are zeroed, and playDice is then given
            // 0.
            if (Table.instance.doubleMoveCount == 0)
            {
                Table.instance.dice1.GetComponent<Dice>().value = 0;
                Table.instance.dice2.GetComponent<Dice>().value = 0;
                DiceDialog.playDice(Table.instance.dice1.GetComponent<Dice>().value);
            }
        }
        else if (distance == Table.instance.dice1.GetComponent<Dice>().value)
        {
            DiceDialog.playDice(Table.instance.dice1.GetComponent<Dice>().value);
            Table.instance.dice1.GetComponent<Dice>().value = 0;
        }
        else if (distance == Table.instance.dice2.GetComponent<Dice>().value)
        {
            DiceDialog.playDice(Table.instance.dice2.GetComponent<Dice>().value);
            Table.instance.dice2.GetComponent<Dice>().value = 0;
        }
        else if (distance == Table.instance.dice1.GetComponent<Dice>().value + Table.instance.dice2.GetComponent<Dice>().value)
        {
            DiceDialog.playDice(Table.instance.dice1.GetComponent<Dice>().value);
            DiceDialog.playDice(Table.instance.dice2.GetComponent<Dice>().value);
            Table.instance.dice1.GetComponent<Dice>().value = 0;
            Table.instance.dice2.GetComponent<Dice>().value = 0;
        }
        else if (Table.instance.dice2.GetComponent<Dice>().value == 0 || (Table.instance.dice1.GetComponent<Dice>().value <= Table.instance.dice2.GetComponent<Dice>().value && Table.instance.dice1.GetComponent<Dice>().value != 0))
        {
            if (Table.instance.dice1.GetComponent<Dice>().value >= distance)
            {
                DiceDialog.playDice(Table.instance.dice1.GetComponent<Dice>().value);
                Table.instance.dice1.GetComponent<Dice>().value = 0;
            }
            else if (Table.instance.dice2.GetComponent<Dice>().value >= distance)
            {
                DiceDialog.playDice(Table.instance.dice2.GetComponent<Dice>().value);
                Table.instance.dice2.GetComponent<Dice>().value = 0;
            }                            
        }
        else if (Table.instance.dice1.GetComponent<Dice>().value == 0 || (Table.instance.dice2.GetComponent<Dice>().value < Table.instance.dice1.GetComponent<Dice>().value && Table.instance.dice2.GetComponent<Dice>().value != 0))
        {
            if (Table.instance.dice2.GetComponent<Dice>().value >= distance)
            {
                DiceDialog.playDice(Table.instance.dice2.GetComponent<Dice>().value);
                Table.instance.dice2.GetComponent<Dice>().value = 0;
            }
            else if (Table.instance.dice1.GetComponent<Dice>().value >= distance)
            {
                DiceDialog.playDice(Table.instance.dice1.GetComponent<Dice>().value);
                Table.instance.dice1.GetComponent<Dice>().value = 0;
            }                            
        }

        // The snapshot is taken before the position changes, so the message carries the starting
        // square. Like every toJson result, its column is mirrored.
        JSONObject prevChecker = this.toJson();
        this.columnNo = _column.columnNo;
        // The piece was appended just above, so its row is the last index of the list.
        this.rowNo = _column.columnCheckers.Count - 1;
        // Runs after columnNo and rowNo are updated, so anything DeselectChecker triggers on the
        // Table reads the destination position.
        this.DeselectChecker();

        // Its result is sent as endTurn in the message below.
        int endTurn = Table.instance.CheckEndGame();

        // A socket message is sent only when AILevel is 0. It carries the before and after
        // snapshots, both mirrored by toJson.
        if (Table.AILevel == 0)
        {
            JSONObject jsonSend = new JSONObject(JSONObject.Type.OBJECT);
            jsonSend.AddField("IsMovePossible", true);
            jsonSend.AddField("prevChecker", prevChecker);
            jsonSend.AddField("checker", this.toJson());
            jsonSend.AddField("endTurn", endTurn);

            SocketNode.emit("playChecker", jsonSend);
        }                        
    }

    /// <summary>
    /// Scans every column and removes this piece from the first list that contains it. If no list
    /// contains it, nothing changes. The break assumes a piece is listed in at most one column.
    /// </summary>
    public void RemoveCheckerFromColumn()
    {
        for (int i = 0; i < Table.instance.columns.Count; i++)
        {
            if (Table.instance.columns[i].columnCheckers.Contains(this))
            {
                Table.instance.columns[i].columnCheckers.Remove(this);
                break;
            }
        }
    }

    /// <summary>
    /// Layer 2 is Unity's Ignore Raycast layer, so rays in Update and OnMouseUp pass through the
    /// dragged piece.
    /// </summary>
    void SelectChecker()
    {
        this.state = State.Selected;
        Table.instance.players[0].selectedChecker = this;
        this.gameObject.layer = 2;
    }

    /// <summary>
    /// Puts the piece back on the default layer so it can be hit and clicked again, then hands
    /// board layout and column reset to Table.
    /// </summary>
    public void DeselectChecker()
    {
        this.state = State.Idle;
        this.gameObject.layer = 0;
        Table.instance.OrganizeCheckers();
        Table.instance.ResetColumns();

    }

    /// <summary>
    /// Intersects the camera ray through the screen point with a horizontal plane at height y. The
    /// bool result of Plane.Raycast is not checked, so the point is taken at whatever distance the
    /// call reports.
    /// </summary>
    public Vector3 GetWorldPositionOnPlane(Vector3 screenPosition, float y)
    {
        Ray ray = Camera.main.ScreenPointToRay(screenPosition);
        Plane xz = new Plane(Vector3.up, new Vector3(0, y, 0));
        float distance;
        xz.Raycast(ray, out distance);
        return ray.GetPoint(distance);
    }


    /// <summary>
    /// Returns whether the piece has any legal target. With visual true, each target column is also
    /// set to unlocked and painted yellow; with visual false, no column is changed. Unlocked flags
    /// are only ever set here, never cleared. WHITE adds dice values, with ordinary targets up to
    /// 24 and collection to 25. BLACK subtracts them, with targets down to 1 and collection to 0.
    /// </summary>
    public bool CheckIfMoveIsPossible(bool visual = true)
    {
        int i;
        bool isMovePossible = false;

        // A piece at index 0 of a column whose index-1 piece is of the other side cannot move at
        // all. For example, a WHITE piece with a BLACK piece next in the list returns false
        // immediately.
        if (this.rowNo == 0 && Table.instance.columns[this.columnNo].columnCheckers.Count > 1)
        {
            if (Table.instance.columns[this.columnNo].columnCheckers[1].type != this.type)
            {
                return false;
            }
        }

        if (this.type == Checker.WHITE)
        {
            // Doubles: one die value is stepped up to doubleMoveCount times.
            if (Table.instance.dice1.GetComponent<Dice>().value > 0 && Table.instance.dice2.GetComponent<Dice>().value > 0 && Table.instance.dice1.GetComponent<Dice>().value == Table.instance.dice2.GetComponent<Dice>().value && Table.instance.doubleMoveCount > 0)
            {
                for (int j = 1; j <= Table.instance.doubleMoveCount; j++)
                {
                    // For example, from column 5 with die 3 and four steps left, columns 8, 11, 14
                    // and 17 are tried.
                    i = this.columnNo + Table.instance.dice1.GetComponent<Dice>().value * j;

                    if (i <= 24)
                    {
                        // A step beyond the first is only allowed if the previous landing column
                        // is unlocked, so a blocked intermediate column ends the chain. The check
                        // reads the current flag, which this loop itself sets only when visual is
                        // true.
                        if (j == 1 || (j >= 2 && Table.instance.columns[this.columnNo + Table.instance.dice1.GetComponent<Dice>().value * (j - 1)].unlocked == true))
                        {
                            // A target is open if it holds at most one piece of any side, or if
                            // its last piece is WHITE.
                            if (Table.instance.columns[i].columnCheckers.Count <= 1 || Table.instance.columns[i].columnCheckers[Table.instance.columns[i].columnCheckers.Count - 1].type == Checker.WHITE)
                            {
                                if (visual == true)
                                {
                                    Table.instance.columns[i].GetComponent<MeshRenderer>().material.SetColor("_Color", new Color(255f, 255f, 0f, 0.45f));
                                    Table.instance.columns[i].unlocked = true;
                                }
                                isMovePossible = true;
                            }
                        }
                    }
                }
            }
            else
            {
                // Each non-zero die is tried on its own from the current column.
                if (Table.instance.dice1.GetComponent<Dice>().value > 0)
                {
                    i = this.columnNo + Table.instance.dice1.GetComponent<Dice>().value;
                    if (i <= 24)
                    {
                        if (Table.instance.columns[i].columnCheckers.Count <= 1 || Table.instance.columns[i].columnCheckers[Table.instance.columns[i].columnCheckers.Count - 1].type == Checker.WHITE)
                        {
                            if (visual == true)
                            {
                                Table.instance.columns[i].GetComponent<MeshRenderer>().material.SetColor("_Color", new Color(255f, 255f, 0f, 0.45f));
                                Table.instance.columns[i].unlocked = true;
                            }
                            isMovePossible = true;
                        }
                    }

                }
                if (Table.instance.dice2.GetComponent<Dice>().value > 0)
                {
                    i = this.columnNo + Table.instance.dice2.GetComponent<Dice>().value;
                    if (i <= 24)
                    {
                        if (Table.instance.columns[i].columnCheckers.Count <= 1 || Table.instance.columns[i].columnCheckers[Table.instance.columns[i].columnCheckers.Count - 1].type == Checker.WHITE)
                        {
                            if (visual == true)
                            {
                                Table.instance.columns[i].GetComponent<MeshRenderer>().material.SetColor("_Color", new Color(255f, 255f, 0f, 0.45f));
                                Table.instance.columns[i].unlocked = true;
                            }
                            isMovePossible = true;
                        }
                    }

                }

                // The combined move is only offered if one of the single-die landing columns is
                // unlocked. For example, from column 3 with dice 2 and 4, column 9 is offered only
                // if column 5 or column 7 is open.
                if (Table.instance.dice1.GetComponent<Dice>().value > 0 && Table.instance.dice2.GetComponent<Dice>().value > 0)
                {
                    i = this.columnNo + Table.instance.dice1.GetComponent<Dice>().value + Table.instance.dice2.GetComponent<Dice>().value;

                    if (i <= 24)
                    {
                        if (Table.instance.columns[this.columnNo + Table.instance.dice1.GetComponent<Dice>().value].unlocked == true || Table.instance.columns[this.columnNo + Table.instance.dice2.GetComponent<Dice>().value].unlocked == true)
                        {
                            if (Table.instance.columns[i].columnCheckers.Count <= 1 || Table.instance.columns[i].columnCheckers[Table.instance.columns[i].columnCheckers.Count - 1].type == Checker.WHITE)
                            {
                                if (visual == true)
                                {
                                    Table.instance.columns[i].GetComponent<MeshRenderer>().material.SetColor("_Color", new Color(255f, 255f, 0f, 0.45f));
                                    Table.instance.columns[i].unlocked = true;
                                }
                                isMovePossible = true;
                            }
                        }
                    }
                }
            }

            // Collection targets are added on top of ordinary moves, but only when the active
            // player is allowed to collect.
            if (Table.instance.players[Table.instance.activePlayer].CheckIfMayCollect() == true)
            {
                if (Table.instance.dice1.GetComponent<Dice>().value > 0 && Table.instance.dice2.GetComponent<Dice>().value > 0 && Table.instance.dice1.GetComponent<Dice>().value == Table.instance.dice2.GetComponent<Dice>().value && Table.instance.doubleMoveCount > 0)
                {
                    bool isExactCollect = false;
                    // j starts at 0, so a piece already on column 25 also matches. For example,
                    // from column 19 with die 3, j = 2 lands exactly on 25.
                    for (int j = 0; j <= Table.instance.doubleMoveCount; j++)
                    {
                        if (this.columnNo + Table.instance.dice1.GetComponent<Dice>().value * j == 25)
                        {
                            if (visual == true)
                            {
                                Table.instance.columns[25].GetComponent<MeshRenderer>().material.SetColor("_Color", new Color(255f, 255f, 0f, 0.45f));
                                Table.instance.columns[25].unlocked = true;
                            }
                            isMovePossible = true;
                            isExactCollect = true;
                            break;
                        }
                    }

                    if (isExactCollect == false)
                    {
                        bool hasCheckerBehind = false;
                        // Looks for WHITE pieces on lower columns down to 19. A column counts if
                        // its only piece is WHITE, or if it has more than one piece and the one at
                        // index 1 is WHITE.
                        for (i = this.columnNo - 1; i >= 19; i--)
                        {
                            if (Table.instance.columns[i].columnCheckers.Count > 0)
                            {
                                if ((Table.instance.columns[i].columnCheckers.Count == 1 && Table.instance.columns[i].columnCheckers[0].type == Checker.WHITE) ||
                                    (Table.instance.columns[i].columnCheckers.Count > 1 && Table.instance.columns[i].columnCheckers[1].type == Checker.WHITE))
                                {
                                    hasCheckerBehind = true;
                                    break;
                                }
                            }
                        }

                        // Overshooting 25 is only allowed when no such piece is behind. For
                        // example, from column 23 with die 5, 28 is past 25, and if columns 19 to
                        // 22 hold no counted WHITE piece, column 25 is unlocked.
                        if (hasCheckerBehind == false && Table.instance.dice1.GetComponent<Dice>().value + this.columnNo > 25)
                        {
                            if (visual == true)
                            {
                                Table.instance.columns[25].GetComponent<MeshRenderer>().material.SetColor("_Color", new Color(255f, 255f, 0f, 0.45f));
                                Table.instance.columns[25].unlocked = true;
                            }
                            isMovePossible = true;
                        }

                    }
                }
                else if ((Table.instance.dice1.GetComponent<Dice>().value > 0 && (this.columnNo + Table.instance.dice1.GetComponent<Dice>().value == 25)) ||
                    (Table.instance.dice2.GetComponent<Dice>().value > 0 && (this.columnNo + Table.instance.dice2.GetComponent<Dice>().value == 25)) ||
                    (Table.instance.dice1.GetComponent<Dice>().value > 0 && Table.instance.dice2.GetComponent<Dice>().value > 0 && (this.columnNo + Table.instance.dice1.GetComponent<Dice>().value + Table.instance.dice2.GetComponent<Dice>().value == 25)))
                {
                    if (visual == true)
                    {
                        Table.instance.columns[25].GetComponent<MeshRenderer>().material.SetColor("_Color", new Color(255f, 255f, 0f, 0.45f));
                        Table.instance.columns[25].unlocked = true;
                    }
                    isMovePossible = true;
                }
                else
                {
                    // Overshoot collection with either die, using the same behind-check as the
                    // doubles case.
                    bool hasCheckerBehind = false;

                    if (Table.instance.dice1.GetComponent<Dice>().value > 0)
                    {
                        // hasCheckerBehind is not reset between the two dice, but both loops scan the
                        // same columns, so the result is the same.
                        for (int j = this.columnNo - 1; j >= 19; j--)
                        {
                            if (Table.instance.columns[j].columnCheckers.Count > 0)
                            {
                                if ((Table.instance.columns[j].columnCheckers.Count == 1 && Table.instance.columns[j].columnCheckers[0].type == Checker.WHITE) ||
                                    (Table.instance.columns[j].columnCheckers.Count > 1 && Table.instance.columns[j].columnCheckers[1].type == Checker.WHITE))
                                {
                                    hasCheckerBehind = true;
                                    break;
                                }
                            }
                        }

                        if (hasCheckerBehind == false && Table.instance.dice1.GetComponent<Dice>().value + this.columnNo > 25)
                        {
                            if (visual == true)
                            {
                                Table.instance.columns[25].GetComponent<MeshRenderer>().material.SetColor("_Color", new Color(255f, 255f, 0f, 0.45f));
                                Table.instance.columns[25].unlocked = true;
                            }
                            isMovePossible = true;
                        }
                    }

                    if (Table.instance.dice2.GetComponent<Dice>().value > 0)
                    {
                        for (int j = this.columnNo - 1; j >= 19; j--)
                        {
                            if (Table.instance.columns[j].columnCheckers.Count > 0)
                            {
                                if ((Table.instance.columns[j].columnCheckers.Count == 1 && Table.instance.columns[j].columnCheckers[0].type == Checker.WHITE) ||
                                    (Table.instance.columns[j].columnCheckers.Count > 1 && Table.instance.columns[j].columnCheckers[1].type == Checker.WHITE))
                                {
                                    hasCheckerBehind = true;
                                    break;
                                }
                            }
                        }

                        if (hasCheckerBehind == false && Table.instance.dice2.GetComponent<Dice>().value + this.columnNo > 25)
                        {
                            if (visual == true)
                            {
                                Table.instance.columns[25].GetComponent<MeshRenderer>().material.SetColor("_Color", new Color(255f, 255f, 0f, 0.45f));
                                Table.instance.columns[25].unlocked = true;
                            }
                            isMovePossible = true;
                        }

                    }
                }
            }

            return isMovePossible;
        }
        else
        {
            // BLACK mirrors the WHITE rules: it subtracts dice values and keeps ordinary targets
            // at column 1 or above.
            if (Table.instance.dice1.GetComponent<Dice>().value > 0 && Table.instance.dice2.GetComponent<Dice>().value > 0 && Table.instance.dice1.GetComponent<Dice>().value == Table.instance.dice2.GetComponent<Dice>().value && Table.instance.doubleMoveCount > 0)
            {
                for (int j = 1; j <= Table.instance.doubleMoveCount; j++)
                {
                    // For example, from column 20 with die 4 and three steps left, columns 16, 12
                    // and 8 are tried.
                    i = this.columnNo - Table.instance.dice1.GetComponent<Dice>().value * j;

                    if (i >= 1)
                    {
                        if (j == 1 || (j >= 2 && Table.instance.columns[this.columnNo - Table.instance.dice1.GetComponent<Dice>().value * (j - 1)].unlocked == true))
                        {
                            // Same open-target rule as for WHITE, with BLACK as the side that may
                            // already occupy the top of the stack.
                            if (Table.instance.columns[i].columnCheckers.Count <= 1 || Table.instance.columns[i].columnCheckers[Table.instance.columns[i].columnCheckers.Count - 1].type == Checker.BLACK)
                            {
                                if (visual == true)
                                {
                                    Table.instance.columns[i].GetComponent<MeshRenderer>().material.SetColor("_Color", new Color(255f, 255f, 0f, 0.45f));
                                    Table.instance.columns[i].unlocked = true;
                                }
                                isMovePossible = true;
                            }
                        }
                    }
                }
            }
            else
            {
                if (Table.instance.dice1.GetComponent<Dice>().value > 0)
                {
                    i = this.columnNo - Table.instance.dice1.GetComponent<Dice>().value;

                    if (i >= 1)
                    {
                        if (Table.instance.columns[i].columnCheckers.Count <= 1 || Table.instance.columns[i].columnCheckers[Table.instance.columns[i].columnCheckers.Count - 1].type == Checker.BLACK)
                        {
                            if (visual == true)
                            {
                                Table.instance.columns[i].GetComponent<MeshRenderer>().material.SetColor("_Color", new Color(255f, 255f, 0f, 0.45f));
                                Table.instance.columns[i].unlocked = true;
                            }
                            isMovePossible = true;
                        }

                    }

                }
                if (Table.instance.dice2.GetComponent<Dice>().value > 0)
                {
                    i = this.columnNo - Table.instance.dice2.GetComponent<Dice>().value;

                    if (i >= 1)
                    {
                        if (Table.instance.columns[i].columnCheckers.Count <= 1 || Table.instance.columns[i].columnCheckers[Table.instance.columns[i].columnCheckers.Count - 1].type == Checker.BLACK)
                        {
                            if (visual == true)
                            {
                                Table.instance.columns[i].GetComponent<MeshRenderer>().material.SetColor("_Color", new Color(255f, 255f, 0f, 0.45f));
                                Table.instance.columns[i].unlocked = true;
                            }
                            isMovePossible = true;
                        }

                    }
                }

                if (Table.instance.dice1.GetComponent<Dice>().value > 0 && Table.instance.dice2.GetComponent<Dice>().value > 0)
                {
                    // For example, from column 10 with dice 3 and 5, column 2 is offered if column
                    // 7 or column 5 is unlocked.
                    i = this.columnNo - Table.instance.dice1.GetComponent<Dice>().value - Table.instance.dice2.GetComponent<Dice>().value;

                    if (i >= 1)
                    {
                        if (Table.instance.columns[this.columnNo - Table.instance.dice1.GetComponent<Dice>().value].unlocked == true || Table.instance.columns[this.columnNo - Table.instance.dice2.GetComponent<Dice>().value].unlocked == true)
                        {
                            if (Table.instance.columns[i].columnCheckers.Count <= 1 || Table.instance.columns[i].columnCheckers[Table.instance.columns[i].columnCheckers.Count - 1].type == Checker.BLACK)
                            {
                                if (visual == true)
                                {
                                    Table.instance.columns[i].GetComponent<MeshRenderer>().material.SetColor("_Color", new Color(255f, 255f, 0f, 0.45f));
                                    Table.instance.columns[i].unlocked = true;
                                }

                                isMovePossible = true;
                            }

                        }
                    }
                }
            }

            // BLACK collects to column 0, and its last stretch before collection is columns 1 to
            // 6.
            if (Table.instance.players[Table.instance.activePlayer].CheckIfMayCollect() == true)
            {
                if (Table.instance.dice1.GetComponent<Dice>().value > 0 && Table.instance.dice2.GetComponent<Dice>().value > 0 && Table.instance.dice1.GetComponent<Dice>().value == Table.instance.dice2.GetComponent<Dice>().value && Table.instance.doubleMoveCount > 0)
                {
                    bool isExactCollect = false;
                    for (int j = 0; j <= Table.instance.doubleMoveCount; j++)
                    {
                        // j = 0 also matches a piece already on column 0. For example, from column
                        // 6 with die 2, j = 3 reaches 0 exactly.
                        if (this.columnNo - Table.instance.dice1.GetComponent<Dice>().value * j == 0)
                        {
                            if (visual == true)
                            {
                                Table.instance.columns[0].GetComponent<MeshRenderer>().material.SetColor("_Color", new Color(255f, 255f, 0f, 0.45f));
                                Table.instance.columns[0].unlocked = true;
                            }
                            isMovePossible = true;
                            isExactCollect = true;
                            break;
                        }
                    }

                    if (isExactCollect == false)
                    {
                        bool hasCheckerBehind = false;
                        // Looks for BLACK pieces on higher columns up to 6, using the same
                        // count-of-one or index-1 rule as the WHITE scan.
                        for (i = this.columnNo + 1; i <= 6; i++)
                        {
                            if (Table.instance.columns[i].columnCheckers.Count > 0)
                            {
                                if ((Table.instance.columns[i].columnCheckers.Count == 1 && Table.instance.columns[i].columnCheckers[0].type == Checker.BLACK) ||
                                    (Table.instance.columns[i].columnCheckers.Count > 1 && Table.instance.columns[i].columnCheckers[1].type == Checker.BLACK))
                                {
                                    hasCheckerBehind = true;
                                    break;
                                }
                            }
                        }

                        // Overshoot is allowed when nothing is behind. For example, from column 2
                        // with die 5, 5 > 2, so column 0 is unlocked if columns 3 to 6 hold no
                        // counted BLACK piece.
                        if (hasCheckerBehind == false && Table.instance.dice1.GetComponent<Dice>().value > this.columnNo)
                        {
                            if (visual == true)
                            {
                                Table.instance.columns[0].GetComponent<MeshRenderer>().material.SetColor("_Color", new Color(255f, 255f, 0f, 0.45f));
                                Table.instance.columns[0].unlocked = true;
                            }
                            isMovePossible = true;
                        }

                    }
                }
                else if ((Table.instance.dice1.GetComponent<Dice>().value > 0 && (this.columnNo - Table.instance.dice1.GetComponent<Dice>().value == 0)) ||
                        (Table.instance.dice2.GetComponent<Dice>().value > 0 && (this.columnNo - Table.instance.dice2.GetComponent<Dice>().value == 0)) ||
                        (Table.instance.dice1.GetComponent<Dice>().value > 0 && Table.instance.dice2.GetComponent<Dice>().value > 0 && (this.columnNo - Table.instance.dice1.GetComponent<Dice>().value - Table.instance.dice2.GetComponent<Dice>().value == 0)))
                {
                    if (visual == true)
                    {
                        Table.instance.columns[0].GetComponent<MeshRenderer>().material.SetColor("_Color", new Color(255f, 255f, 0f, 0.45f));
                        Table.instance.columns[0].unlocked = true;
                    }
                    isMovePossible = true;
                }
                else
                {
                    // Overshoot collection with either die. It is allowed only while no BLACK
                    // piece sits on a higher column up to 6.
                    bool hasCheckerBehind = false;

                    if (Table.instance.dice1.GetComponent<Dice>().value > 0)
                    {
                        for (int j = this.columnNo + 1; j <= 6; j++)
                        {
                            if (Table.instance.columns[j].columnCheckers.Count > 0)
                            {
                                if ((Table.instance.columns[j].columnCheckers.Count == 1 && Table.instance.columns[j].columnCheckers[0].type == Checker.BLACK) ||
                                    (Table.instance.columns[j].columnCheckers.Count > 1 && Table.instance.columns[j].columnCheckers[1].type == Checker.BLACK))
                                {
                                    hasCheckerBehind = true;
                                    break;
                                }
                            }
                        }

                        if (hasCheckerBehind == false && Table.instance.dice1.GetComponent<Dice>().value > this.columnNo)
                        {
                            if (visual == true)
                            {
                                Table.instance.columns[0].GetComponent<MeshRenderer>().material.SetColor("_Color", new Color(255f, 255f, 0f, 0.45f));
                                Table.instance.columns[0].unlocked = true;
                            }
                            isMovePossible = true;
                        }
                    }

                    if (Table.instance.dice2.GetComponent<Dice>().value > 0)
                    {
                        for (int j = this.columnNo + 1; j <= 6; j++)
                        {
                            if (Table.instance.columns[j].columnCheckers.Count > 0)
                            {
                                if ((Table.instance.columns[j].columnCheckers.Count == 1 && Table.instance.columns[j].columnCheckers[0].type == Checker.BLACK) ||
                                    (Table.instance.columns[j].columnCheckers.Count > 1 && Table.instance.columns[j].columnCheckers[1].type == Checker.BLACK))
                                {
                                    hasCheckerBehind = true;
                                    break;
                                }
                            }
                        }

                        if (hasCheckerBehind == false && Table.instance.dice2.GetComponent<Dice>().value > this.columnNo)
                        {
                            if (visual == true)
                            {
                                Table.instance.columns[0].GetComponent<MeshRenderer>().material.SetColor("_Color", new Color(255f, 255f, 0f, 0.45f));
                                Table.instance.columns[0].unlocked = true;
                            }
                            isMovePossible = true;
                        }
                    }
                }
            }

            return isMovePossible;

        }


    }
}
