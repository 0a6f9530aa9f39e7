using System;
using System.IO;
using Xunit;

public class ChannelTests
{
    [Fact]
    public void AChannelLoginEntersTheServerAndReportsTheRole()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port, "YiJie", "Android"))
        {
            string screen = game.WaitFor("Window_ChooseServer");
            Assert.Contains("TextServer: 青云峰", screen);
            Assert.Single(server.Passports);
            game.Run("click Scroller/BtnChoose@1");
            Flow.Bind(game, "gamer001");
            // The report is written where the player shows it, with the host not quiet (GAME_LOG).
            Type debug = game.Static("UIRootMgr.Instance").GetType().BaseType.Assembly.GetType("UnityEngine.Debug");
            debug.GetProperty("Quiet").SetValue(null, false);
            TextWriter stderr = Console.Error;
            StringWriter log = new StringWriter();
            // Standard error is redirected only around role creation, and the finally restores it
            // even if creation throws, so later output is not captured.
            Console.SetError(TextWriter.Synchronized(log));
            try
            {
                Flow.CreateRole(game, "云中鹤");
            }
            finally
            {
                Console.SetError(stderr);
            }
            Assert.Matches("\\[channel\\] role data: .*roleId=" + server.Accounts["gamer001"].Roles[0].Player.PlayerUid, log.ToString());
            game.Run("click BtnSystem");
            game.Run("click BtnReLogin");
            Assert.Contains("Window_ChooseServer", game.WaitFor("Window_ChooseServer"));
            // Going back to server choice through re-login must reuse the passport, so the count
            // stays at one.
            Assert.Single(server.Passports);
        }
    }
}
