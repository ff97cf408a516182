/*
 * Checks the game's rules on hand-made saved boards: merging, blocks, game over, the gauge cap,
 * stool seating, the experience cap, baked tile counts and reuse of merged tiles. Cell and Count
 * read the printed board by the game's own cell index and by value, with a pending block's "!"
 * ignored, so boards can be checked against the same indexes that LaunchWith writes.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests : GameTest
{
    /// <summary>The cell at the game's index (x + 4y, y = 0 the bottom row), a pending block's `!` left out.</summary>
    static string Cell(string screen, int index)
    {
        // Game index to printed position: index 0 (bottom left) is printed cell 12, and index 6 (x
        // 2, y 1) is (3 - 1) * 4 + 2 = 10.
        return Cells(screen)[(3 - index / 4) * 4 + index % 4].TrimEnd('!');
    }

    static int Count(string screen, string value)
    {
        return Cells(screen).Count(cell => cell.TrimEnd('!') == value);
    }

    [Fact]
    public void EachTileMergesOnlyOncePerMove()
    {
        // 2 2 2 2 and 2 2 4: a 4 made by this move takes no second merge.
        LaunchWith(new[] { 1, 1, 1, 1, 1, 1, 2, -1 });
        Player.Do("click Continue");
        var screen = Player.Do("swipe left");
        // Each row merges from the left edge: 2 2 2 2 gives 4 4, and 2 2 4 gives 4 4, not 8.
        Assert.Equal(new[] { "4", "4" }, new[] { Cell(screen, 0), Cell(screen, 1) });
        Assert.Equal(new[] { "4", "4" }, new[] { Cell(screen, 4), Cell(screen, 5) });
        Assert.Equal(0, Count(screen, "8"));
        Assert.Contains("sound: Upgrade", output.ToString());
    }

    [Fact]
    public void BlocksNeverMergeAndFallOnlyPastTheEdge()
    {
        // Bottom row 2 # # stays; a block sliding to the left edge and one already on it fall.
        LaunchWith(new[] { 1, 0, 0, -1, -1, -1, 0, -1, 0 });
        Player.Do("click Continue");
        var screen = Player.Do("swipe left");
        Assert.Equal(new[] { "2", "#", "#" }, new[] { Cell(screen, 0), Cell(screen, 1), Cell(screen, 2) });
        // The blocks from indexes 6 and 8 fall off the left edge, leaving the two in the bottom
        // row.
        Assert.Equal(2, Count(screen, "#"));
        Assert.Contains("sound: BlockFall", output.ToString());
    }

    static int[] Checkered()
    {
        // Power (x + y) % 2 + 1 alternates 1 and 2, a checkerboard of 2s and 4s where no two
        // neighbours match: index 0 gets 1, index 1 gets 2, index 4 gets 2.
        return Enumerable.Range(0, 16).Select(i => (i % 4 + i / 4) % 2 + 1).ToArray();
    }

    [Fact]
    public void FullBoardWithoutPairsIsOver()
    {
        LaunchWith(Checkered());
        var screen = Player.Do("click Continue");
        Assert.Contains("Game over", screen);
    }

    [Fact]
    public void FullBoardWithOnePairStillPlays()
    {
        var powers = Checkered();
        // Cell 0 becomes a 4 next to the 4 at cell 1, the only pair on the board.
        powers[0] = 2;
        LaunchWith(powers);
        var screen = Player.Do("click Continue");
        Assert.DoesNotContain("Game over", screen);
        screen = Player.Do("swipe left");
        // The bottom row 4 4 2 4 becomes 8 2 4, with the freed fourth cell left for a spawn.
        Assert.Equal(new[] { "8", "2", "4" }, new[] { Cell(screen, 0), Cell(screen, 1), Cell(screen, 2) });
    }

    [Fact]
    public void GaugeStopsAtMaxAndWipeCostsTwoBars()
    {
        PlayerPrefs.SetInt("Skill", 19);
        PlayerPrefs.SetInt("Aloeexp", 1);
        PlayerPrefs.SetString("Aloestool", "Stool1");
        // Skill 19 of 20 fills bars 1 to 4 and three quarters of bar 5.
        Assert.Contains("Skill5 75%", LaunchWith(new[] { 1, 1, -1, 1 }));
        Player.Do("click Continue");
        Player.Do("swipe right");
        var screen = Player.Do("swipe left");
        Assert.DoesNotContain("Skill", screen);  // 19 + 2 moves stops at 20: no bar below full
        screen = Player.Do("click Aloe");  // wipes every 2: 20 - 2 bars of 4 leaves three full
        Assert.Equal(0, Count(screen, "2"));
        Assert.DoesNotContain("Skill3", screen);
        Assert.Contains("Skill4 0%", screen);
        Assert.Contains("Skill5 0%", screen);
    }

    [Fact]
    public void FriendSeatedOnATakenStoolReplacesTheOneThere()
    {
        PlayerPrefs.SetInt("Dustexp", 1);
        PlayerPrefs.SetInt("Aloeexp", 1);
        Launch();
        Player.Do("click Choose");
        Player.Do("click Stool1");
        // Stool1 stays lit after the pick, so the next pick seats Aloe on the same stool.
        Assert.Contains("Stool1 (lit): Dust", Player.Do("click DustPick"));
        var screen = Player.Do("click AloePick");
        Assert.Contains("Stool1 (lit): Aloe", screen);
        Assert.DoesNotContain(": Dust", screen);
        Player.Do("click Dust");  // its body is hidden
        // Player prints this when no button answers the click.
        Assert.Contains("nothing here takes a click on Dust", output.ToString());
    }

    [Fact]
    public void ExperienceStopsAtTheCapAsMaster()
    {
        // 50000 plus a merge worth 4 stops at the cap of 50001, which makes Dust a master.
        PlayerPrefs.SetInt("Dustexp", 50000);
        PlayerPrefs.SetString("Duststool", "Stool1");
        MergeTwoTwos();
        var dust = Object.FindObjectOfType<Friends>().settings.First(set => set.Type == FriendType.Dust);
        Assert.Equal(50001, dust.exp);
        Assert.True(dust.isMaster);
        var screen = Player.Do("click Collection");
        // A master's card shows a star in place of the exp bar.
        Assert.Contains("[DustCard]\n    (Dust)\n    Dust\n    (Star)\n", screen);
    }

    [Fact]
    public void BakeAddsThisBoardsCountsToTheTotals()
    {
        // AccCount holds lifetime counts and CurCount the counts of the saved board, both by tile
        // power.
        PlayerPrefs.SetInt("AccCount1", 5);
        PlayerPrefs.SetInt("CurCount1", 2);
        MergeTwoTwos();
        Player.Do("click Bake");
        // Taps go through the screens after the bake until the menu with Start shows.
        Player.Do("tap");
        Player.Do("tap");
        Assert.Contains("[Start]", Player.Do("tap"));
        var twos = PlayerPrefs.GetInt("AccCount1");
        var fours = PlayerPrefs.GetInt("AccCount2");
        // Earlier 5 twos; this board: its two saved 2s, the merged 4 and the tile spawned after it.
        Assert.True(twos >= 5 + 2 && fours >= 1);
        Assert.Equal(5 + 2 + 1 + 1, twos + fours);
        // Baking moves the board's counts into the totals and clears them.
        Assert.Equal(0, PlayerPrefs.GetInt("CurCount1") + PlayerPrefs.GetInt("CurCount2"));
    }

    [Fact]
    public void MergedAwayTileIsReusedForTheNextSpawn()
    {
        LaunchWith(new[] { 1, 1, -1, -1, 2, 2 });
        Player.Do("click Continue");
        // The 2s and 4s merge into new 4 and 8 and go to the pool; the spawn after the move takes one back.
        var before = Object.FindObjectsOfType<Tile>();
        Player.Do("swipe left");
        var after = Object.FindObjectsOfType<Tile>();
        // After the move there are the new 4, the new 8 and the spawned tile.
        Assert.Equal(3, after.Length);
        // Exactly one of them existed before the move: the pooled tile that the spawn reused.
        Assert.Single(after, tile => before.Contains(tile));
    }

    [Fact]
    public void ChooseUnlocksTheStoolsAndExitLocksThem()
    {
        Launch();
        Player.Do("click Choose");
        // Exit goes back to the start menu, and there a stool click gets no answer.
        Assert.Contains("[Start]", Player.Do("click Exit"));  // the start menu locks the stools
        Assert.DoesNotContain("(lit)", Player.Do("click Stool2"));
        Assert.Contains("nothing here takes a click on Stool2", output.ToString());
        Player.Do("click Choose");
        // Choose unlocks the stools again, and Exit unlights the lit one.
        Assert.Contains("Stool2 (lit): empty", Player.Do("click Stool2"));
        Assert.DoesNotContain("Stool2 (lit)", Player.Do("click Exit"));
    }
}
