using Xunit;

public class BoardTests : GameTest
{
    [Fact]
    public void SavedBoardComesBackWithContinue()
    {
        var screen = LaunchWith(new[] { 1, 1, -1, -1, 0 }, (5, 2));
        Assert.Contains("[Continue]", screen);
        Assert.Equal(new[] { ".", ".", ".", ".", ".", ".", ".", ".", "#", "!", ".", ".", "2", "2", ".", "." }, Cells(screen));
    }
}
