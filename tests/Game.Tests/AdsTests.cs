// Tests of the rewarded ad and of the local notifications for a meditation or retreat that
// ends while the player is away. No window of the game plays an ad: the test asks the ad
// manager that the start made for an ad, as its missing caller would. The
// notifications are asked for when the player leaves the game (quit).
using System;
using System.Collections;
using System.Linq.Expressions;
using System.Reflection;
using Xunit;

/// <summary>
/// Every test builds its own server and game session in using blocks, so each one begins from a new
/// player with no state shared between tests.
/// </summary>
public class AdsTests
{
    /// <summary>Asks the start's AdsMgr for an ad; each result is added to the list as "status message".</summary>
    private static void PlayAds(GameSession game, IList results)
    {
        // game.Static resolves a dotted static path inside the running game. The manager's type
        // and assembly are taken from the returned instance, so AdsStatus is looked up in the same
        // assembly the game loaded.
        object mgr = game.Static("AdsMgr.Instance");
        Type mgrType = mgr.GetType();
        Assembly asm = mgrType.Assembly;
        // Assembly.GetType returns null when no type of that name exists, and Expression.Parameter
        // would then throw before any ad is asked for.
        Type status = asm.GetType("AdsStatus");
        ParameterExpression s = Expression.Parameter(status);
        ParameterExpression msg = Expression.Parameter(typeof(string));
        // Builds status.ToString() + " " + msg. The status is converted to object first, so
        // ToString is called through object's virtual method whatever the status type is. A
        // Success status with its message gives "Success 播放广告成功", the entry the first test
        // expects.
        Expression text = Expression.Call(typeof(string).GetMethod("Concat", new[] { typeof(string), typeof(string), typeof(string) }),
            Expression.Call(Expression.Convert(s, typeof(object)), typeof(object).GetMethod("ToString")), Expression.Constant(" "), msg);
        // The results list is held as a constant in the expression tree, so every call of the
        // compiled callback appends to the very list the test passed in.
        Expression add = Expression.Call(Expression.Constant(results), typeof(IList).GetMethod("Add"), text);
        // The delegate type is made at run time from the status type found above. The compiled
        // callback therefore has the parameter types Action<AdsStatus, string>, not a type the
        // test could name at compile time.
        Delegate callback = Expression.Lambda(typeof(Action<,>).MakeGenericType(status, typeof(string)), add, s, msg).Compile();
        // GetMethod finds PlayAds by name alone. The callback is not run during this call: in the
        // first test the list is still empty after 0.6 s and is filled only after the countdown.
        mgrType.GetMethod("PlayAds").Invoke(mgr, new object[] { callback });
    }

    /// <summary>
    /// Reads the UI root's TopMasking flag by reflection. The first test expects it to be true
    /// while the ad countdown shows and false once the reward has been given.
    /// </summary>
    private static bool TopMasking(GameSession game)
    {
        object root = game.Static("UIRootMgr.Instance");
        return (bool)root.GetType().GetProperty("TopMasking").GetValue(root);
    }

