// Tests of the store (商城) from the lobby: buying a chosen count of goods and the
// refusals when the player can't pay, the charge tab's payments, which the stand-ins answer unpaid
// (the app store; the Android channel choice and pay bridge; a channel SDK),
// and the first-charge reward.
using System;
using Xunit;

public class StoreTests
{
    /// <summary>A new player in the lobby; with setup, the server changes the new role first and the player enters again.</summary>
    private static GameSession NewGame(GameServerStandIn server, Action<GamePlayer> setup = null, string channelGroup = "Self", string platform = null)
    {
        // This helper passes the channel group and platform to every session it opens, so re-entry
        // keeps them.
        GameSession game = new GameSession(server.Port, channelGroup, platform);
        Flow.NewPlayer(game, "tester01", "云中鹤");
        if (setup != null)
        {
            // The first session is closed before setup changes the stored role. The new session
            // then logs in and enters with that change.
            game.Dispose();
            setup(Role(server));
            game = new GameSession(server.Port, channelGroup, platform);
            Flow.AccountLogin(game, "tester01", "secret99");
            game.Run("click BtnEnter");
        }
        return game;
    }

    private static GamePlayer Role(GameServerStandIn server)
    {
        // The server's record of tester01's first role.
        return server.Accounts["tester01"].Roles[0].Player;
    }

