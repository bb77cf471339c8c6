/*
 * Builds small grids of Node components from text rows and checks NodeControl. GetEmptyNode walks
 * from a start cell along each direction in a Routes component's _rules and returns lists of
 * nodes. GetNodeArray flattens those lists. Cells are named "x,y" so assertions read as
 * coordinates.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class NodeControlTests
{
    Node[,] _grid;
    NodeControl _control;

    /// <summary>Rows from the top: '.' a free cell, 'x' a used one, '#' a hole.</summary>
    void Grid(params string[] rows)
    {
        World.Fresh();
        int width = rows[0].Length, height = rows.Length;
        _grid = new Node[width, height];
        for (var y = 0; y < height; y++)
            for (var x = 0; x < width; x++)
            {
                // Rows are given top first, so y 0 reads the last row; with 5 rows, y = 0 reads
                // rows[4].
                var ch = rows[height - 1 - y][x];
                // A hole leaves its slot null.
                if (ch == '#') continue;
                _grid[x, y] = new GameObject($"{x},{y}").AddComponent<Node>();
                _grid[x, y].IsUsed = ch == 'x';
            }
        _control = new NodeControl(_grid, width, height);
    }

    List<List<Node>> Walk(int x, int y, params Rules[] rules)
    {
        var routes = new GameObject("piece").AddComponent<Routes>();
        Host.Scenes.Set(routes, "_rules", rules);
        return _control.GetEmptyNode(routes, x, y);
    }

    static string Names(IEnumerable<Node> nodes) => string.Join(" ", nodes.Select(n => n.name));

    string Cells(int x, int y, params Rules[] rules) => Names(_control.GetNodeArray(Walk(x, y, rules)));

    [Fact]
    public void StraightArmsStopAtTheEdgeAHoleOrAUsedCell()
    {
        Grid(".....",
             "..x..",
             ".....",
             "#....",
             ".....");
        // The walk includes the start cell and stops at the edge; Up stops at once because (2,3)
        // is used.
        Assert.Equal("2,2 2,1 2,0", Cells(2, 2, Rules.Down));
        Assert.Equal("2,2", Cells(2, 2, Rules.Up));
        Assert.Equal("2,2 3,2 4,2", Cells(2, 2, Rules.Right));
        // Left from (2,1) stops before the hole at (0,1).
        Assert.Equal("2,1 1,1", Cells(2, 1, Rules.Left));
    }

    [Fact]
    public void BothWayArmsKeepEachArmInItsOwnList()
    {
        Grid("...",
             "...",
             "...");
        var lists = Walk(1, 1, Rules.Vertical, Rules.Horizontal);
        // The start cell has its own list, then each arm gets a list: up, down, right, left.
        Assert.Equal(new[] { "1,1", "1,2", "1,0", "2,1", "0,1" }, lists.Select(Names));
    }

    [Fact]
    public void ATurnStartsAtTheArmsEndOrAtTheStartCellWhenTheArmIsEmpty()
    {
        Grid("....",
             "....",
             "....");
        // Up_Right climbs to (0,2) and then turns right from there to the edge.
        Assert.Equal("0,0 0,1 0,2 1,2 2,2 3,2", Cells(0, 0, Rules.Up_Right));
        Assert.Equal("1,2 2,2 3,2", Cells(1, 2, Rules.Up_Right));
        // Rules do not mark cells used, so the second rule walks the same arm again.
        Assert.Equal("1,1 2,1 3,1 3,2 2,1 3,1 3,0", Cells(1, 1, Rules.Right_Up, Rules.Right_Down));
        // Each turned list begins at the arm's end (0,1).
        Assert.Equal(new[] { "1,1", "0,1 0,2", "0,1 0,0" }, Walk(1, 1, Rules.Left_Up_Down).Select(Names));
    }

    [Fact]
    public void BoundsAndUnknownRules()
    {
        Grid("..",
             "..");
        Assert.True(_control.IsBound(1, 1));
        Assert.False(_control.IsBound(2, 0));
        Assert.False(_control.IsBound(0, -1));
        // An unknown rule adds nothing beyond the start cell.
        Assert.Equal("0,0", Cells(0, 0, (Rules)99));
    }
}
