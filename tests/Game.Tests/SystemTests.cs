/*
 * Drives the game client through a GameSession connected to a GameServerStandIn from
 * Flow.Server(), sending text commands such as click, wait and back, and asserting on the screen
 * dump each command returns. Both objects sit in using blocks, so every test starts on a fresh
 * server and client. The tests cover the server notice, the system settings window, rebirth paid
 * in jade, and the back key's exit dialog.
 */
using Xunit;

public class SystemTests
{
    [Fact]
    public void TheServerNoticeShowsTheAnnouncements()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port))
        {
            game.Run("click TBtnOk");
            string screen = game.Run("click NoticeBtn");
            Assert.Contains("BtnTitle [button]", screen);
            Assert.Contains("TextContent: 欢迎各位道友踏入仙途", screen);
            // A second TBtnOk click closes the notice, so Window_ServerNotice must be gone from
            // the dump it returns.
            Assert.DoesNotContain("Window_ServerNotice", game.Run("click TBtnOk"));
        }
    }

    [Fact]
    public void SettingsSwitchTheMusicAndReLoginLeavesTheGame()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port))
        {
            Flow.NewPlayer(game, "tester01", "云中鹤");
            string screen = game.Run("click BtnSystem");
            Assert.Contains("TextBtnMusic: 已开启", screen);
            // Assert.Matches takes a regex, and " +" lets the indentation of each line in the dump
            // vary.
            Assert.Matches("LabelQQ: 官方QQ群\n +TextQQ0: 交流一群：群号待公布\n +TextQQ1: 交流二群：群号待公布", screen);
            Assert.Contains("TextBtnMusic: 已关闭", game.Run("click BtnMusic"));
            // Clicking the window itself closes it, and reopening it next shows the music still
            // off, so the setting outlives the window.
            Assert.DoesNotContain("Window_System", game.Run("click Window_System"));
            Assert.Contains("TextBtnMusic: 已关闭", game.Run("click BtnSystem"));
            screen = game.Run("click BtnReLogin");
            Assert.Contains("Window_Login", screen);
            Assert.DoesNotContain("LobbySceneMainUIMgr", screen);
        }
    }

    [Fact]
    public void RebirthChoosesTheSexAgainForJade()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port))
        {
            Flow.NewPlayer(game, "tester01", "云中鹤");
            game.Run("click BtnSystem");
            // Rebirth needs two confirmations: the first message box mentions rebirth, and the
            // second names the price built from RebirthCost. A third OK then opens role creation.
            Assert.Contains("转世", Flow.Message(game.Run("click BtnReBirth")));
            Assert.Contains(GameServerStandIn.RebirthCost + "仙玉", Flow.Message(game.Run("click MessageBox/BtnOk")));
            Assert.Contains("Window_CreateRole", game.Run("click MessageBox/BtnOk"));
            // The waits let the story play out before and after StoryBgBtn is clicked, so that
            // WomanBtn is on screen.
            game.Run("wait 5");
            game.Run("click StoryBgBtn");
            game.Run("wait 5");
            Assert.Equal("转世成功，请重新登录游戏", Flow.Message(game.Run("click WomanBtn")));
            Assert.Contains("Window_Login", game.Run("click MessageBox/BtnOk"));
            GamePlayer role = server.Accounts["tester01"].Roles[0].Player;
            Assert.Equal(Hero.Sex.Woman, role.Sex);
            Assert.Equal(GameServerStandIn.StartDiamond - GameServerStandIn.RebirthCost, role.Diamond);
        }
    }

    [Fact]
    public void TheBackKeyAsksToLeaveTheGame()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port))
        {
            // On the first screen, back opens the exit dialog and Cancel closes it. A second back
            // followed by OK sets Quit.
            Assert.Contains("Window_ExitGame", game.Run("back"));
            Assert.DoesNotContain("Window_ExitGame", game.Run("click Window_ExitGame/BtnCancel"));
            game.Run("back");
            game.Run("click Window_ExitGame/BtnOk");
            Assert.True(game.Quit);
        }
    }
}
