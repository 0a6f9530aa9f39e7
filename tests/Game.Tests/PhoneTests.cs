using System;
using Xunit;

public class PhoneTests
{
    private const string Phone = "13800001111";

    /// <summary>A passport player bound to gamer001, in the lobby, binds a phone from the settings.</summary>
    private static string BindPhone(GameServerStandIn server, GameSession game)
    {
        Flow.RegisterAndLogin(game, "passer01");
        Flow.Bind(game, "gamer001");
        Flow.CreateRole(game, "云中鹤");
        game.Run("click BtnSystem");
        return BindInSettings(server, game);
    }

    /// <summary>Binds the phone from the open settings.</summary>
    private static string BindInSettings(GameServerStandIn server, GameSession game)
    {
        game.Run("click TBtnBind");
        game.Run("type Window_BindPhone/PhoneInput " + Phone);
        game.Run("click GetCodeTBtn");
        // LastSms holds the code sent by the GetCodeTBtn click just before.
        game.Run("type Window_BindPhone/CodeInput " + server.LastSms[Phone]);
        return game.Run("click BindBtn");
    }

    [Fact]
    public void BindingAPhoneGivesItsJadeOnceAMonth()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port))
        {
            // This gives the first day of the current month, seven months ahead: on the 15th,
            // AddDays(-14) gives the 1st, and then AddMonths(7) is applied. The server clock
            // starts ten minutes before that month begins and then follows the session's engine
            // seconds.
            DateTime month = DateTime.Today.AddDays(1 - DateTime.Today.Day).AddMonths(7);
            server.FollowClock(game.EngineSeconds, new DateTimeOffset(month.AddMinutes(-10)).ToUnixTimeMilliseconds());
            string screen = BindPhone(server, game);
            Assert.DoesNotContain("Window_BindPhone", screen);
            Assert.Contains("TextDiamond: " + (GameServerStandIn.StartDiamond + GameServerStandIn.BindPhoneReward), screen);
            Assert.Equal(Phone, server.Passports["passer01"].Phone);
            game.Run("click BtnReLogin");
            game.WaitFor("Window_ChooseServer");
            game.Run("click Scroller/BtnChoose@1");
            game.Run("click BtnEnter");
            game.Run("click BtnSystem");
            // After logging in again within the same month, binding is refused before any phone is
            // typed.
            Assert.Equal("本月已进行过绑定", Flow.Message(game.Run("click TBtnBind")));
            game.Run("click MessageBox/BtnOk");
            // Waiting 600 seconds carries the clock across the month boundary, so a second bind
            // pays again, for a total of the start amount plus twice the reward.
            game.Run("wait 600");
            screen = BindInSettings(server, game);
            Assert.Contains("TextDiamond: " + (GameServerStandIn.StartDiamond + 2 * GameServerStandIn.BindPhoneReward), screen);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void APhoneFindsItsAccountAndResetsItsPassword()
    {
        using (GameServerStandIn server = Flow.Server())
        {
            using (GameSession game = new GameSession(server.Port))
            {
                BindPhone(server, game);
            }
            // A fresh session, opened after the first is disposed, logs in through the old-account
            // path with the phone already bound.
            using (GameSession game = new GameSession(server.Port))
            {
                game.Run("click LoginDiffer/BtnLoginOld");
                game.Run("click ChooseServerOld/BtnChoose@1");
                game.Run("click LoginAccount/BtnFindAccount");
                game.Run("type RootAccount/PhoneInput " + Phone);
                game.Run("click RootAccount/BtnGetCode");
                game.Run("type RootAccount/CodeInput 000000");
                // The typed code is refused, yet the code sent earlier still works afterwards, so
                // a wrong try does not use it up.
                Assert.Equal("验证码错误或已过期", Flow.Message(game.Run("click RootAccount/BtnOk")));
                game.Run("click MessageBox/BtnOk");
                game.Run("type RootAccount/CodeInput " + server.LastSms[Phone]);
                Assert.Contains("TextAccount: gamer001", game.Run("click RootAccount/BtnOk"));
                game.Run("click RootAccountList/BtnClose");
                game.Run("click BtnResetPassword");
                game.Run("type ResetPasswordAccountInput gamer001");
                game.Run("type ResetPasswordPhoneInput " + Phone);
                game.Run("click RootPassword/GetCodeTBtn");
                game.Run("type ResetPasswordCodeInput " + server.LastSms[Phone]);
                game.Run("type ResetPasswordPasswordInput newpass1");
                game.Run("type ResetPasswordConfirmPasswordInput newpass1");
                Assert.Equal("重置密码成功", Flow.Message(game.Run("click ResetPasswordBtn")));
                game.Run("click MessageBox/BtnOk");
                Assert.Equal("newpass1", server.Accounts["gamer001"].Password);
                game.Run("type LoginAccount/AccountInput gamer001");
                game.Run("type LoginAccount/PasswordInput newpass1");
                Assert.Contains("Window_ChooseRole", game.Run("click LoginAccount/BtnLoginOld"));
            }
        }
    }

    [Fact]
    public void AResetRefusesACodeFetchedInTheOtherMode()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port))
        {
            // The passport is written straight into the server state, skipping registration.
            server.Passports["passer01"] = new GameServerStandIn.Passport { Name = "passer01", Password = "secret99" };
            game.Run("click LoginDiffer/BtnLoginNew");
            game.Run("click LoginPassport/BtnFindAccount");
            game.Run("click BtnResetPassword");
            game.Run("type ResetPasswordAccountInput passer01");
            game.Run("type ResetPasswordPhoneInput " + Phone);
            game.Run("click RootPassword/GetCodeTBtn");
            // The code is fetched in the passport reset; that reset is then left and reopened from
            // the old-account login without a new fetch. The code typed there is refused with
            // 请先获取验证码, and the stored password stays unchanged.
            game.Run("click ResetPasswordExitBtn");
            game.Run("click LoginDiffer/BtnLoginOld");
            game.Run("click ChooseServerOld/BtnChoose@1");
            game.Run("click LoginAccount/BtnFindAccount");
            game.Run("click BtnResetPassword");
            game.Run("type ResetPasswordCodeInput " + server.LastSms[Phone]);
            game.Run("type ResetPasswordPasswordInput newpass1");
            game.Run("type ResetPasswordConfirmPasswordInput newpass1");
            Assert.Equal("请先获取验证码", Flow.Message(game.Run("click ResetPasswordBtn")));
            Assert.Equal("secret99", server.Passports["passer01"].Password);
        }
    }
}
