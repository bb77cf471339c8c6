/*
 * Collects runs of free cells on a 2D grid of Node, walking out from a start cell in the
 * directions named by each entry of a Routes object's Rules array. Each of the four private
 * walkers steps one cell at a time along one axis. It adds every non-null, unused node to the list
 * it is given, stops at the first null or used node or at the grid edge, and returns the last
 * coordinate it reached. GetEmptyNode chains these walkers per rule, turning corners by starting a
 * second walk from where the first one ended, and returns one list per branch. GetNodeArray
 * flattens that result. Nothing here marks nodes as used, so repeated calls see the same cells.
 */
using System.Collections.Generic;
using UnityEngine;

public class NodeControl
{
    //************************************** PRIVATE PROPERTIES **************************************//
    private Node[,] _grid;
    /// <summary>
    /// These are the walk limits. IsBound uses them rather than the array's own dimensions, so they
    /// must not exceed grid.GetLength(0) and grid.GetLength(1), or indexing throws.
    /// </summary>
    private int _lengthX;
    private int _lengthY;

    //**************************************** PUBLIC METHODS ****************************************//
    public NodeControl(Node[,] grid, int lengthX, int lengthY)
    {
        // Only a reference to the caller's array is kept, so cells the caller later replaces or
        // destroys are seen by later walks.
        _grid = grid;
        _lengthX = lengthX;
        _lengthY = lengthY;
    }

    public bool IsBound(int x, int y)
    {
        // Checks both coordinates against the stored lengths. With lengths 5 and 4, (4, 3) is
        // inside, while (5, 0) and (0, -1) are not.
        return x >= 0 && x < _lengthX && y >= 0 && y < _lengthY;
    }

    /// <summary>
    /// Walks toward higher y starting from the cell above (x, y), so the start cell itself is never
    /// added. Returns the y of the last cell added, or the start y when the first cell is blocked.
    /// Example: lengthY 5, start y 1, cells 2 and 3 free and cell 4 used; it adds 2 and 3 and
    /// returns 3.
    /// </summary>
    private int GetNodeUp(int x, int y, ref List<Node> nodes)
    {
        y++;
        while (y < _lengthY)
        {
            // !_grid[x, y] uses Unity's object-to-bool conversion, so a destroyed Node stops the
            // walk just as a null entry does.
            if (!IsBound(x, y) || !_grid[x, y] || _grid[x, y].IsUsed)
            {
                return y - 1;
            }

            nodes.Add(_grid[x, y]);
            y++;
        }

        // Reached only when the walk runs off the top edge, which gives lengthY - 1. If y started
        // on the top row, the loop never runs and this is the start y.
        return y - 1;
    }

    /// <summary>
    /// Mirror of GetNodeUp toward lower y; it returns the lowest y added, or the start y if none
    /// was added. Example: start y 3, cells 2 and 1 free, cell 0 null; it adds 2 and 1 and returns
    /// 1.
    /// </summary>
    private int GetNodeDown(int x, int y, ref List<Node> nodes)
    {
        y--;
        while (y >= 0)
        {
            if (!IsBound(x, y) || !_grid[x, y] || _grid[x, y].IsUsed)
            {
                return y + 1;
            }

            nodes.Add(_grid[x, y]);
            y--;
        }

        // When the walk passes row 0, the loop exits with y at -1 and this returns 0.
        return y + 1;
    }

    /// <summary>
    /// Same walk toward higher x; it returns the rightmost x added, or the start x.
    /// </summary>
    private int GetNodeRight(int x, int y, ref List<Node> nodes)
    {
        x++;
        while (x < _lengthX)
        {
            if (!IsBound(x, y) || !_grid[x, y] || _grid[x, y].IsUsed)
            {
                return x - 1;
            }

            nodes.Add(_grid[x, y]);
            x++;
        }

        return x - 1;
    }

