/*
 * Drives Board directly: a fresh 4 by 4 board with every entity ID cleared is put through Reveal,
 * Mark and Grave, and the CellChanged positions it raises are collected for comparison. A second
 * test places ghosts and checks the neighbour count. Parallel runs are turned off for the whole
 * assembly because the game tests swap the process-wide Console.Out and share static engine state.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class BoardTests
{
    /// <summary>
    /// A 4 by 4 board with no ghosts, whose changes are recorded.
    /// </summary>
    static Board NewBoard(List<Vector2Int> changed)
    {
        Board board = new Board();
        board.BuildBoard(4);
        foreach (Cell cell in board.GetBoard)
        {
            cell.m_EntityID = -1;
        }
        // Subscribed only after setup, so the list holds just the changes the test itself makes.
        board.CellChanged += (pos, cell) => changed.Add(pos);
        return board;
    }

    [Fact]
    public void RevealMarkAndGraveChangeOnlyHiddenOrMarkedCellsOnTheBoard()
    {
        List<Vector2Int> changed = new List<Vector2Int>();
        Board board = NewBoard(changed);
        Vector2Int marked = new Vector2Int(0, 0);
        Vector2Int graved = new Vector2Int(1, 0);

        Assert.True(board.Mark(marked));
        // Marking an already marked cell still succeeds, and the expected change list at the end
        // shows that it raises a second event.
        Assert.True(board.Mark(marked));
        Assert.Equal(CellState.Marked, board.GetCell(0, 0).State);
        Assert.True(board.Reveal(marked));
        Assert.False(board.Reveal(marked));
        Assert.False(board.Mark(marked));
        Assert.False(board.Grave(marked));
        Assert.True(board.Grave(graved));
        Assert.False(board.Reveal(graved));
        Assert.Equal(CellState.Revealed, board.GetCell(0, 0).State);
        Assert.Equal(CellState.Graved, board.GetCell(1, 0).State);

        // Index -1 and index 4 lie just off a board of size 4, so each call fails without raising
        // a change.
        Assert.False(board.Reveal(new Vector2Int(-1, 0)));
        Assert.False(board.Mark(new Vector2Int(4, 0)));
        Assert.False(board.Grave(new Vector2Int(0, 4)));
        Assert.Equal(new[] { marked, marked, marked, graved }, changed);
    }

    [Fact]
    public void CheckSurroundingEntitiesCountsOnlyHiddenEntitiesAroundTheCell()
    {
        Board board = NewBoard(new List<Vector2Int>());
        Vector2Int centre = new Vector2Int(1, 1);
        foreach (Vector2Int ghost in new[] { centre, new Vector2Int(0, 0), new Vector2Int(2, 0), new Vector2Int(0, 2), new Vector2Int(2, 2), new Vector2Int(3, 3) })
        {
            board.GetCell(ghost.x, ghost.y).m_EntityID = 1;
        }
        board.Mark(new Vector2Int(2, 0));
        board.Reveal(new Vector2Int(0, 2));
        board.Grave(new Vector2Int(2, 2));

        // (0, 0) hidden and (2, 0) marked count; the cell itself, revealed, graved and distant ghosts do not.
        Assert.Equal(2, board.CheckSurroundingEntities(centre));
        // Cells on the first and last rows and columns count only their neighbours on the board.
        Assert.Equal(1, board.CheckSurroundingEntities(new Vector2Int(0, 0)));
        // (3, 2) has the graved ghost at (2, 2) and the hidden one at (3, 3) beside it, so only
        // one counts; (0, 0) likewise sees only the hidden centre.
        Assert.Equal(1, board.CheckSurroundingEntities(new Vector2Int(3, 2)));
    }
}
