/*
 * Holds a move's source and target column lists plus three counts; the constructor stores the
 * caller's list references directly, not copies.
 */
using System.Collections.Generic;

public class ValidMove {
    public List<int> sourceColumns;
    public List<int> targetColumns;
    public int prisonCount;
    public int openCount;
    public int doorCount;

    /// <summary>
    /// The door count comes before the open count here, unlike the field order, so positional
    /// arguments must follow this parameter order.
    /// </summary>
    public ValidMove(List<int> _sourceColumns, List<int> _targetColumns, int _prisonCount, int _doorCount, int _openCount) {
        this.sourceColumns = _sourceColumns;
        this.targetColumns = _targetColumns;
        this.prisonCount = _prisonCount;
        this.doorCount = _doorCount;
        this.openCount = _openCount;
    }
}
