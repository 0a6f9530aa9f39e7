/*
 * Checks that a session opened with no server port starts at an empty login form with no errors.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void TheProgramStartsAtTheLoginScreen()
    {
        using (GameSession game = new GameSession())
        {
            string screen = game.Screen;
            Assert.Contains("Window_Login", screen);
            Assert.Contains("AccountInput [input: ]", screen);
            Assert.Contains("PasswordInput [input: ]", screen);
            Assert.Contains("BtnLoginOld [button]", screen);
            Assert.Empty(game.Errors);
        }
    }
}
