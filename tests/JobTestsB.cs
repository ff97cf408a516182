/*
 * Runs longer play-throughs and checks single parts of the game: a game over and a bake with their
 * receipts and friend cards, saving across relaunches, the how-to panel, the back-key quit prompt,
 * the sound toggles, the version-click countdown and falling back to English texts. The last tests
 * drive three components directly through Engine frames and held keys: the post-processing
 * material factory, the example wheel controller and the animator destroyer. Play sends several
 * commands in a row and keeps only the last screen, while the console still gathers everything
 * printed.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;

public class JobTestsB : GameTest
{
    /// <summary>Plays the lines in turn and gives the last screen.</summary>
    static string Play(params string[] lines)
    {
        // With no lines Play returns the empty string.
        var screen = "";
        foreach (var line in lines)
            screen = Player.Do(line);
        return screen;
    }

    [Fact]
    public void GameOverBakesReceiptAndDust()
    {
        // Two power-12 tiles, 4096 each, merge into 8192, the top tile.
        LaunchWith(new[] { 12, 12 });
        var over = Play("click Continue", "swipe left");
        Assert.Equal("8192", Cells(over)[12]);
        Assert.Equal(15, Cells(over).Count(cell => cell == "."));  // no tile spawns after the top tile
        Assert.Contains("Game over", over);
        // The tap leaves the game-over screen; the receipt lists this board's tiles by kind, here
        // only the one 8192.
        var receipt = Play("tap", "wait 0.1");
        Assert.Contains("(Tile8192)\n    X 1\n", receipt);
        Assert.Single(receipt.Split('\n'), line => line.StartsWith("  (Tile"));
        // The next tap shows the Dust friend card, and a third returns to the menu with Choose and
        // Start.
        var dust = Player.Do("tap");
        Assert.Contains("(Dust)\n  Dust\n  A little puff of flour", dust);
        Assert.DoesNotContain("X 1", dust);
        var menu = Player.Do("tap");
        Assert.Contains("[Choose]\n  [Start]", menu);
        Assert.DoesNotContain("Game over", menu);

        // The receipt of the second game counts only tiles made on that board: three 2s and no
        // 8192 from the earlier one.
        var bake = Play("click Start", "swipe left", "click Bake", "wait 0.1");
        Assert.Contains("(Tile2)\n    X 3\n", bake);
        Assert.DoesNotContain("(Tile8192)", bake);
        // Dust was already met, so no friend card follows this bake.
        var again = Player.Do("tap");
        Assert.DoesNotContain("(Dust)", again);
        Assert.Contains("[Choose]\n  [Start]", again);
    }

    [Fact]
    public void SaveRelaunchContinueAndReset()
    {
        Launch();
        var played = Play("click Start", "swipe left", "swipe up");
        // Relaunching mid-game restores the same board and offers Reset and Continue instead of
        // Start.
        var relaunched = Launch();
        Assert.Equal(Cells(played), Cells(relaunched));
        Assert.Contains("[Reset]\n  [Continue]", relaunched);
        Assert.DoesNotContain("[Start]", relaunched);

        var moved = Play("click Continue", "swipe right");
        Assert.NotEqual(Cells(relaunched), Cells(moved));
        Assert.DoesNotContain("[Continue]", moved);

        // A relaunch after the extra swipe shows the moved board, so the save follows each move.
        Assert.Equal(Cells(moved), Cells(Launch()));
        // Reset ends the saved game with a receipt and leaves every cell empty.
        var receipt = Play("click Reset", "wait 0.1");
        Assert.Contains("(Tile2)\n    X ", receipt);
        Assert.All(Cells(receipt), cell => Assert.Equal(".", cell));
    }

    [Fact]
    public void HowToPagesAndWraps()
    {
        Launch();
        var texts = TextSet.Get.HowTo;
        // Six text pages are shown in turn: page 1 here, pages 2 to 6 by the five Next clicks
        // below.
        var page = Play("click Settings", "click HowToButton");
        Assert.Contains("(HowTo1)\n  " + texts[0], page);
        // One screenshot more than there are text pages: the panel still closes after the last text.
        Scenes.Set(UnityEngine.Object.FindObjectOfType<HowToPanel>(), "HowToSteps",
            Enumerable.Range(1, 7).Select(i => new Sprite { name = "HowTo" + i }).ToArray());
        for (int i = 1; i < 6; i++)
            Assert.Contains($"(HowTo{i + 1})\n  " + texts[i], Player.Do("click Next"));

        // The click after page 6 closes the panel, though a seventh screenshot exists, and the
        // settings panel behind it is gone too.
        var closed = Player.Do("click Next");
        Assert.DoesNotContain("[Next]", closed);
        Assert.DoesNotContain("[Music]", closed);
        // Reopening starts again at page 1.
        Assert.Contains("(HowTo1)\n  " + texts[0], Player.Do("click HowToButton"));
    }

    [Fact]
    public void QuitPromptOnBackKey()
    {
        Launch();
        Assert.Contains("[Music]", Player.Do("click Settings"));
        // Escape replaces the open settings with the Yes/No quit prompt.
        var prompt = Player.Do("key escape");
        Assert.Contains("[Yes]\n  [No]", prompt);
        Assert.DoesNotContain("[Music]", prompt);
        Assert.DoesNotContain("[Yes]", Player.Do("click No"));
        Assert.Contains("[Yes]", Player.Do("key escape"));

        Player.Do("click Yes");
        Assert.True(Application.hasQuit);
        // Application.hasQuit is set on the type, so it outlives this test; it is set back for the
        // tests that follow.
        Application.hasQuit = false;
    }

    [Fact]
    public void SoundTogglesAndEarpeace()
    {
        Launch();
        // A swipe while Settings is open still plays the drag sound.
        Play("click Settings", "swipe left");
        Assert.Contains("sound: Drag", output.ToString());
        Assert.Contains("[Music]\n    Off\n  [SFX]\n    On", Player.Do("click Music"));
        // Turning SFX off shows the Earpeace friend card.
        var popup = Player.Do("click SFX");
        Assert.Contains("[SFX]\n    Off", popup);
        Assert.Contains("(Earpeace)\n  Earpeace\n  A quiet friend", popup);

        Assert.DoesNotContain("(Earpeace)", Player.Do("tap"));
        // Clearing the captured output leaves only what the next swipe prints, which must no
        // longer include the drag sound.
        output.GetStringBuilder().Clear();
        Player.Do("swipe left");
        Assert.DoesNotContain("sound: Drag", output.ToString());
    }

    [Fact]
    public void VersionCountdownGivesMarshmellow()
    {
        Launch();
        // Settings is opened once, then Version is clicked eight times.
        var screen = Play(Enumerable.Repeat("click Version", 8).Prepend("click Settings").ToArray());
        var toasts = output.ToString().Split('\n').Where(line => line.Contains("makeText")).ToArray();
        Assert.Equal(8, toasts.Length);
        // The first seven toasts count down from 7 steps to 1; the eighth announces the developer.
        for (int i = 0; i < 7; i++)
            Assert.Contains($"You are now {7 - i} steps away from being a developer.", toasts[i]);
        Assert.Contains("You are now a developer!", toasts[7]);
        Assert.Contains("(Marshmellow)\n  Marshmellow\n  A soft sweet", screen);
    }

    [Fact]
    public void TextsFallBackToEnglish()
    {
        // No Korean texts exist, so Set returns false and Get keeps the English texts.
        Assert.False(TextSet.Set(SystemLanguage.Korean));
        Application.systemLanguage = SystemLanguage.Korean;
        Assert.Equal("Dust", TextSet.Get.Friends.First(f => f.Type == FriendType.Dust).Name);
        Launch();
        // With the system language Korean the how-to still shows the English line.
        Assert.Contains("Swipe up, down, left or right to slide every tile.", Player.Do("click HowToButton"));

        // Language and texts go back to English for later tests, since both are set on the types.
        Application.systemLanguage = SystemLanguage.English;
        Assert.True(TextSet.Set(SystemLanguage.English));
    }

    [Fact]
    public void MaterialFactoryCachesAndDisposes()
    {
        // Bloom's shader is created before the factory asks for it; "Standard" is found without
        // this, and "Nothing" is never created, so its Get throws.
        new Shader("Hidden/Post FX/Bloom");
        var factory = new MaterialFactory();
        var bloom = factory.Get("Hidden/Post FX/Bloom");
        var standard = factory.Get("Standard");
        // The material name is "PostFX - " and the last part of the shader path: "Hidden/Post
        // FX/Bloom" gives "PostFX - Bloom".
        Assert.Equal("PostFX - Bloom", bloom.name);
        Assert.Equal("PostFX - Standard", standard.name);
        Assert.Equal(HideFlags.DontSave, bloom.hideFlags);
        // A second Get for the same name returns the cached material.
        Assert.Same(bloom, factory.Get("Hidden/Post FX/Bloom"));
        Assert.Throws<ArgumentException>(() => factory.Get("Hidden/Post FX/Nothing"));

        factory.Dispose();
        // Dispose destroys both materials, and a destroyed UnityEngine.Object compares equal to
        // null.
        Assert.True(bloom == null);
        Assert.True(standard == null);
    }

    static void Hold(KeyCode key, float seconds)
    {
        // The key stays down for every frame Engine.Run plays in that time, then is released.
        Input.SetKey(key, true);
        Engine.Run(seconds);
        Input.SetKey(key, false);
    }

    [Fact]
    public void WheelSpinsWithArrowKeys()
    {
        var wheel = new GameObject("Wheel", typeof(Rigidbody));
        var controller = wheel.AddComponent<ExampleWheelController>();
        // Each second of a held arrow changes angular velocity x by 60: up for 0.25 s gives -15.
        controller.acceleration = 60;
        controller.motionVectorRenderer = new GameObject("MotionVectors").AddComponent<MeshRenderer>();
        Func<float> motion = () => controller.motionVectorRenderer.material.GetFloat("_MotionAmount");
        Engine.Frame();

        Hold(KeyCode.UpArrow, 0.25f);
        Assert.Equal(-15, wheel.GetComponent<Rigidbody>().angularVelocity.x, 2);
        Assert.Equal(0.15f, motion(), 3);
        Hold(KeyCode.UpArrow, 1);
        // A longer hold stops the motion amount at 0.25.
        Assert.Equal(0.25f, motion());
        Hold(KeyCode.DownArrow, 3);
        // Holding down for 3 s turns the spin positive, ending at 100, and the motion amount at
        // -0.25.
        Assert.Equal(100, wheel.GetComponent<Rigidbody>().angularVelocity.x, 2);
        Assert.Equal(-0.25f, motion());
        UnityEngine.Object.DestroyImmediate(wheel);
        UnityEngine.Object.DestroyImmediate(controller.motionVectorRenderer.gameObject);
    }

    [Fact]
    public void AnimatorDestroyerActsOnStateEntry()
    {
        var destroyer = ScriptableObject.CreateInstance<AnimatorDestroyer>();
        var kept = new GameObject("Kept", typeof(Animator));
        var animator = kept.GetComponent<Animator>();
        // Called outside a frame, the animator still exists after the next frame.
        destroyer.OnStateEnter(animator, default, 0);
        Engine.Frame();
        Assert.True(animator != null);

        bool aliveInFrame = false;
        // Called inside a frame, the animator is alive for the rest of that frame and gone after
        // it, while its GameObject stays.
        Engine.Frame(() =>
        {
            destroyer.OnStateEnter(animator, default, 0);
            aliveInFrame = animator;
        });
        Assert.True(aliveInFrame);
        Assert.True(animator == null);
        Assert.True(kept != null);

        // With DestroyGameobject set, the whole GameObject is destroyed, not only the animator.
        destroyer.DestroyGameobject = true;
        var gone = new GameObject("Gone", typeof(Animator));
        Engine.Frame(() => destroyer.OnStateEnter(gone.GetComponent<Animator>(), default, 0));
        Assert.True(gone == null);
        // Destroys the kept object so it is not left over for later tests.
        UnityEngine.Object.DestroyImmediate(kept);
    }
}