    /// <summary>
    /// Leaves the loop with break instead of returning inside it, but the shared return gives the
    /// same result as the other walkers: the leftmost x added, or the start x if the first cell is
    /// blocked.
    /// </summary>
    private int GetNodeLeft(int x, int y, ref List<Node> nodes)
    {
        x--;
        while (x >= 0)
        {
            if (!IsBound(x, y) || !_grid[x, y] || _grid[x, y].IsUsed)
            {
                break;
            }

            nodes.Add(_grid[x, y]);
            x--;
        }

        return x + 1;
    }

    /// <summary>
    /// Concatenates the branch lists in order, beginning with list 0, which holds the start cell.
    /// Nodes are not deduplicated, so a node present in two branches appears twice. Example: [[s],
    /// [a, b], [c]] gives [s, a, b, c].
    /// </summary>
    public Node[] GetNodeArray(List<List<Node>> listNode)
    {
        var nodes = new List<Node>();

        for (var indexList = 0; indexList < listNode.Count; indexList++)
        {
            for (var index = 0; index < listNode[indexList].Count; index++)
            {
                nodes.Add(listNode[indexList][index]);
            }
        }

        return nodes.ToArray();
    }

    /// <summary>
    /// x and y must be inside the array, because the start cell is read without a bounds check; it
    /// goes into list 0 even if it is null or used. Rules are handled in array order, each
    /// appending one or two new branch lists, so a repeated rule yields repeated branches.
    /// </summary>
    public List<List<Node>> GetEmptyNode(Routes routes, int x, int y)
    {
        var listNode = new List<List<Node>>();
        var nodes = new List<Node>();
        listNode.Add(new List<Node>());
        listNode[0].Add(_grid[x, y]);

        for (var index = 0; index < routes.Rules.Length; index++)
        {
            var rule = routes.Rules[index];

            switch (rule)
            {
                case Rules.Up:
                    listNode.Add(new List<Node>());
                    // nodes is pointed at the list just appended, so the walker's Add calls land
                    // inside the returned structure.
                    nodes = listNode[listNode.Count - 1];
                    GetNodeUp(x, y, ref nodes);
                    break;
                case Rules.Down:
                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    GetNodeDown(x, y, ref nodes);
                    break;
                case Rules.Right:
                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    GetNodeRight(x, y, ref nodes);
                    break;
                case Rules.Left:
                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    GetNodeLeft(x, y, ref nodes);
                    break;
                // Two separate branches, one per direction, and neither includes the start cell.
                case Rules.Vertical:
                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    GetNodeUp(x, y, ref nodes);

                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    GetNodeDown(x, y, ref nodes);
                    break;
                case Rules.Horizontal:
                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    GetNodeRight(x, y, ref nodes);

                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    GetNodeLeft(x, y, ref nodes);
                    break;
                // Each branch turns at the end of its vertical run: up, then right from the top
                // end; down, then left from the bottom end. The corner cell is already in the list
                // from the vertical walk, and the horizontal walk starts beside it, so the corner
                // is not added twice. Example: from (2, 1) with free cells up to y 3, the first
                // branch holds (2, 2), (2, 3), then the free cells right of (2, 3).
                case Rules.Vertical_Right_Left:
                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    // If the upward walk is blocked at once, endUpIndex equals y and the turn
                    // happens on the start row.
                    var endUpIndex = GetNodeUp(x, y, ref nodes);
                    GetNodeRight(x, endUpIndex, ref nodes);

                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    var endDownIndex = GetNodeDown(x, y, ref nodes);
                    GetNodeLeft(x, endDownIndex, ref nodes);
                    break;
                case Rules.Vertical_Left_Right:
                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    endUpIndex = GetNodeUp(x, y, ref nodes);
                    GetNodeLeft(x, endUpIndex, ref nodes);

                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    endDownIndex = GetNodeDown(x, y, ref nodes);
                    GetNodeRight(x, endDownIndex, ref nodes);
                    break;
                // Right, then up from the right end; and left, then down from the left end, each
                // as its own branch.
                case Rules.Horizontal_Up_Down:
                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    var endRightIndex = GetNodeRight(x, y, ref nodes);
                    GetNodeUp(endRightIndex, y, ref nodes);

                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    var endLefIndex = GetNodeLeft(x, y, ref nodes);
                    GetNodeDown(endLefIndex, y, ref nodes);
                    break;
                case Rules.Horizontal_Down_Up:
                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    endRightIndex = GetNodeRight(x, y, ref nodes);
                    GetNodeDown(endRightIndex, y, ref nodes);

                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    endLefIndex = GetNodeLeft(x, y, ref nodes);
                    GetNodeUp(endLefIndex, y, ref nodes);
                    break;
                // For these single-branch corner rules, the first direction in the name is walked
                // from the start and the second from where that walk ended.
                case Rules.Up_Left:
                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    endUpIndex = GetNodeUp(x, y, ref nodes);
                    GetNodeLeft(x, endUpIndex, ref nodes);
                    break;
                case Rules.Up_Right:
                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    endUpIndex = GetNodeUp(x, y, ref nodes);
                    GetNodeRight(x, endUpIndex, ref nodes);
                    break;
                case Rules.Down_Left:
                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    endDownIndex = GetNodeDown(x, y, ref nodes);
                    GetNodeLeft(x, endDownIndex, ref nodes);
                    break;
                case Rules.Down_Right:
                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    endDownIndex = GetNodeDown(x, y, ref nodes);
                    GetNodeRight(x, endDownIndex, ref nodes);
                    break;
                case Rules.Left_Up:
                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    endLefIndex = GetNodeLeft(x, y, ref nodes);
                    GetNodeUp(endLefIndex, y, ref nodes);
                    break;
                case Rules.Left_Down:
                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    endLefIndex = GetNodeLeft(x, y, ref nodes);
                    GetNodeDown(endLefIndex, y, ref nodes);
                    break;
                case Rules.Right_Up:
                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    endRightIndex = GetNodeRight(x, y, ref nodes);
                    GetNodeUp(endRightIndex, y, ref nodes);
                    break;
                case Rules.Right_Down:
                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    endRightIndex = GetNodeRight(x, y, ref nodes);
                    GetNodeDown(endRightIndex, y, ref nodes);
                    break;
                // The upward run is walked once per branch, so its cells appear in both lists,
                // each followed by a different horizontal run.
                case Rules.Up_Left_Right:
                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    endUpIndex = GetNodeUp(x, y, ref nodes);
                    GetNodeLeft(x, endUpIndex, ref nodes);

                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    endUpIndex = GetNodeUp(x, y, ref nodes);
                    GetNodeRight(x, endUpIndex, ref nodes);
                    break;
                case Rules.Down_Left_Right:
                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    endDownIndex = GetNodeDown(x, y, ref nodes);
                    GetNodeLeft(x, endDownIndex, ref nodes);

                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    endDownIndex = GetNodeDown(x, y, ref nodes);
                    GetNodeRight(x, endDownIndex, ref nodes);
                    break;
                case Rules.Right_Up_Down:
                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    endRightIndex = GetNodeRight(x, y, ref nodes);
                    GetNodeUp(endRightIndex, y, ref nodes);

                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    endRightIndex = GetNodeRight(x, y, ref nodes);
                    GetNodeDown(endRightIndex, y, ref nodes);
                    break;
                case Rules.Left_Up_Down:
                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    endLefIndex = GetNodeLeft(x, y, ref nodes);
                    GetNodeUp(endLefIndex, y, ref nodes);

                    listNode.Add(new List<Node>());
                    nodes = listNode[listNode.Count - 1];
                    endLefIndex = GetNodeLeft(x, y, ref nodes);
                    GetNodeDown(endLefIndex, y, ref nodes);
                    break;
                // An unrecognised rule adds no branch.
                default:
                    break;
            }

        }

        // Always holds at least list 0.
        return listNode;
    }
}