    [Fact]
    public void OnAndroidWithNoAdReadyTheAdManagerCountsDownAndRewardsUpToItsCap()
    {
        // The session is made with platform Android. The assertions below show that the manager
        // then displays a countdown instead of calling back at once.
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port, platform: "Android"))
        {
            Flow.NewPlayer(game, "tester01", "云中鹤");
            ArrayList results = new ArrayList();
            PlayAds(game, results);
            // After 0.6 s of game time the pattern accepts either 2 or 3 seconds left, so the
            // check holds however the count is rounded. The following 3 s wait brings the total to
            // 3.6 s, enough for the reward to arrive.
            string screen = game.Run("wait 0.6");
            Assert.Matches("^广告播放中，[23]秒后获得奖励$", Flow.Message(screen));
            Assert.True(TopMasking(game));
            // While the countdown runs, the mask is on and no callback has reached the list.
            Assert.Empty(results);
            screen = game.Run("wait 3");
            Assert.Null(Flow.Message(screen));
            Assert.False(TopMasking(game));
            Assert.Equal(new object[] { "Success 播放广告成功" }, results.ToArray());

            // Each request is given 4 s, more than the 3.6 s the first one needed. Six requests in
            // all leave exactly five entries, so exactly one of them adds nothing to the list.
            for (int i = 1; i <= 5; i++)
            {
                PlayAds(game, results);
                screen = game.Run("wait 4");
            }
            // No message or mask is left behind, even by the request that produced no result.
            Assert.Null(Flow.Message(screen));
            Assert.False(TopMasking(game));
            Assert.Equal(5, results.Count);
            Assert.Empty(game.Errors);
        }
    }

    /// <summary>
    /// LocalNotification.Pending maps a key to the notification text. The key is the player uid, or
    /// an id derived from it, and the asserts read the text as "in &lt;seconds&gt;s: &lt;title&gt;
    /// &lt;body&gt;".
    /// </summary>
    private static IDictionary Pending(GameSession game)
    {
        return (IDictionary)game.Static("LocalNotification.Pending");
    }

    [Fact]
    public void LeavingDuringAMeditationAsksToBeToldWhenItEnds()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port))
        {
            Flow.NewPlayer(game, "tester01", "云中鹤");
            // Ties the server's clock to the session's engine seconds, so the waits below move
            // server time as well as game time.
            server.FollowClock(game.EngineSeconds);
            game.Run("click BtnCave");
            game.Run("click BtnZazen");
            game.Run("click Window_Zazen/BtnZazen");
            game.Run("click BtnNoUse");
            // The pattern at the end accepts 2980 to 3000 s remaining. That leaves up to 20 s of
            // slack for the time the clicks and the quit take on top of this 600 s wait.
            game.Run("wait 600");
            // Quitting is the point at which the notifications are asked for, so the Pending map
            // is read only after it.
            game.Run("quit");
            int uid = (int)server.Accounts["tester01"].Roles[0].Player.PlayerUid;
            // Comparing the keys with a one-element array checks both that exactly one
            // notification is pending and that it is keyed by the uid.
            Assert.Equal(new[] { uid }, Pending(game).Keys);
            Assert.Matches("^in (3000|29[89]\\d)s: 打坐结束 云中鹤道友，你的打坐已经结束，快回洞府看看吧。$", (string)Pending(game)[uid]);
        }
    }

    [Fact]
    public void LeavingDuringARetreatAsksToBeToldWhenItEnds()
    {
        using (GameServerStandIn server = Flow.Server())
        {
            // The first session creates the player and is disposed, so the role can be changed on
            // the server before the next login loads it.
            using (GameSession first = new GameSession(server.Port))
            {
                Flow.NewPlayer(first, "tester01", "云中鹤");
            }
            GameServerStandIn.Role role = server.Accounts["tester01"].Roles[0];
            role.Player.Level = 10;
            role.Player.Exp = 1000;
            // Pos takes the current item count, so the new item with Idx 102 is placed after the
            // items the role already has.
            role.Items.Add(new NetSnapshotItem { Pos = role.Items.Count, Idx = 102, Num = 1 });
            using (GameSession game = new GameSession(server.Port))
            {
                Flow.AccountLogin(game, "tester01", "secret99");
                game.Run("click BtnEnter");
                // The clock is tied to engine seconds only after entering the lobby, as in the
                // meditation test.
                server.FollowClock(game.EngineSeconds);
                game.Run("click BtnCave");
                game.Run("click BtnRetreat");
                game.Run("click Window_Retreat/BtnRetreat");
                game.Run("click BtnNoUse");
                // The pattern below accepts 520 to 540 s remaining after this 60 s wait, again
                // allowing up to 20 s of slack.
                game.Run("wait 60");
                game.Run("quit");
                // The retreat key puts 1 in the ten-millions place ahead of the uid. With uid 7
                // the key is 10000007, so it differs from the plain uid used for meditation as
                // long as uids stay below 10000000.
                int id = 1 * 10000000 + (int)role.Player.PlayerUid;
                Assert.Equal(new[] { id }, Pending(game).Keys);
                Assert.Matches("^in (540|5[23]\\d)s: 闭关结束 云中鹤道友，你的闭关已经结束，快回洞府看看吧。$", (string)Pending(game)[id]);
            }
        }
    }
}
