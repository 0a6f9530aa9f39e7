/*
 * Drives the arena panel, which shows one PVP opponent and three actions. Init builds the view
 * lookups once, shows the panel, draws it with Fresh, and registers handlers for two server
 * replies plus a PVP snapshot hook that reruns Fresh. Fresh reads the activity data and sets the
 * remaining attempts, the button states and colours, the opponent's portrait, name, sect and
 * level, and whether changing the opponent is free or costs gold. Each button handler checks its
 * limits locally, raises the loading flag and sends a request, and the matching reply handler
 * lowers the flag. ClosePanel hides the object and clears the three registrations that Init made.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using NetPacket;

/// <summary>
/// 竞技场界面
/// </summary>
public class Panel_Arena : MonoBehaviour
{
    /// <summary>
    /// Built on the first Init and reused after that, so reopening the panel does not search the
    /// child components again.
    /// </summary>
    ViewObj mViewObj;

    /// <summary>
    /// Set on every Init and passed to the portrait part in Fresh.
    /// </summary>
    Window_Arena mParentWin;

    public void Init(Window_Arena win)
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(GetComponent<UIViewBase>());
        }
        
        // The panel must be active before Fresh runs, because Fresh returns at once for an
        // inactive object.
        gameObject.SetActive(true);
        mParentWin = win;
        // The first draw happens here, and it also binds the three button click handlers.
        Fresh();
        //监听更换玩家
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.FreshPVPPlayer, S2C_FreshPVPPlayer);
        //监听领取奖励
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.GetPVPActivityReward, S2C_GetPVPActivityReward);

        //注册刷新
        PlayerPrefsBridge.Instance.RegisterSnapShotHandler(PrefsSnapShotEventType.SnapshotPVP, Fresh);
    }

    /// <summary>
    /// Can run before Init or on its own. It clears the badge first and then adds it only when a
    /// reward can be claimed, so the badge follows the current state.
    /// </summary>
    public void FreshBadge()
    {
        // Returns quietly while the view has not been built yet.
        if (mViewObj == null || mViewObj.BtnGetAward == null)
        {
            return;
        }
        BadgeTips.SetBadgeViewFalse(mViewObj.BtnGetAward.transform);
        bool bCanGetReward = PlayerPrefsBridge.Instance.CanGetPVPReward();
        if (bCanGetReward)
        {
            BadgeTips.SetBadgeView(mViewObj.BtnGetAward.transform, -15, -25);
        }
    }

    public void Fresh()
    {
        // Guards the snapshot callback, so a hidden panel is not redrawn.
        if (gameObject == null || gameObject.activeSelf == false)
        {
            return;
        }
        mViewObj.BtnChallenge.gameObject.SetActive(true);
        // Click handlers are bound again on every redraw, not only once in Init.
        mViewObj.BtnChallenge.SetOnAduioClick(()=> { BtnEvt_Challenge(); });
        mViewObj.BtnChangePlayer.SetOnAduioClick(BtnEvt_FreshPVPPlyer);
        mViewObj.BtnGetAward.SetOnAduioClick(BtnEvt_GetAward);
        FreshBadge();

        var pvpData = PlayerPrefsBridge.Instance.ActivityData;

        // Remaining equals maximum minus used. For example, with a maximum of 5 and 2 used, the
        // text reads 3.
        mViewObj.TextChangeNum.text = string.Format("剩余次数：{0}", GameConstUtils.max_pvp_challenge_num - pvpData.ArenaChallangeNum);


        //如果已经达到次数
        if(pvpData.ArenaChallangeNum >= GameConstUtils.max_pvp_challenge_num)
        {
            // Once the used count reaches the maximum, challenging and changing opponent are both
            // switched off and their labels are greyed.
            mViewObj.BtnChallenge.enabled = false;
            mViewObj.TextBtnChallenge.color = TUtility.Color_Btn_Disable;
            mViewObj.BtnChangePlayer.enabled = false;
            mViewObj.TextBtnChangePlayer.color = TUtility.Color_Btn_Disable;
        }
        else
        {
            mViewObj.BtnChallenge.enabled = true;
            // Restores the enabled yellow label colour, because an earlier redraw may have greyed
            // it.
            mViewObj.TextBtnChallenge.color = new Color(1f, 0.9490196f, 0.24313726f);
            mViewObj.BtnChangePlayer.enabled = true;
            mViewObj.TextBtnChangePlayer.color = Color.white;
        }

        // The claim button is enabled only when the reward has not been taken and the wins have
        // reached the threshold. With a threshold of 3, two wins leave it disabled.
        if(pvpData.ArenaIsGotAward || pvpData.ArenaWinNum < GameConstUtils.max_pvp_reward_win_num)
        {
            mViewObj.BtnGetAward.enabled = false;
            mViewObj.TextBtnGetAward.color = TUtility.Color_Btn_Disable;
        }
        else
        {
            mViewObj.BtnGetAward.enabled = true;
            mViewObj.TextBtnGetAward.color = Color.white;
        }
        mViewObj.TextSucessNum.text = string.Format("胜场奖励：{0}/{1}", pvpData.ArenaWinNum, GameConstUtils.max_pvp_reward_win_num);
        //立绘
        mViewObj.TexturePlayer.gameObject.CheckAddComponent<Part_NpcTex>().Init(mParentWin, pvpData.ArenaHeroIcon, pvpData.ArenaHeroSex, pvpData.ArenaHeroSect, pvpData.ArenaWeaponQuality);
        mViewObj.TextName.text = pvpData.ArenaHeroName;
        // A fresh count of zero means the next opponent change is free. After that, the gold price
        // is shown. The gold check in BtnEvt_FreshPVPPlyer follows the same rule.
        if(pvpData.ArenaFreshNum > 0)
        {
            mViewObj.TextFreshCost.text = string.Format("×{0}", GameConstUtils.max_pvp_fresh_cost);
            mViewObj.Gold.SetActive(true);
            mViewObj.TipsFree.SetActive(false);
        }
        else
        {
            mViewObj.Gold.SetActive(false);
            mViewObj.TipsFree.SetActive(true);
        }

        mViewObj.TextSect.text = Sect.GetSectName(pvpData.ArenaHeroSect);
        HeroLevelUp levelUp = HeroLevelUp.LevelUpFetcher.GetLevelUpByCopy(pvpData.ArenaHeroLevel);
        // If the opponent's level has no level-up entry, a message is shown and the level text is
        // left unchanged. Everything above has already been drawn.
        if (levelUp == null)
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("拉取对手数据异常，请稍后重试", Color.white);
            TDebug.LogErrorFormat("幻影斗场拉取失败{0},{1},{2}", pvpData.ArenaHeroLevel, pvpData.ArenaHeroSect, pvpData.ArenaHeroName);
            return;
        }
        mViewObj.TextLevel.text = levelUp.Name;
    }

    /// <summary>
    /// Starts an auto battle against the stored opponent id and raises the loading flag.
    /// </summary>
    void BtnEvt_Challenge()
    {
        //次数限制
        if (GameConstUtils.max_pvp_challenge_num - PlayerPrefsBridge.Instance.ActivityData.ArenaChallangeNum <= 0)
        {
            // Returns only when ShowStatus reports true. Otherwise the challenge goes ahead even
            // with no attempts left.
            if(UIRootMgr.Instance.MessageBox.ShowStatus(ServerStatusCode.LOBBY_WARN_JIN_RI_CI_SHU_YONG_WAN))
            {
                return;
            }
        }
        BattleMgr.Instance.EnterPVE(BattleType.My_Auto_Battle, PlayerPrefsBridge.Instance.ActivityData.ArenaPlayerId, PVESceneType.PvpActivity);
        UIRootMgr.Instance.IsLoading = true;
    }

    /// <summary>
    /// 刷新玩家
    /// </summary>
    void BtnEvt_FreshPVPPlyer()
    {
        // Gold is checked only for paid changes. The first change, with a fresh count of 0, skips
        // the check.
        if (PlayerPrefsBridge.Instance.ActivityData.ArenaFreshNum > 0 && PlayerPrefsBridge.Instance.PlayerData.Gold < GameConstUtils.max_pvp_fresh_cost)
        {
            if (UIRootMgr.Instance.MessageBox.ShowStatus(ServerStatusCode.GLOBAL_WARN_CODE_JIN_BI_BU_ZU))
            { 
                return;
            }
        }
        // The flag stays raised until S2C_FreshPVPPlayer clears it.
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_FreshPVPPlyer( ));
    }

    /// <summary>
    /// 领取奖励
    /// </summary>
    void BtnEvt_GetAward()
    {
        // Two gates run in order: too few wins first, then a reward already taken. Each gate stops
        // only when ShowStatus returns true.
        if (GameConstUtils.max_pvp_reward_win_num > PlayerPrefsBridge.Instance.ActivityData.ArenaWinNum)
        {
            if(UIRootMgr.Instance.MessageBox.ShowStatus("胜利次数不足"))
            {
                return;
            }
        }
        if (PlayerPrefsBridge.Instance.ActivityData.ArenaIsGotAward)
        {
            if(UIRootMgr.Instance.MessageBox.ShowStatus("奖励已领取"))
            {
                return;
            }
        }

        // The drop list comes from the player's own level entry, not the opponent's. The claim
        // request is sent only through CallBack_GetAward, which is passed to
        // Loot.EnsureGetGoodsDrop.
        HeroLevelUp levelup = HeroLevelUp.LevelUpFetcher.GetLevelUpByCopy((int)PlayerPrefsBridge.Instance.PlayerData.Level);
        Loot.EnsureGetGoodsDrop(CallBack_GetAward, levelup.BattleReward);
    }

    void CallBack_GetAward()
    {
        // The flag is cleared in S2C_GetPVPActivityReward.
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_GetPVPActivityReaward());
    }

    void S2C_GetPVPActivityReward(BinaryReader ios)
    {
        // Lowers the loading flag raised in CallBack_GetAward, then shows the granted items from
        // the parsed reply.
        UIRootMgr.Instance.IsLoading = false;
        var msg = MessageBridge.Instance.S2C_GetPVPActivityReward(ios);
        MainUIMgrContainer.LobbyUI.ShowDropInfo(msg.TranslateList, string.Empty);
    }

    void S2C_FreshPVPPlayer(BinaryReader ios)
    {
        // Lowers the flag raised in BtnEvt_FreshPVPPlyer and shows a green success tip.
        UIRootMgr.Instance.IsLoading = false;
        var msg = MessageBridge.Instance.S2C_FreshPVPPlayer(ios);
        UIRootMgr.Instance.Window_UpTips.InitTips("更换对手成功", Color.green, true);
    }

    /// <summary>
    /// Undoes Init by registering null for both net codes and removing the Fresh snapshot handler.
    /// </summary>
    public void ClosePanel()
    {
        gameObject.SetActive(false);
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.FreshPVPPlayer, null);
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.GetPVPActivityReward, null);
        PlayerPrefsBridge.Instance.RemoveSnapShotHandler(PrefsSnapShotEventType.SnapshotPVP, Fresh);
    }

    /// <summary>
    /// Looks up each child by name through GetCommon once, in the constructor.
    /// </summary>
    public class ViewObj
    {
        public Text TextChangeNum;
        public Text TextSucessNum;
        public RawImage TexturePlayer;
        public Text TextName;
        public Text TextLevel;
        public Text TextSect;
        public Button BtnChallenge;
        public Button BtnGetAward;
        public Button BtnChangePlayer;
        public GameObject Gold;
        public Text TextFreshCost;
        public GameObject TipsFree;
        public Text TextBtnGetAward;
        public Text TextBtnChallenge;
        public Text TextBtnChangePlayer;

        public ViewObj(UIViewBase view )
        {
            TextChangeNum = view.GetCommon<Text>("TextChangeNum");
            TextSucessNum = view.GetCommon<Text>("TextSucessNum");
            TexturePlayer = view.GetCommon<RawImage>("TexturePlayer");
            TextName = view.GetCommon<Text>("TextName");
            TextLevel = view.GetCommon<Text>("TextLevel");
            TextSect = view.GetCommon<Text>("TextSect");
            BtnChallenge = view.GetCommon<Button>("BtnChallenge");
            BtnGetAward = view.GetCommon<Button>("BtnGetAward");
            BtnChangePlayer = view.GetCommon<Button>("BtnChangePlayer");
            Gold = view.GetCommon<GameObject>("Gold");
            TextFreshCost = view.GetCommon<Text>("TextFreshCost");
            TipsFree = view.GetCommon<GameObject>("TipsFree");
            TextBtnGetAward = view.GetCommon<Text>("TextBtnGetAward");
            TextBtnChallenge = view.GetCommon<Text>("TextBtnChallenge");
            TextBtnChangePlayer = view.GetCommon<Text>("TextBtnChangePlayer");
        }
    }
}
