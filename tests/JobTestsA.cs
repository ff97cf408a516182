/*
 * Plays the game through Player.Do commands and checks what it prints: the screen text, read as a
 * board of cells and as trimmed lines, and the captured console, where sounds, ads and effects
 * appear. Each test first sets PlayerPrefs or a saved board and then launches, so the game starts
 * from that state. Together the tests cover the first menu, moving and merging, block warnings,
 * the skill gauge and its ad reward, seating friends on stools, their skills, and what the
 * collection shows.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class JobTestsA : GameTest
{
    /// <summary>
    /// Trimming drops the indentation of nested screen lines, so Assert.Contains on the result
    /// matches a whole line such as "Fire" and not text inside a longer line.
    /// </summary>
    static string[] Lines(string screen)
    {
        return screen.Split('\n').Select(line => line.Trim()).ToArray();
    }

    [Fact]
    public void NewGameStartsWithTwoTiles()
    {
        var menu = Launch();
        Assert.All(Cells(menu), cell => Assert.Equal(".", cell));
        Assert.Contains("[Choose]", menu);
        Assert.DoesNotContain("[Bake]", menu);

        var screen = Player.Do("click Start");
        // Start places exactly two tiles on the empty board and swaps the menu for the Bake
        // button.
        Assert.Equal(2, Cells(screen).Count(cell => cell != "."));
        Assert.DoesNotContain("[Choose]", screen);
        Assert.DoesNotContain("[Start]", screen);
        Assert.Contains("[Bake]", screen);
    }

    [Fact]
    public void SwipeMovesAndMergesTiles()
    {
        LaunchWith(new[] { 1, 1 });
        Player.Do("click Continue");

        // Nothing can move down: no new tile, no gauge point.
        var still = Player.Do("swipe down");
        // LaunchWith puts power 1, printed as "2", in cells 0 and 1, the first two of the bottom
        // row, which Cells lists last, from index 12.
        Assert.Equal(new[] { "2", "2", ".", "." }, Cells(still).Skip(12));
        Assert.Equal(2, Cells(still).Count(cell => cell != "."));
        Assert.Contains("Skill1 0%", still);

        // Swiping left merges the two 2s into a 4 at the left edge and a new tile spawns; sorting
        // the strings puts "2" before "4".
        var merged = Cells(Player.Do("swipe left"));
        Assert.Equal("4", merged[12]);
        Assert.Equal(new[] { "2", "4" }, merged.Where(cell => cell != ".").OrderBy(cell => cell));
        Assert.Contains("sound: Upgrade", output.ToString());
    }

    [Fact]
    public void BlockWarningLandsAndBlocksFall()
    {
        // Column 0 from the bottom: a block under 2, 4, 8; a block in the top right corner.
        var saved = Cells(LaunchWith(new[] { 0, -1, -1, -1, 1, -1, -1, -1, 2, -1, -1, -1, 3, -1, -1, 0 }, (0, 1), (6, 2)));
        // Cells index 12 is game cell 0, a block with its one-turn warning ("#!"), and index 10 is
        // game cell 6, (3 - 1) * 4 + 2, an empty cell warned for two turns.
        Assert.Equal(new[] { "#!", "!" }, new[] { saved[12], saved[10] });
        Player.Do("click Continue");

        // Column 0 cannot move up, but the block in the top-right corner is already on the top
        // edge and falls off; cell 0 loses its "!" and keeps its block.
        var screen = Player.Do("swipe up");
        var cells = Cells(screen);
        Assert.Equal(".", cells[3]);
        Assert.Equal("#", cells[12]);
        Assert.Equal("!", cells[10]);
        Assert.Contains("Fire", Lines(screen));
        Assert.Contains("sound: BlockFall\nsound: BlockImpact", output.ToString());

        // The tap is sent before the next swipe; on that swipe the two-turn warning on cell 6
        // lands as a block, the second BlockImpact.
        Player.Do("tap");
        Assert.Equal("#", Cells(Player.Do("swipe right"))[10]);
        Assert.Equal(2, Lines(output.ToString()).Count(line => line == "sound: BlockImpact"));
    }

    [Fact]
    public void GaugeFillsAPointPerMove()
    {
        Launch();
        Player.Do("click Start");
        var screen = Player.Do("swipe left");
        // A bar holds four points and each move adds one, so one move shows the first bar at 25%
        // and the second still at 0%.
        Assert.Contains("Skill1 25%", screen);
        Assert.Contains("Skill2 0%", screen);
        Assert.Contains("Skill1 50%", Player.Do("swipe right"));
    }

    [Fact]
    public void AdsPotionRewardsHalfTheGauge()
    {
        Launch();
        Player.Do("click Start");
        var ways = new[] { "left", "right", "up", "down" };
        var screen = "";
        for (int move = 0; move < 10; move++)
        {
            // Checked before each swipe, so the potion may only appear with the tenth move's
            // screen.
            Assert.DoesNotContain("[AdsPotion]", screen);
            screen = Player.Do("swipe " + ways[move % 4]);
        }
        // With seed 1 the potion comes on the tenth move, the gauge at 10 of 20.
        Assert.Contains("[AdsPotion]", screen);
        // Ten points: bars 1 and 2 are full (8 points) and bar 3 holds 2 of 4, hence Skill3 50%.
        Assert.Contains("Skill3 50%", screen);
        Assert.Contains("sound: AdsBell", output.ToString());

        Player.Do("click AdsPotion");
        Assert.Contains("ad: shown\neffect: RewardParticle", output.ToString());
        // Half of 20 added to 10 fills the gauge, and a full gauge prints no Skill line at all.
        screen = Player.Do("wait 0.5");
        Assert.DoesNotContain("Skill", screen);
        Assert.DoesNotContain("[AdsPotion]", screen);
        Assert.Contains("Sweetpotato", Lines(screen));
    }

    [Fact]
    public void FriendsTakeStoolsAndOlandoComes()
    {
        // An exp above zero marks a friend as met, so the gallery offers its pick button; Olando
        // has no exp and no pick.
        foreach (var met in new[] { "Dust", "Aloe", "Sweetpotato" })
            PlayerPrefs.SetInt(met + "exp", 1);
        Launch();
        var gallery = Player.Do("click Choose");
        Assert.Contains("[DustPick]", gallery);
        Assert.DoesNotContain("[OlandoPick]", gallery);

        // Clicking a stool lights it, and the next pick seats that friend on the lit stool.
        Assert.Contains("Stool1 (lit): empty", Player.Do("click Stool1"));
        Assert.Contains("Stool1 (lit): Dust", Player.Do("click DustPick"));
        Player.Do("click Stool2");
        Assert.Contains("Stool2 (lit): Aloe", Player.Do("click AloePick"));
        Player.Do("click Stool3");
        var screen = Player.Do("click SweetpotatoPick");
        Assert.Contains("Stool1: Dust\nStool2: Aloe\nStool3 (lit): Sweetpotato", screen);
        // Once all three stools hold a friend, Olando appears as a line of its own.
        Assert.Contains("Olando", Lines(screen));
    }

    [Fact]
    public void SeatedFriendsUseSkillsOrFail()
    {
        PlayerPrefs.SetInt("Dustexp", 1);
        PlayerPrefs.SetString("Duststool", "Stool1");
        PlayerPrefs.SetInt("Aloeexp", 1);
        PlayerPrefs.SetString("Aloestool", "Stool2");
        // Skill 12 is three full bars of four: Dust spends one bar (12 to 8, bar 3 empty) and Aloe
        // two (8 to 0, bar 1 empty).
        PlayerPrefs.SetInt("Skill", 12);
        // The board is a 2 and a 4 at the bottom left, so Dust's new 2 makes two 2s and Aloe's
        // wipe leaves only the 4.
        LaunchWith(new[] { 1, 2 });
        Player.Do("click Continue");

        // Dust makes a 2 for one bar, Aloe wipes every 2 for two bars.
        var made = Player.Do("click Dust");
        Assert.Equal(2, Cells(made).Count(cell => cell == "2"));
        Assert.Contains("Skill3 0%", made);
        var wiped = Player.Do("click Aloe");
        Assert.Equal(new[] { "4" }, Cells(wiped).Where(cell => cell != "."));
        Assert.Contains("Skill1 0%", wiped);

        // With the gauge at 0 Dust cannot pay a bar: the board stays as it was and the failure
        // sound plays.
        Assert.Equal(Cells(wiped), Cells(Player.Do("click Dust")));
        Assert.Contains("sound: SkillFail", output.ToString());
    }

    [Fact]
    public void MergesGiveExpShownInTheCollection()
    {
        PlayerPrefs.SetInt("Dustexp", 25000);
        PlayerPrefs.SetString("Duststool", "Stool1");
        MergeTwoTwos();
        // A merge of two 2s gives the seated friend 2 * 2.
        Assert.Equal(25004, Object.FindObjectOfType<Friends>().settings.First(s => s.Type == FriendType.Dust).exp);

        var cards = Player.Do("click Collection");
        // 25004 is about half of the 50001 cap that exp stops at in RuleTests, so the bar reads
        // 50%; Aloe, never met, shows how to unlock it instead.
        Assert.Contains("[DustCard]\n    DustExpBar 50%\n    (Dust)\n    Dust\n", cards);
        Assert.Contains("[AloeCard]\n    Make a 1024 tile.\n", cards);

        var stat = Player.Do("click DustCard");
        Assert.Contains("A little puff of flour who makes new tiles.", stat);
        Assert.Contains("Bar 50%", Lines(stat));
        // The tap closes the stat page.
        Assert.DoesNotContain("A little puff", Player.Do("tap"));
    }

    [Fact]
    public void TilesTabShowsLifetimeCounts()
    {
        // AccCount1 is the lifetime count of power-1 tiles, the 2s; the tab lists 3 for Tile2 and
        // 0 for the next tile, still locked.
        PlayerPrefs.SetInt("AccCount1", 3);
        Launch();
        Player.Do("click Collection");

        var tiles = Player.Do("click TilesTab");
        Assert.Contains("(Tile2)\n    3\n  (Locked)\n    0\n", tiles);
        Assert.DoesNotContain("[DustCard]", tiles);
    }
}
