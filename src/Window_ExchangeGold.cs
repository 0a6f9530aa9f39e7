/*
 * Shows how many of today's gem-to-spirit-stone exchanges are used and what the next one costs and
 * yields, and sends the exchange request to the server. OpenWindow builds the view wrapper once,
 * opens the window and has CheckDailyRefreshTime call Init. Init uses ExchangeGoldNum as an index
 * into array_exchange_gold. BtnEvt_Ok runs its checks, registers a one-shot reply handler and
 * sends the request. The reply clears that handler, shows the stones received and reruns Init to
 * redraw.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 兑换灵石界面
/// </summary>
public class Window_ExchangeGold: WindowBase {

    /// <summary>
    /// Built once on first open and reused on later opens.
    /// </summary>
    private ViewObj mViewObj;
    public void OpenWindow() {
        if (mViewObj == null) {
            mViewObj = new ViewObj(mViewBase);
        }

        OpenWin();
        PlayerPrefsBridge.CheckDailyRefreshTime(Init);
    }

    public override void CloseWindow(CloseActionType actionType = CloseActionType.None) {
        base.CloseWindow(actionType);
    }

    /// <summary>
    /// Called after the daily refresh check and again after each reply, so it redraws everything
    /// and rebinds both buttons every time.
    /// </summary>
    private void Init() {
        mViewObj.TextExchangeNum.text =
            $"今日已兑换:{PlayerPrefsBridge.Instance.PlayerData.ExchangeGoldNum}/{GameConstUtils.array_exchange_gold.Length}";

        UIExtend.SetOnClick(mViewObj.MaskBtn, BtnEvt_Cancel);
        UIExtend.SetOnAduioClick(mViewObj.TBtnOk, BtnEvt_Ok);
        // When today's count has reached the array length, num stays 0, so both amounts show 0.
        int num = 0;
        if (PlayerPrefsBridge.Instance.PlayerData.ExchangeGoldNum <
            GameConstUtils.array_exchange_gold.Length) {
            num = GameConstUtils.array_exchange_gold[PlayerPrefsBridge.Instance.PlayerData.ExchangeGoldNum];
        }

        // Stones per gem come from the level table row for the player's level; with no row the
        // yield is 0. For example, with array_exchange_gold[2] = 20 and GoldExchange = 1000, the
        // third exchange shows 20 gems for 20000 stones.
        HeroLevelUp heroLevelUp =
            HeroLevelUp.LevelUpFetcher.GetLevelUpByCopy((int) PlayerPrefsBridge.Instance.PlayerData.Level);

        int gold = heroLevelUp == null ? 0 : heroLevelUp.GoldExchange;
        mViewObj.TextGoldAmount.text = TUtility.GetLargerNumStr(gold * num);
        mViewObj.TextDiamondAmount.text = num.ToString();
    }

    public void BtnEvt_Ok() {
        if ((int) PlayerPrefsBridge.Instance.PlayerData.Gold >= GameConstUtils.max_gold) {
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("灵石已达上限，无法兑换", Color.black);
            return;
        }

        // Beyond the daily limit or when gems are short, the method returns only if ShowStatus
        // returns true; otherwise it goes on to the request.
        if (PlayerPrefsBridge.Instance.PlayerData.ExchangeGoldNum >= GameConstUtils.array_exchange_gold.Length) {
            if (UIRootMgr.Instance.MessageBox.ShowStatus(930050019, null))
                return;
        } else {
            if ((int) PlayerPrefsBridge.Instance.PlayerData.Diamond <
                GameConstUtils.array_exchange_gold[PlayerPrefsBridge.Instance.PlayerData.ExchangeGoldNum]) {
                if (UIRootMgr.Instance.MessageBox.ShowStatus(930010009, null))
                    return;
            }
        }

        if ((int) PlayerPrefsBridge.Instance.PlayerData.Gold >= GameConstUtils.max_gold) {
            if (UIRootMgr.Instance.MessageBox.ShowStatus(930010013, null))
                return;
        }

        // The handler is registered before sending so the reply is caught.
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.ExchangeGold, S2C_ExchangeGold);
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_ExchangeGold());
        // Stays set until the reply handler clears it.
        UIRootMgr.Instance.IsLoading = true;
    }

    private void S2C_ExchangeGold(System.IO.BinaryReader ios) {
        UIRootMgr.Instance.IsLoading = false;
        // Replacing the handler with null means only the one requested reply is handled here.
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.ExchangeGold, null);
        NetPacket.S2C_ExchangeGold res = MessageBridge.Instance.S2C_ExchangeGold(ios);

        LobbySceneMainUIMgr.Instance.ShowDropInfo(new GoodsDrop[]
            {GoodsDrop.CreateWealth(GamePlayer.WealthType.Gold, res.GetGold)}, "你进行了灵石兑换");
        // Reruns Init so the counter and amounts are redrawn from PlayerData.
        Init();
    }

    private void BtnEvt_Cancel() {
        CloseWindow(CloseActionType.None);
    }

    /// <summary>
    /// Holds the window's widgets, looked up by name from the view.
    /// </summary>
    public class ViewObj {
        public Button MaskBtn;
        public Text TextTitle;
        public Text TextGoldAmount;
        public Text TextDiamondAmount;
        public Text TextDesc;
        public Text TextExchangeNum;
        public TextButton TBtnOk;

        public ViewObj(UIViewBase view) {
            if (MaskBtn != null) {
                return;
            }

            MaskBtn = view.GetCommon<Button>("MaskBtn");
            TextTitle = view.GetCommon<Text>("TextTitle");
            TextGoldAmount = view.GetCommon<Text>("TextGoldAmount");
            TextDiamondAmount = view.GetCommon<Text>("TextDiamondAmount");
            TextDesc = view.GetCommon<Text>("TextDesc");
            TextExchangeNum = view.GetCommon<Text>("TextExchangeNum");
            TBtnOk = view.GetCommon<TextButton>("TBtnOk");
        }
    }
}
