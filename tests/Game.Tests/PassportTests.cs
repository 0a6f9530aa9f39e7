/*
 * Covers passport login: registering a passport, logging in and binding it to a game account, then
 * refusing an unknown or taken passport. It checks that a saved token takes a returning player
 * back to server choice, and runs the login queue on the game's clock, counting down or given up.
 * A separate class covers the bind panel's recovery and back buttons.
 */
using Xunit;

public class PassportTests
{
    [Fact]
    public void APassportIsRegisteredLoggedInAndBoundToAGameAccount()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port))
        {
            Flow.RegisterAndLogin(game, "passer01");
            // The bind panel comes after a server reply, so WaitFor lets game time pass until its
            // button shows.
            Assert.Contains("BlindAccount", game.WaitFor("BtnBlind"));
            Assert.Contains("Window_CreateRole", Flow.Bind(game, "gamer001"));
            Assert.Same(server.Accounts["gamer001"], server.Passports["passer01"].Bound);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void PassportLoginRefusesAnUnknownPassportAndATakenName()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port))
        {
            game.Run("click LoginDiffer/BtnLoginNew");
            game.Run("type LoginPassport/AccountInput nobody01");
            game.Run("type LoginPassport/PasswordInput secret99");
            Assert.Equal("账号不存在", Flow.Message(game.Run("click LoginPassport/BtnLogin")));
            game.Run("click MessageBox/BtnOk");
            // Registering in the same session afterwards still gets through to server choice.
            Flow.RegisterAndLogin(game, "passer01");
        }
        using (GameServerStandIn server = Flow.Server())
        {
            // A new server with the name already taken, under another password, so only the
            // registration check can refuse it.
            server.Passports["passer01"] = new GameServerStandIn.Passport { Name = "passer01", Password = "other999" };
            using (GameSession game = new GameSession(server.Port))
            {
                game.Run("click LoginDiffer/BtnLoginNew");
                game.Run("click LoginPassport/BtnRegister");
                game.Run("type RegisterPanel/AccountInput passer01");
                game.Run("type RegisterPanel/PasswordInput secret99");
                game.Run("type ConfirmPasswordInput secret99");
                Assert.Equal("该账号已被注册", Flow.Message(game.Run("click RegisterPanel/BtnRegister")));
            }
        }
    }

    [Fact]
    public void TheSavedTokenIsCheckedWhenThePlayerComesBackToLogin()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port))
        {
            Flow.RegisterAndLogin(game, "passer01");
            Flow.Bind(game, "gamer001");
            Flow.CreateRole(game, "云中鹤");
            game.Run("click BtnSystem");
            // Relogin checks the saved token and returns to passport login with the server window.
            // There is neither the bind panel nor the lobby.
            game.Run("click BtnReLogin");
            string screen = game.WaitFor("Window_ChooseServer");
            Assert.Contains("LoginPassport", screen);
            Assert.DoesNotContain("BlindAccount", screen);
            Assert.DoesNotContain("LobbySceneMainUIMgr", screen);
            screen = game.Run("click Scroller/BtnChoose@1");
            // Choosing the server then lists the role created before.
            Assert.Contains("Window_ChooseRole", screen);
            Assert.Contains("TextName: 云中鹤", screen);
        }
    }

    [Fact]
    public void TheLoginQueueCountsDownAndThenLetsThePlayerIn()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port))
        {
            // The queue counts down on the game's clock, so waits below move it.
            server.FollowClock(game.EngineSeconds);
            server.QueueLength = 30;
            string queued = Flow.Message(Flow.RegisterAndLogin(game, "passer01"));
            Assert.Contains("排队", queued);
            // Ten seconds later the queue message has changed. After twenty more the player
            // reaches the bind panel with no message left.
            Assert.NotEqual(queued, Flow.Message(game.Run("wait 10")));
            game.Run("wait 20");
            Assert.DoesNotContain("TextMsg", game.WaitFor("BtnBlind"));
        }
    }

    [Fact]
    public void GivingUpTheQueueLeavesTheServerServing()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port))
        {
            server.FollowClock(game.EngineSeconds);
            server.QueueLength = 3;
            Flow.RegisterAndLogin(game, "passer01");
            // Confirming the queue message gives up and goes back to passport login.
            Assert.Contains("LoginPassport", game.Run("click MessageBox/BtnOk"));
            game.Run("wait 5");
            server.QueueLength = 0;
            game.Run("click LoginPassport/BtnLogin");
            // With the queue cleared, the same server still lets the player in.
            Assert.Contains("BtnBlind", game.Run("click Scroller/BtnChoose@1"));
        }
    }
}

public class BindPanelTests
{
    [Fact]
    public void TheBindPanelOffersRecoveryAndGoesBackToPassportLogin()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port))
        {
            Flow.RegisterAndLogin(game, "passer01");
            game.WaitFor("BtnBlind");
            // Find-account opens the reset window titled for recovery. Its back button returns to
            // the bind panel, and that panel's back button goes to passport login.
            string screen = game.Run("click BlindAccount/BtnFindAccount");
            Assert.Contains("Window_ResetPassword", screen);
            Assert.Contains("Text: 找回账号", screen);
            screen = game.Run("click RootAccount/BtnBack");
            Assert.Contains("BtnBlind [button]", screen);
            screen = game.Run("click BlindAccount/BtnBack");
            Assert.Contains("LoginPassport", screen);
            // Going back clears the saved passport token in this session's copy of the game.
            Assert.Equal(string.Empty, game.Static("Panel_LoginPassport.PassportToken"));
        }
    }
}
