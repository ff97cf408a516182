/*
 * Loads scene 0, waits one second and expects the game's start menu with Choose and Start.
 */
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void IntroHandsOverToTheGame()
    {
        SceneManager.LoadScene(0);
        var screen = Player.Do("wait 1");
        Assert.Contains("[Choose]", screen);
        Assert.Contains("[Start]", screen);
    }
}
