using Xunit;

public class PassportTests
{
    /// <summary>Registers a passport, logs in with it and chooses the first server; returns that screen.</summary>
    private static string RegisterAndLogin(GameSession game, string passport)
    {
        game.Run("click LoginDiffer/BtnLoginNew");
        game.Run("click LoginPassport/BtnRegister");
        game.Run("type RegisterPanel/AccountInput " + passport);
        game.Run("type RegisterPanel/PasswordInput secret99");
        game.Run("type ConfirmPasswordInput secret99");
        game.Run("click RegisterPanel/BtnRegister");
        game.Run("click LoginPassport/BtnLogin");
        return game.Run("click Scroller/BtnChoose@1");
    }

    private static string Bind(GameSession game, string account)
    {
        game.Run("type BlindAccount/AccountInput " + account);
        game.Run("type BlindAccount/PasswordInput secret99");
        game.Run("click BtnBlind");
        return game.Run("click MessageBox/BtnOk");
    }

    [Fact]
    public void APassportIsRegisteredLoggedInAndBoundToAGameAccount()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port))
        {
            string screen = RegisterAndLogin(game, "passer01");
            Assert.Contains("BlindAccount", screen);
            Assert.Contains("Window_CreateRole", Bind(game, "gamer001"));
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
            RegisterAndLogin(game, "passer01");
        }
        using (GameServerStandIn server = Flow.Server())
        {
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
            RegisterAndLogin(game, "passer01");
            Bind(game, "gamer001");
            Flow.CreateRole(game, "云中鹤");
            game.Run("click BtnSystem");
            string screen = game.Run("click BtnReLogin");
            Assert.Contains("Window_Login", screen);
            Assert.Contains("Window_ChooseServer", screen);
            Assert.DoesNotContain("LobbySceneMainUIMgr", screen);
            screen = game.Run("click Scroller/BtnChoose@1");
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
            server.QueueLength = 2;
            string screen = RegisterAndLogin(game, "passer01");
            Assert.Contains("排队", Flow.Message(screen));
            screen = game.Run("wait 0.1");
            for (int i = 0; i < 40 && screen.Contains("TextMsg"); i++)
            {
                System.Threading.Thread.Sleep(100);
                screen = game.Run("wait 0.1");
            }
            Assert.Contains("BlindAccount", screen);
        }
    }
}
