/*
 * Plays the built scene one frame at a time through EngineHost.RunFrame, capturing console output
 * so tests can assert on logged sounds and dialogue. Assertions read the map texture, where white
 * pixels are open ground, grey pixels are hidden ground and red pixels are ghosts, alongside the
 * scene's drawn glyph per cell. The player starts at (512, 512) inside an open block spanning 508
 * to 516 on both axes, and the helpers scan the map to find hidden cells and ghosts just east of
 * it. Each test then walks there with arrow presses and digs, marks or graves with one more press.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each job of the game played from the example's scene, with keys pressed frame by frame.
/// </summary>
public class GameTests
{
    /// <summary>
    /// xUnit constructs a new instance for every test, so each test gets a freshly built scene.
    /// </summary>
    readonly GameScene m_Scene;

    public GameTests()
    {
        // PlayerPrefs persist between runs, so the death count is zeroed before building; the
        // death and keeper tests depend on it starting at 0.
        PlayerPrefs.SetInt("PP_DeathCount", 0);
        m_Scene = GameScene.Build();
        Press();
    }

    InventoryItem Equipped
    {
        get { return m_Scene.Player.GetComponent<InventoryManager>().CurrentEquipment; }
    }

    /// <summary>
    /// Runs one frame with the keys pressed and returns what it logged.
    /// </summary>
    static string Press(params KeyCode[] keys)
    {
        // Console.Out is process-wide; the finally block restores it even if the frame throws, so
        // later tests still write to the real console.
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            EngineHost.RunFrame(keys);
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }

    bool IsGhost(int x, int y)
    {
        return m_Scene.Map.GetPixel(x, y).Equals(Color.red);
    }

    /// <summary>
    /// A hidden cell without a ghost just east of the open block.
    /// </summary>
    Vector2Int GroundEast()
    {
        // Column 517 is the first one east of the block, and rows 508 to 516 are its nine rows;
        // First throws if every one of them holds a ghost.
        return Enumerable.Range(508, 9).Select(y => new Vector2Int(517, y)).First(c => !IsGhost(c.x, c.y));
    }

    /// <summary>
    /// The nearest ghost east of the open block, inside the drawn window, with hidden ground between.
    /// </summary>
    Vector2Int GhostEast()
    {
        // Columns 518 to 543 stay inside the drawn window, which ends at 543, and the search
        // returns the first match column by column.
        for (int x = 518; x < 544; x++)
        {
            for (int y = 508; y < 517; y++)
            {
                // Range(517, x - 517) covers columns 517 to x - 1, so for x = 520 it checks that
                // 517, 518 and 519 on that row are free of ghosts.
                if (IsGhost(x, y) && Enumerable.Range(517, x - 517).All(between => !IsGhost(between, y)))
                {
                    return new Vector2Int(x, y);
                }
            }
        }
        throw new InvalidOperationException("No ghost east of the open block.");
    }

    /// <summary>
    /// Walks from the centre to the cell west of target, digging along target's row.
    /// </summary>
    void ReachFromWest(Vector2Int target)
    {
        // One press per row, moving vertically inside the open block; an up press is expected to
        // raise y.
        for (int y = 512; y != target.y; y += Math.Sign(target.y - 512))
        {
            Press(target.y > 512 ? KeyCode.UpArrow : KeyCode.DownArrow);
        }
        // A press into hidden ground digs without moving, so a cell can take two presses; the
        // 64-press cap stops the loop if something blocks the way, and the assertion then reports
        // it.
        for (int i = 0; i < 64 && m_Scene.Player.BoardPosition.x < target.x - 1; i++)
        {
            Press(KeyCode.RightArrow);
        }
        Assert.Equal(new Vector2Int(target.x - 1, target.y), m_Scene.Player.BoardPosition);
    }

    static SpriteRenderer[] Numbers()
    {
        // Number sprites are recognised by a sprite name starting with a digit, and that name is
        // the count shown.
        return UnityEngine.Object.FindObjectsOfType<SpriteRenderer>().Where(r => r.sprite != null && char.IsDigit(r.sprite.name[0])).ToArray();
    }

    [Fact]
    public void StartPutsThePlayerAtTheCentreOfAnOpenBlockAmongHiddenGhosts()
    {
        Dictionary<Vector2Int, string> drawn = m_Scene.Drawn();
        bool ghosts = false;
        for (int y = 480; y < 544; y++)
        {
            for (int x = 480; x < 544; x++)
            {
                Color pixel = m_Scene.Map.GetPixel(x, y);
                // Cells inside the block must be open ground drawn as floor, player, keeper or
                // notification; every cell outside is drawn as "#", whether it hides a ghost or
                // not.
                if (x >= 508 && x <= 516 && y >= 508 && y <= 516)
                {
                    Assert.Equal(Color.white, pixel);
                    Assert.Contains(drawn[new Vector2Int(x, y)], new[] { ".", "@", "N", "!" });
                }
                else
                {
                    Assert.True(pixel.Equals(Color.grey) || pixel.Equals(Color.red));
                    Assert.Equal("#", drawn[new Vector2Int(x, y)]);
                    ghosts |= pixel.Equals(Color.red);
                }
            }
        }
        Assert.True(ghosts);
        Assert.Equal(new Vector2Int(512, 512), m_Scene.Player.BoardPosition);
        Assert.Equal("@", drawn[new Vector2Int(512, 512)]);
    }

    [Fact]
    public void ArrowsWalkOntoOpenGroundButNotIntoAnotherEntity()
    {
        Press(KeyCode.RightArrow);
        Assert.Equal(new Vector2Int(513, 512), m_Scene.Player.BoardPosition);
        Assert.Equal("@", m_Scene.Drawn()[new Vector2Int(513, 512)]);

        Press(KeyCode.LeftArrow);
        Press(KeyCode.UpArrow);
        Press(KeyCode.UpArrow);
        // The first of these two left presses reaches (511, 514); the second is blocked by the
        // keeper at (510, 514), so the player stays put.
        Press(KeyCode.LeftArrow);
        Press(KeyCode.LeftArrow);
        Assert.Equal(new Vector2Int(511, 514), m_Scene.Player.BoardPosition);
        Assert.False(BoardManager.CheckCollision(new Vector2Int(1024, 512)));
    }

    [Fact]
    public void DiggingRevealsTheCellAndFloatsGhostCountsThatFade()
    {
        // Spawning numbers at (0, 0) is expected to add no sprites.
        BoardManager.Instance.SpawnNumbers(new Vector2Int(0, 0));
        Assert.Empty(Numbers());
        Vector2Int cell = GhostEast() - new Vector2Int(1, 0);
        ReachFromWest(cell);
        // Numbers already on screen are kept aside so that only those spawned by the dig are
        // compared.
        SpriteRenderer[] before = Numbers();
        string log = Press(KeyCode.RightArrow);

        Assert.Equal(new Vector2Int(cell.x - 1, cell.y), m_Scene.Player.BoardPosition);
        Assert.Contains("Sound: sfx_Break", log);
        Assert.Equal(Color.white, m_Scene.Map.GetPixel(cell.x, cell.y));

        Dictionary<Vector2Int, string> counts = new Dictionary<Vector2Int, string>();
        // Expected counts: every white cell in the 3 by 3 around the dug cell gets the number of
        // red pixels in its own 3 by 3, and zero counts are left out; one ghost just east of the
        // dug cell gives it "1".
        for (int y = cell.y - 1; y <= cell.y + 1; y++)
        {
            for (int x = cell.x - 1; x <= cell.x + 1; x++)
            {
                int count = 0;
                for (int j = y - 1; j <= y + 1; j++)
                {
                    for (int i = x - 1; i <= x + 1; i++)
                    {
                        count += IsGhost(i, j) ? 1 : 0;
                    }
                }
                if (count > 0 && m_Scene.Map.GetPixel(x, y).Equals(Color.white))
                {
                    counts[new Vector2Int(x, y)] = count.ToString();
                }
            }
        }
        SpriteRenderer[] numbers = Numbers().Except(before).ToArray();
        Assert.Equal(counts.OrderBy(p => p.Key.x).ThenBy(p => p.Key.y),
            numbers.ToDictionary(GameScene.CellOf, r => r.sprite.name).OrderBy(p => p.Key.x).ThenBy(p => p.Key.y));

        // After one more frame the first number has moved, yet every number still maps to one of
        // the counted cells.
        Vector3 start = numbers[0].transform.position;
        Press();
        Assert.NotEqual(start, numbers[0].transform.position);
        Assert.All(numbers, r => Assert.Contains(GameScene.CellOf(r), counts.Keys));

        bool faded = false;
        // Waits at most 40 frames for the numbers to disappear, noting whether any of them was
        // ever partly transparent.
        for (int frame = 0; frame < 40 && Numbers().Intersect(numbers).Any(); frame++)
        {
            Press();
            faded |= numbers.Any(r => r.color.a < 1f);
        }
        Assert.True(faded);
        Assert.Empty(Numbers().Intersect(numbers));
        Assert.Equal(".", m_Scene.Drawn()[cell]);
    }

    [Fact]
    public void ADugGhostKillsThePlayerWhenItsAnimationEndsThenTheStageResets()
    {
        Vector2Int ghost = GhostEast();
        ReachFromWest(ghost);
        Assert.Contains("Sound: sfx_Ghost", Press(KeyCode.RightArrow));
        Assert.Equal("G", m_Scene.Drawn()[ghost]);
        // The death count is still 0 a frame after the ghost appears, because death waits for its
        // animation to end.
        Press();
        Assert.Equal(0, PlayerPrefs.GetInt("PP_DeathCount", 0));

        int frames = 0;
        // The frames counter is shared by all four loops, so their caps of 10, 20, 30 and 70 are
        // cumulative.
        while (PlayerPrefs.GetInt("PP_DeathCount", 0) == 0 && frames++ < 10)
        {
            Press();
        }
        Assert.Equal(1, PlayerPrefs.GetInt("PP_DeathCount", 0));
        // Once the cover is opaque, the stage has reset: no BadGhost remains, the player is back
        // at the centre and the dug ghost's pixel stays white.
        while (m_Scene.Cover.color.a < 1f && frames++ < 20)
        {
            Press();
        }
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<BadGhost>());
        Assert.Equal(new Vector2Int(512, 512), m_Scene.Player.BoardPosition);
        Assert.Equal(Color.white, m_Scene.Map.GetPixel(ghost.x, ghost.y));

        while (m_Scene.Cover.color.a > 0f && frames++ < 30)
        {
            Press();
        }
        Assert.Equal(0f, m_Scene.Cover.color.a);
        Assert.Equal("@", m_Scene.Drawn()[new Vector2Int(512, 512)]);
        while (Numbers().Any() && frames++ < 70)
        {
            Press();
        }
        Assert.Equal("b", m_Scene.Drawn()[ghost]);
    }

    [Fact]
    public void ACandleMarksAHiddenCellWhileAnyAreLeft()
    {
        Vector2Int cell = new Vector2Int(517, 512);
        Press(KeyCode.Tab);
        ReachFromWest(cell);
        // Tab equips the candle first; marking plays a sound but leaves the player at 516 and the
        // pixel grey, and lowers the stock from 3 to 2.
        Assert.Contains("Sound: sfx_Select", Press(KeyCode.RightArrow));

        Assert.Equal(new Vector2Int(516, 512), m_Scene.Player.BoardPosition);
        Assert.Equal("i", m_Scene.Drawn()[cell]);
        Assert.Equal(Color.grey, m_Scene.Map.GetPixel(cell.x, cell.y));
        Assert.Equal(2, Equipped.m_Count);

        // With the stock forced to 0, the same press logs no mark and the count does not go below
        // 0.
        Equipped.m_Count = 0;
        Assert.DoesNotContain("Mark", Press(KeyCode.RightArrow));
        Assert.Equal(0, Equipped.m_Count);
    }

    [Fact]
    public void AGravestoneGravesAHiddenCellAndBlocksTheWay()
    {
        Vector2Int cell = GroundEast();
        Press(KeyCode.Tab);
        Press(KeyCode.Tab);
        ReachFromWest(cell);
        Press(KeyCode.RightArrow);
        // After both presses the player is still at column 516, so the graved cell is not walked
        // into.
        Press(KeyCode.RightArrow);

        Gravestone grave = Assert.Single(UnityEngine.Object.FindObjectsOfType<Gravestone>());
        Assert.Equal(cell, grave.BoardPosition);
        Assert.True(grave.GetComponent<Animator>().IsPlaying("GraveAnim"));
        Assert.Equal("+", m_Scene.Drawn()[cell]);
        Assert.Equal(new Vector2Int(516, cell.y), m_Scene.Player.BoardPosition);
        Assert.Equal(1, Equipped.m_Count);
    }

    [Fact]
    public void TabCyclesTheItemsAndTellsThePlayer()
    {
        Assert.Contains("Equipped Candle", Press(KeyCode.Tab));
        Assert.Contains("Equipped Gravestone", Press(KeyCode.Tab));
        // Three presses bring the cycle back to NONE.
        Assert.Contains("Equipped NONE", Press(KeyCode.Tab));
        Assert.Equal(Equipment.NONE, Equipped.m_Type);
    }

    [Fact]
    public void TheKeeperTalksThroughHisTreesAndMoreAfterADeath()
    {
        Vector2Int notification = new Vector2Int(510, 515);
        KeyCode[] toKeeper = { KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.LeftArrow };
        Array.ForEach(toKeeper, key => Press(key));
        // Up, up and left reach (511, 514) as in the walking test, and the fourth left bumps the
        // keeper, who shows "!" above him at (510, 515).
        Assert.Contains("Another digger in my graveyard?", Press(KeyCode.LeftArrow));
        Assert.Equal("!", m_Scene.Drawn()[notification]);

        // The second bump gives the next lines and clears the notification; a third bump logs
        // nothing.
        string next = Press(KeyCode.LeftArrow);
        Assert.DoesNotContain("Another digger", next);
        Assert.Contains("Candles mark the graves you doubt.", next);
        Assert.Contains("Mind the ghosts below.", next);
        Assert.Equal(".", m_Scene.Drawn()[notification]);
        Assert.Empty(Press(KeyCode.LeftArrow));

        m_Scene.Player.Die();
        // After a death and ten frames the notification is back and the greeting changes; it
        // repeats on the second bump and "!" stays.
        for (int frame = 0; frame < 10; frame++)
        {
            Press();
        }
        Assert.Equal("!", m_Scene.Drawn()[notification]);
        Array.ForEach(toKeeper, key => Press(key));
        Assert.Contains("Back from the dead, are we?", Press(KeyCode.LeftArrow));
        Assert.Contains("Back from the dead, are we?", Press(KeyCode.LeftArrow));
        Assert.Equal("!", m_Scene.Drawn()[notification]);
    }

    [Fact]
    public void EscapeQuits()
    {
        Press(KeyCode.Tab);
        // A Tab frame does not request quitting; only Escape sets the flag.
        Assert.False(EngineHost.QuitRequested);
        Press(KeyCode.Escape);
        Assert.True(EngineHost.QuitRequested);
    }
}
