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
            Flow.CreateRole(game, "云中鹤");
            object data = game.Static("ChannelSdk.LastPlayerData");
            string reported = (string)data.GetType().GetMethod("DataToString").Invoke(data, null);
            Assert.Contains("roleId=" + server.Accounts["gamer001"].Roles[0].Player.PlayerUid, reported);
            game.Run("click BtnSystem");
            game.Run("click BtnReLogin");
            Assert.Contains("Window_ChooseServer", game.WaitFor("Window_ChooseServer"));
            Assert.Single(server.Passports);
        }
    }
}
