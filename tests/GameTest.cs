using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from cleared PlayerPrefs and a fixed Random seed, with the console captured:
/// sounds, effects, ads and toasts print there.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-tests"));
        PlayerPrefs.DeleteAll();
        UnityEngine.Random.InitState(1);
        Application.systemLanguage = SystemLanguage.English;
        Console.SetOut(output);
        Scenes.Register();
    }

    /// <summary>Makes the game scene with the example's scene code, as a relaunch does.</summary>
    protected string Launch()
    {
        SceneManager.LoadScene(1);
        Engine.Frame();
        return Player.Do("wait 0");
    }

    /// <summary>
    /// Relaunches on a saved board, in the game's own save keys: powers by cell index (x + 4y, y = 0
    /// the bottom row), 0 a block, -1 empty; warnings as (cell, turns left).
    /// </summary>
    protected string LaunchWith(int[] powers, params (int cell, int turns)[] warnings)
    {
        for (int i = 0; i < powers.Length; i++)
            if (powers[i] >= 0) PlayerPrefs.SetInt("Tile" + i, powers[i]);
        foreach (var (cell, turns) in warnings)
            PlayerPrefs.SetInt("Dum" + cell, turns);
        return Launch();
    }

    /// <summary>Resumes a saved board of two 2s in the bottom row and merges them with a swipe left.</summary>
    protected void MergeTwoTwos()
    {
        LaunchWith(new[] { 1, 1 });
        Player.Do("click Continue");
        Player.Do("swipe left");
    }

    /// <summary>The board's 16 cells as printed, top row first.</summary>
    protected static string[] Cells(string screen)
    {
        return screen.Split('\n').Take(4).SelectMany(row => row.Split(' ', StringSplitOptions.RemoveEmptyEntries)).ToArray();
    }

    public void Dispose()
    {
        Console.SetOut(console);
    }
}
