/*
 * Checks the lobby a new player reaches: role name, realm, starting diamonds, the announcement and
 * the entry buttons, with the banner tip gone after ten seconds. It also checks that the loading
 * mask changes frames while a login request gets no answer, and that the head icon shows a
 * half-body portrait.
 */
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
            // Ten seconds of game time are enough for the banner tip to be gone.
            Assert.DoesNotContain("Part_BannerTips", game.Run("wait 10"));
            Assert.Contains("×1", game.Run("click BtnInventory"));
        }
    }

    [Fact]
    public void TheLoadingMaskAnimatesWhileARequestWaits()
    {
        // Listens on a free loopback port but never answers, so the login request stays pending
        // and the mask stays up.
        TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
        silent.Start();
        try
        {
            using (GameSession game = new GameSession(((IPEndPoint)silent.LocalEndpoint).Port))
            {
                // Run would otherwise wait for the game to settle. At 0.3 seconds it returns while
                // the request is still open.
                game.SettleTimeout = 0.3;
                game.Run("click LoginDiffer/BtnLoginOld");
                game.Run("click ChooseServerOld/BtnChoose@1");
                game.Run("type LoginAccount/AccountInput tester01");
                game.Run("type LoginAccount/PasswordInput secret99");
                string screen = game.Run("click LoginAccount/BtnLoginOld");
                System.Collections.Generic.HashSet<string> frames = new System.Collections.Generic.HashSet<string>();
                // Six samples 0.05 seconds apart. More than one distinct frame name proves the
                // mask image changes.
                for (int i = 0; i < 6; i++)
                {
                    System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(screen, @"Loading \[image: (Loading_\d)\]");
                    Assert.True(m.Success, screen);
                    frames.Add(m.Groups[1].Value);
                    screen = game.Run("wait 0.05");
                }
                Assert.True(frames.Count > 1);
            }
        }
        finally
        {
            // Stopped in finally, so the port is freed even when an assertion fails.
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
