/*
 * Covers the account login path. The old-login tab lists recent servers with their tags, and the
 * new tab offers passport registration. A new account goes through role creation into the lobby
 * with the starting gold. Login rejects a short account, a short password and a wrong password,
 * each with its message. The server window refuses full, maintained and unopened servers and
 * accepts the first.
 */
using Xunit;

public class LoginTests
{
    [Fact]
    public void LoginScreenOffersBothTabsAndTheRecentServers()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port))
        {
            string screen = game.Run("click LoginDiffer/BtnLoginOld");
            Assert.Contains("TextServer: 青云峰(推荐)", screen);
            Assert.Contains("TextServer: 落霞谷(爆满)", screen);
            screen = game.Run("click LoginDiffer/BtnLoginNew");
            Assert.Contains("LoginPassport", screen);
            Assert.Contains("BtnRegister [button]", screen);
        }
    }

    [Fact]
    public void NewAccountLogsInCreatesARoleAndTheLobbyShowsItsName()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port))
        {
            string screen = Flow.AccountLogin(game, "tester01", "secret99");
            Assert.Contains("Window_CreateRole", screen);
            screen = Flow.CreateRole(game, "云中鹤");
            Assert.Contains("LobbySceneMainUIMgr", screen);
            Assert.Contains("TextName: 云中鹤", screen);
            Assert.Contains("TextGold: " + GameServerStandIn.StartGold, screen);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void AccountLoginRefusesABadAccountABadPasswordAndAWrongOne()
    {
        using (GameServerStandIn server = Flow.Server())
        {
            using (GameSession game = new GameSession(server.Port))
            {
                // The short account is refused before anything else, and the inputs stay on
                // screen, so the password can be retyped next.
                Assert.Equal("账号需为6-16位小写字母、数字或下划线", Flow.Message(Flow.AccountLogin(game, "ab", "secret99")));
                game.Run("click MessageBox/BtnOk");
                game.Run("type LoginAccount/AccountInput tester01");
                game.Run("type LoginAccount/PasswordInput 12");
                // A two-character password is refused with the length message.
                Assert.Equal("密码需为6-16位字符，且不能含有空格", Flow.Message(game.Run("click LoginAccount/BtnLoginOld")));
                game.Run("click MessageBox/BtnOk");
                game.Run("type LoginAccount/PasswordInput secret99");
                // The valid pair gets in and creates the account on the server. That is why the
                // second session's wrong password draws a wrong-password message rather than
                // anything else.
                Assert.Contains("Window_CreateRole", game.Run("click LoginAccount/BtnLoginOld"));
            }
            using (GameSession game = new GameSession(server.Port))
            {
                Assert.Equal("密码错误，请重新输入", Flow.Message(Flow.AccountLogin(game, "tester01", "wrong999")));
            }
        }
    }

    [Fact]
    public void ChooseServerRefusesFullMaintainedAndUnopenedServers()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port))
        {
            game.Run("click LoginDiffer/BtnLoginOld");
            game.Run("click ChooseServerOld/BtnChoose@1");
            // In the full server list, entries 2 to 4 are each refused with their own message.
            // Entry 1 closes the window and becomes the current server.
            Assert.Contains("Window_ChooseServer", game.Run("click BtnChooseServer"));
            Assert.Contains("人数已满", Flow.Message(game.Run("click Scroller/BtnChoose@2")));
            game.Run("click MessageBox/BtnOk");
            Assert.Contains("正在维护", Flow.Message(game.Run("click Scroller/BtnChoose@3")));
            game.Run("click MessageBox/BtnOk");
            Assert.Contains("尚未开放", Flow.Message(game.Run("click Scroller/BtnChoose@4")));
            game.Run("click MessageBox/BtnOk");
            string screen = game.Run("click Scroller/BtnChoose@1");
            Assert.DoesNotContain("Window_ChooseServer", screen);
            Assert.Contains("TextCurServer: 青云峰(推荐)", screen);
        }
    }
}
