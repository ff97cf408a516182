using System;
using System.IO;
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

    public void Dispose()
    {
        Console.SetOut(console);
    }
}
