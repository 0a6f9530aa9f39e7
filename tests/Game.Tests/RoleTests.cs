/*
 * Tests of choosing, naming, renaming and head icons for roles, and of an achievement's text. Each
 * test drives a GameSession against a GameServerStandIn and checks the screen text that Run
 * returns. The server keeps a role made in one session, so a later session on the same port finds
 * it at login. Some tests also read the server's stored account or reach client statics by
 * reflection, to check state the screen does not show.
 */
using Xunit;

public class RoleTests
{
    [Fact]
    public void AnExistingRoleIsChosenAndEntered()
    {
        // The server outlives both sessions. The first session creates the role, and the second
        // starts again from login with that role already stored.
        using (GameServerStandIn server = Flow.Server())
        {
            using (GameSession game = new GameSession(server.Port))
            {
                Flow.NewPlayer(game, "tester01", "云中鹤");
            }
            using (GameSession game = new GameSession(server.Port))
            {
                string screen = Flow.AccountLogin(game, "tester01", "secret99");
                Assert.Contains("Window_ChooseRole", screen);
                Assert.Contains("TextName: 云中鹤", screen);
                // Entering with an existing role leads straight to the lobby with its name, and no
                // naming window appears.
                screen = game.Run("click BtnEnter");
                Assert.Contains("LobbySceneMainUIMgr", screen);
                Assert.Contains("TextName: 云中鹤", screen);
                Assert.DoesNotContain("Window_CreatName", screen);
            }
        }
    }

    [Fact]
    public void ANameMustBeGivenShortWithoutIllegalOrBannedWordsAndFree()
    {
        using (GameServerStandIn server = Flow.Server())
        {
            using (GameSession game = new GameSession(server.Port))
            {
                Flow.NewPlayer(game, "tester01", "云中鹤");
            }
            using (GameSession game = new GameSession(server.Port))
            {
                // A second account is used, so 云中鹤, made by tester01, belongs to someone else. The
                // clicks below expect Flow.Story to leave the naming window open.
                Flow.AccountLogin(game, "tester02", "secret99");
                Flow.Story(game, "WomanBtn");
                Assert.Equal("请输入想要创建的名称", Flow.Message(game.Run("click Window_CreatName/BtnOk")));
                // Each refusal's message box is closed before the next name is typed, so the next
                // click reaches the naming window again.
                game.Run("click MessageBox/BtnOk");
                // Seven characters are refused as too long, while the three-character names below
                // pass the length check.
                game.Run("type NameInput 一二三四五六七");
                Assert.Equal("输入名称过长", Flow.Message(game.Run("click Window_CreatName/BtnOk")));
                game.Run("click MessageBox/BtnOk");
                game.Run("type NameInput 云*鹤");
                Assert.Equal("道号中含有非法字符", Flow.Message(game.Run("click Window_CreatName/BtnOk")));
                game.Run("click MessageBox/BtnOk");
                // A name with no odd symbol is still refused with the same message, so a banned
                // word gets the illegal-character refusal.
                game.Run("type NameInput 我是GM");
                Assert.Equal("道号中含有非法字符", Flow.Message(game.Run("click Window_CreatName/BtnOk")));
                game.Run("click MessageBox/BtnOk");
                game.Run("type NameInput 云中鹤");
                // This name passes every check but is already held by tester01's role, so it is
                // refused as in use.
                Assert.Equal("此道号已被他人使用", Flow.Message(game.Run("click Window_CreatName/BtnOk")));
                game.Run("click MessageBox/BtnOk");
                game.Run("type NameInput 月下仙");
                Assert.Equal("名称创建成功", Flow.Message(game.Run("click Window_CreatName/BtnOk")));
            }
        }
    }

    [Fact]
    public void TheBagRenamesTheRole()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port))
        {
            Flow.NewPlayer(game, "tester01", "云中鹤");
            game.Run("click BtnInventory");
            game.Run("click BtnRename");
            game.Run("type NameInput 月下仙");
            string screen = game.Run("click Window_CreatName/BtnOk");
            Assert.Equal("改名成功", Flow.Message(screen));
            Assert.Contains("Window_ItemInventory", screen);
            Assert.Contains("TextName: 月下仙", screen);
        }
    }

    [Fact]
    public void TheHeadIconIsChanged()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port))
        {
            Flow.NewPlayer(game, "tester01", "云中鹤");
            string screen = game.Run("click BtnHead");
            Assert.Contains("TextCurHead: 初入仙途", screen);
            // The click picks an indexed head-icon clone, and the server then stores index 2, as
            // checked below.
            game.Run("click Part_ItemHeadIcon(Clone)/BtnHeadIcon@2");
            screen = game.Run("click BtnChange");
            Assert.Contains("TextCurHead: 青衫客", screen);
            // The server's stored role is read directly, to show the change was saved and not only
            // drawn.
            Assert.Equal(2, (int)server.Accounts["tester01"].Roles[0].Player.HeadIconIdx);
            Assert.Empty(game.Errors);
        }
    }

    [Fact]
    public void ALevelAchievementShowsTheRolesProgress()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port))
        {
            Flow.NewPlayer(game, "tester01", "云中鹤");
            // A level achievement is built by reflection from client code. The fetcher returns
            // copy 1, and an Achieve made from it exposes the role's progress in its Desc field.
            object fetcher = game.Static("Achievement.AchievementFetcher");
            object achievement = fetcher.GetType().GetMethod("GetAchievementByCopy").Invoke(fetcher, new object[] { 1 });
            object achieve = System.Activator.CreateInstance(achievement.GetType().Assembly.GetType("Achieve"), achievement, 1, false, "");
            // A new role's progress toward the tenth layer reads 1 of 10.
            Assert.Equal("修为达到炼气十层(1/10)", achieve.GetType().GetField("Desc").GetValue(achieve));
        }
    }
}
