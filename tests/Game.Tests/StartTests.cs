using Xunit;

public class StartTests
{
    [Fact]
    public void TheStartShowsTheLoginPanel()
    {
        using var game = new GameSession();
        Assert.Contains("LoginPanel(Clone)/Login [Image, Button] Login", game.Look());
    }
}