    [Fact]
    public void APlayerBuysAChosenCountOfGoodsFromTheStore()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server))
        {
            string screen = game.Run("click BtnStore");
            Assert.Contains("TextGoodsName: 聚气丹", screen);
            Assert.Contains("TextCost: 仙玉 × 20", screen);
            game.Run("click BtnBuy@1");
            // Two BtnAdd clicks raise the count from 1 to 3, so at 20 jade each the tip asks for
            // 60.
            game.Run("click BtnAdd");
            screen = game.Run("click BtnAdd");
            Assert.Contains("TextPirceTips: 是否花费60仙玉购买", screen);
            screen = game.Run("click Window_BuyNumChoose/BtnOk");
            Assert.DoesNotContain("Window_BuyNumChoose", screen);
            Assert.Contains("TextDiamond: 40", screen);
            Assert.Contains("获得 聚气丹×3", screen);
            // 100 jade minus 60 leaves 40. Item 101 reaches 4, so the role held one before buying.
            Assert.Equal(40, Role(server).Diamond);
            Assert.Equal(4, server.Accounts["tester01"].Roles[0].Items.Find(i => i.Idx == 101).Num);
        }
    }

    [Fact]
    public void ACountThePlayerCantPayIsRefusedByTheChoiceAndByTheServer()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server))
        {
            Assert.Contains("TextCost: 仙玉 × 500", game.Run("click BtnStore"));
            Assert.Contains("TextPirceTips: 是否花费500仙玉购买", game.Run("click BtnBuy@2"));
            // 500 jade is more than the role's 100, so the client refuses and keeps the count
            // window open.
            string screen = game.Run("click Window_BuyNumChoose/BtnOk");
            Assert.Equal("仙玉不足", Flow.Message(screen));
            Assert.Contains("Window_BuyNumChoose", screen);
            game.Run("click MessageBox/BtnOk");
            game.Run("click BtnCancel");

            // The server holds less jade than the client shows: it refuses, and nothing is given.
            Role(server).Diamond = 10;
            game.Run("click BtnBuy@1");
            game.Run("click Window_BuyNumChoose/BtnOk");
            // The server's refusal arrives later, hence WaitFor. Jade stays at 10, and item 101
            // stays at 1.
            Assert.Equal("仙玉不足", Flow.Message(game.WaitFor("仙玉不足")));
            Assert.Equal(10, Role(server).Diamond);
            Assert.Equal(1, server.Accounts["tester01"].Roles[0].Items.Find(i => i.Idx == 101).Num);
        }
    }

    // The store's charge tab
    [Fact]
    public void TheChargeTabPaysThroughTheAppStoreWhichAnswersUnpaid()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server))
        {
            string screen = game.Run("click BtnAddDiamond");
            Assert.Contains("BtnCharge [button, disabled]", screen);
            Assert.Contains("TextDiamond: 仙玉 × 300，另赠30", screen);
            game.Run("click BtnBuy@1");
            // The store answers asynchronously with a decline, and the new role's 100 jade is
            // unchanged.
            Assert.Equal("购买失败(PaymentDeclined)", Flow.Message(game.WaitFor("购买失败")));
            Assert.Equal(100, Role(server).Diamond);
        }
    }

    [Fact]
    public void OnAndroidThePlayerChoosesAlipayOrWeChatAndThePayBridgeAnswersUnpaid()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, platform: "Android"))
        {
            // On Android, buying opens a pay choice window that hides the store.
            game.Run("click BtnAddDiamond");
            string screen = game.Run("click BtnBuy@2");
            Assert.Contains("Window_AndroidPay", screen);
            Assert.DoesNotContain("BtnAddDiamond", screen);
            // Choosing Alipay closes the choice window and returns to the store, and the bridge's
            // unpaid answer comes later.
            screen = game.Run("click BtnAndroidAliPay");
            Assert.DoesNotContain("Window_AndroidPay", screen);
            Assert.Contains("BtnAddDiamond", screen);
            Assert.Equal("充值失败：未支付", Flow.Message(game.WaitFor("充值失败")));
            Assert.Equal(100, Role(server).Diamond);
        }
    }

    [Fact]
    public void AChannelSdkPaymentIsAnsweredUnpaid()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = new GameSession(server.Port, "YiJie", "Android"))
        {
            // This channel group starts at the server list rather than the login form. The test
            // picks the first server, binds gamer001 and creates the role itself.
            game.WaitFor("Window_ChooseServer");
            game.Run("click Scroller/BtnChoose@1");
            Flow.Bind(game, "gamer001");
            Flow.CreateRole(game, "云中鹤");
            game.Run("click BtnAddDiamond");
            game.Run("click BtnBuy@1");
            // The channel SDK reports a cancel, and the account's role keeps 100 jade.
            Assert.Equal("支付被取消:fail", Flow.Message(game.WaitFor("支付被取消")));
            Assert.Equal(100, server.Accounts["gamer001"].Roles[0].Player.Diamond);
        }
    }

    [Fact]
    public void TheFirstChargeRewardSendsAnUnchargedPlayerToTheChargeTab()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server))
        {
            game.Run("click BtnAddDiamond");
            // An uncharged role is offered a way to charge, and BtnEnter opens the charge tab,
            // where the claim tip shows.
            string screen = game.Run("click BtnFirstCharge");
            Assert.Contains("TextReward: 灵石×10000", screen);
            Assert.Contains("Text: 前往充值", screen);
            screen = game.Run("click BtnEnter");
            Assert.DoesNotContain("Window_ChargeReward", screen);
            Assert.Contains("BtnCharge [button, disabled]", screen);
            Assert.Contains("TextTips: 首充后可领取奖励", screen);
        }
    }

    [Fact]
    public void AChargedPlayerClaimsTheFirstChargeRewardOnce()
    {
        using (GameServerStandIn server = Flow.Server())
        using (GameSession game = NewGame(server, p => p.FirstChargeState = 1))
        {
            // With FirstChargeState 1 the reward can be claimed, and claiming moves the state to
            // 2.
            game.Run("click BtnAddDiamond");
            game.Run("click BtnFirstCharge");
            game.Run("click BtnEnter");
            string screen = game.WaitFor("你领取了首充礼包");
            Assert.DoesNotContain("Window_ChargeReward", screen);
            // The reward adds 10000 spirit stones to reach 11000, so the role held 1000 before.
            Assert.Contains("TextGold: 11000", screen);
            Assert.Equal(2, Role(server).FirstChargeState);
            // Reopened, the window shows the reward as taken, with its button disabled.
            screen = game.Run("click BtnFirstCharge");
            Assert.Contains("BtnEnter [button, disabled]", screen);
            Assert.Contains("Text: 已领取", screen);
        }
    }
}
