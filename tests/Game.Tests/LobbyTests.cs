using System.Net;
using System.Net.Sockets;
using Xunit;

public class LobbyTests
{
    [Fact]
    public void TheLobbyShowsTheRoleItsWealthItsEntriesAndTheBanner()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port))
        {
            string screen = Flow.NewPlayer(game, "tester01", "云中鹤");
            Assert.Contains("TextName: 云中鹤", screen);
            Assert.Contains("TextLevel: 炼气一层", screen);
            Assert.Contains("TextDiamond: " + GameServerStandIn.StartDiamond, screen);
            Assert.Contains("TextContent: 开服公告：欢迎各位道友踏入仙途", screen);
            Assert.Contains("BtnInventory [button]", screen);
            Assert.Contains("BtnSystem [button]", screen);
            Assert.DoesNotContain("Part_BannerTips", game.Run("wait 10"));
            Assert.Contains("×1", game.Run("click BtnInventory"));
        }
    }

    [Fact]
    public void TheLoadingMaskAnimatesWhileARequestWaits()
    {
        TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
        silent.Start();
        try
        {
            using (GameSession game = new GameSession(((IPEndPoint)silent.LocalEndpoint).Port))
            {
                game.SettleTimeout = 0.3;
                game.Run("click LoginDiffer/BtnLoginOld");
                game.Run("click ChooseServerOld/BtnChoose@1");
                game.Run("type LoginAccount/AccountInput tester01");
                game.Run("type LoginAccount/PasswordInput secret99");
                string first = game.Run("click LoginAccount/BtnLoginOld");
                Assert.Contains("Loading [image: Loading_", first);
                string later = game.Run("wait 0.1");
                Assert.Contains("Loading [image: Loading_", later);
                Assert.NotEqual(first, later);
            }
        }
        finally
        {
            silent.Stop();
        }
    }

    [Fact]
    public void TheHeadIconShowsItsHalfBodyPortrait()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port))
        {
            Flow.NewPlayer(game, "tester01", "云中鹤");
            Assert.Contains("ImageBg [image: Head_1_M]", game.Run("click BtnHead"));
        }
    }
}
