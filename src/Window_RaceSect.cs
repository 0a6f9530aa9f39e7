/*
 * Drives the sect race screen: it shows a list of ranked opponent slots, the player's own race
 * status, a pop-up points ranking and a three-round battle playback. Opening the window builds the
 * views and fills them from the race data cached in PlayerPrefsBridge.Instance.RaceAccessor. If
 * that data is more than 30 seconds old, it asks the server for fresh data. Each server reply is
 * read through MessageBridge and then redrawn from the accessor. A challenge goes through checks
 * on the end time, the daily limit and the diamond cost, then sends an enter request; the reply
 * starts the ResultAni coroutine, whose Return button refreshes the list and the player panel.
 */
using System;
using System.IO;
using System.Collections.Generic;
using NetPacket;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class Window_RaceSect : WindowBase
{
    /// <summary>
    /// Looks up the window's top-level widgets by name once; OpenWindow builds it only on first
    /// open and keeps it for later openings.
    /// </summary>
    public class ViewObj
    {
        public GameObject Part_ItemRaceRank;
        public Button BtnQA;
        public Transform RootItem;
        public Text TextTitle;
        public Transform PanelMyInfo;

        public GameObject Part_ItemRacePointRank;
        public GameObject Panel_PointRank;
        public Transform RootPointRank;
        public Button BtnPointRankMask;
        public GameObject BattleAni;
        public ViewObj(UIViewBase view)
		{
            Part_ItemRaceRank = view.GetCommon<GameObject>("Part_ItemRaceRank");
            BtnQA = view.GetCommon<Button>("BtnQA");
            RootItem = view.GetCommon<Transform>("RootItem");
            TextTitle = view.GetCommon<Text>("TextTitle");
            PanelMyInfo = view.GetCommon<Transform>("PanelMyInfo");

            Part_ItemRacePointRank = view.GetCommon<GameObject>("Part_ItemRacePointRank");
            Panel_PointRank = view.GetCommon<GameObject>("Panel_PointRank");
            RootPointRank = view.GetCommon<Transform>("RootPointRank");
            BtnPointRankMask = view.GetCommon<Button>("BtnPointRankMask");

            BattleAni = view.GetCommon<GameObject>("BattleAni");
        }

    }
    /// <summary>
    /// Created lazily in OpenWindow. Every other method assumes it is already set, so OpenWindow
    /// must run before them.
    /// </summary>
    private ViewObj mViewObj;

    /// <summary>
    /// One opponent slot in the list. Instances are created and reused by
    /// TAppUtility.AddViewInstantiate, and Init returns early once View is set, so widget lookup
    /// happens once per instance.
    /// </summary>
    public class RankItem : SmallViewObj
    {
        public Image IconHead;
        public Text TextName;
        public Text TextSect;
        public Text TextPoint;
        public Button BtnState;
        public Image IconHeadFrame;
        public Image BgHead;
        public Text TextBtnState;
        public Text TextTitle;
        public RankItem() : base()
        {

        }
        public override void Init(UIViewBase view)
        {
            if (View != null) return;
            base.Init(view);
            IconHead = view.GetCommon<Image>("IconHead");
            TextName = view.GetCommon<Text>("TextName");
            TextSect = view.GetCommon<Text>("TextSect");
            TextPoint = view.GetCommon<Text>("TextPoint");
            BtnState = view.GetCommon<Button>("BtnState");
            IconHeadFrame = view.GetCommon<Image>("IconHeadFrame");
            BgHead = view.GetCommon<Image>("BgHead");
            TextBtnState = view.GetCommon<Text>("TextBtnState");
            TextTitle = view.GetCommon<Text>("TextTitle");
        }

        /// <summary>
        /// Fills the slot from one server entry. index is the zero-based list position and is shown
        /// one-based, so index 0 appears as arena number 1.
        /// </summary>
        public void InitItem(NetRankBotting.RankItem rankItem, SpritePrefab sprite, int index)
		{
            // A negative playerUid marks a filler entry; its name is replaced with the configured
            // default hero's name, writing into the passed entry before it is displayed.
            if (rankItem.playerUid < 0)
            {
                var dHero = Hero.HeroFetcher.GetHeroByCopy(GameConstUtils.id_sect_race_default_hero);
                if (dHero != null)
                {
                    rankItem.playerName = dHero.Name;
                }
            }

            TextName.text = rankItem.playerName;
            TextSect.text = string.Format("第{0}擂台", TUtility.GetRankNumStrLower(index + 1));
            TextPoint.text = rankItem.num.ToString();
            IconHead.sprite = sprite.GetSprite(HeadIcon.GetHeadIcon(rankItem.playerIcon, rankItem.heroIdx));
            // VIP players get the "_2" background and frame sprites and everyone else gets "_1",
            // both taken from the head icon atlas passed in.
            BgHead.sprite = sprite.GetSprite(rankItem.isVIP ? "Bg_txdi_2" : "Bg_txdi_1");
            IconHeadFrame.sprite = sprite.GetSprite(rankItem.isVIP ? "Bg_txkuang_2" : "Bg_txkuang_1");
            BtnState.gameObject.SetActive(true);
            TextTitle.gameObject.SetActive(false);
        }

    }
    /// <summary>
    /// Pooled slot views, kept between refreshes so AddViewInstantiate can grow or reuse them to
    /// match the list length.
    /// </summary>
    private List<RankItem> mRankList;

    /// <summary>
    /// Widgets of the player's own info panel, built lazily by InitMyInfo from the UIViewBase on
    /// PanelMyInfo.
    /// </summary>
    public class RankInfoViewObj
	{
        public Button BtnDailyReward;
        public Button BtnRanking;
        public Text TextName;
        public Text TextPoint;
        public Text TextChallenge;
        public Text TextSect;
        public Text TextRank;
        public Text TextBtnDailyReward;
        public RankInfoViewObj(UIViewBase view)
        {
            BtnDailyReward = view.GetCommon<Button>("BtnDailyReward");
            BtnRanking = view.GetCommon<Button>("BtnRanking");
            TextName = view.GetCommon<Text>("TextName");
            TextPoint = view.GetCommon<Text>("TextPoint");
            TextChallenge = view.GetCommon<Text>("TextChallenge");
            TextSect = view.GetCommon<Text>("TextSect");
            TextRank = view.GetCommon<Text>("TextRank");
            TextBtnDailyReward = view.GetCommon<Text>("TextBtnDailyReward");

        }

    }

    private RankInfoViewObj mMyRankView;

    /// <summary>
    /// One row of the points-ranking pop-up; it uses the same filler-name rule as RankItem but
    /// shows only the name and points.
    /// </summary>
    public class RankPointView : SmallViewObj
    {
        public Text TextName;
        public Text TextPoint;
        public RankPointView() : base()
		{

		}
        public override void Init(UIViewBase view)
        {
            if (View != null) return;
            base.Init(view);
            TextName = view.GetCommon<Text>("TextName");
            TextPoint = view.GetCommon<Text>("TextPoint");
        }

        public void InitItem(NetRankBotting.RankItem rankItem)
        {
            if (rankItem.playerUid < 0)
            {
                var dHero = Hero.HeroFetcher.GetHeroByCopy(GameConstUtils.id_sect_race_default_hero);
                if (dHero != null)
                {
                    rankItem.playerName = dHero.Name;
                }
            }
            TextName.text = rankItem.playerName;
            TextPoint.text = rankItem.num.ToString();
        }
    }
    private List<RankPointView> mPointViewList;

    /// <summary>
    /// Widgets of the battle playback panel: the player on the left, the opponent on the right,
    /// per-side win counters and a per-round result label.
    /// </summary>
    public class AniView
	{
        public Button BtnEnter;
        public Text TextBtnEnter;
        public Text TextName0;
        public Text TextName1;

        public Text TextScore0;
        public Text TextScore1;

        public RawImage BodyL;
        public RawImage BodyR;
        public Text TextResult;
        public AniView(UIViewBase view)
        {
            BtnEnter = view.GetCommon<Button>("BtnEnter");
            TextBtnEnter = view.GetCommon<Text>("TextBtnEnter");
            TextName0 = view.GetCommon<Text>("TextName0");
            TextName1 = view.GetCommon<Text>("TextName1");

            TextScore0 = view.GetCommon<Text>("TextScore0");
            TextScore1 = view.GetCommon<Text>("TextScore1");

            BodyL = view.GetCommon<RawImage>("BodyL");
            BodyR = view.GetCommon<RawImage>("BodyR");
            TextResult = view.GetCommon<Text>("TextResult");
        }
    }
    private AniView mAniView;

    public Window_RaceSect()
		:base()
	{

	}

    /// <summary>
    /// Entry point for showing the window. The view lookup must come first, because InitWindow
    /// immediately reads mViewObj.
    /// </summary>
    public void OpenWindow()
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }

        OpenWin();

        InitWindow();
    }

    /// <summary>
    /// Registers the challenge reply handler, then draws from cached accessor data, so the screen
    /// appears at once even if a refresh follows.
    /// </summary>
    private void InitWindow()
	{
        RegisterNetCodeHandler(NetCode_S.RaceEnterPVE, S2C_RaceEnterPVE);

        mViewObj.BtnQA.SetOnAduioClick(() => {
            UIRootMgr.Instance.Introduce.ShowIntroduce("desc_race_sect");
        });
        // The title's session number comes straight from the race accessor.
        mViewObj.TextTitle.text = string.Format("第{0}届精英选拔赛", PlayerPrefsBridge.Instance.RaceAccessor.SectSessionNum);

        var dRaceAccessor = PlayerPrefsBridge.Instance.RaceAccessor;
        var rankList = dRaceAccessor.RaceSectPosList;
        // A null position list means no list has been loaded yet. Only a message is shown and the
        // panels are left as they are, though the refresh check below still runs.
        if (rankList == null)
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("获取名单失败，请稍后重试", Color.black);
        }
        else
        {
            InitMyInfo();
            Btn_ChildWindow(rankList);
        }

        //超过三十秒刷新一下
        if(AppTimer.CurTimeStampMsSecond >= RaceAccessor.RaceSectPosFreshTime + 30 * TimeHelper.Sec_2_MSec)
		{
            TDebug.Log("GetFreshInfo==========RaceSect30SCD刷新积分");
            // RaceSectPosFreshTime is compared in milliseconds, so the threshold is 30 *
            // Sec_2_MSec. The reply redraws through S2C_PullRaceInfo.
            GetPullRaceInfo(RaceInfoType.RaceSectPos);
        }
    }

    /// <summary>
    /// Registers the PullRaceInfo handler on the shared GameClient just before sending.
    /// Btn_PointRank registers a different handler for the same code, so whichever registered last
    /// receives the reply.
    /// </summary>
    public void GetPullRaceInfo(RaceInfoType type, bool needSelfInfo = false)
    {
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullRaceInfo, S2C_PullRaceInfo);
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PullRaceInfo(type, needSelfInfo));
    }

    /// <summary>
    /// Clears the handler so a later PullRaceInfo reply is not routed here. The parsed msg is not
    /// used; the list is re-read from RaceAccessor.
    /// </summary>
    public void S2C_PullRaceInfo(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullRaceInfo, null);
        var msg = MessageBridge.Instance.S2C_PullRaceInfo(ios);
        var dRaceAccessor = PlayerPrefsBridge.Instance.RaceAccessor;
        var rankList = dRaceAccessor.RaceSectPosList;
        if (rankList == null)
        {
            // Unlike the cached-data path in InitWindow, a failed pull sends the player back to
            // the daily activity tab once the message is confirmed.
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk(() => BackToDailyActivity(), "名单拉取失败，请稍后重试", Color.black);
            return;
        }

        InitMyInfo();
        Btn_ChildWindow(rankList);
    }

    /// <summary>
    /// Opens the activity window on its daily tab with CloseAll, restores the lobby's bottom bar
    /// and then closes this window.
    /// </summary>
    public void BackToDailyActivity()
    {
        var window = UIRootMgr.Instance.OpenWindow<WindowBig_Activity>(WinName.WindowBig_Activity, CloseUIEvent.CloseAll);
        window.OpenWindow(WindowBig_Activity.ChildTab.DailyActivity);
        LobbySceneMainUIMgr.Instance.SetDownRoot(true);
        CloseWindow();
    }

    /// <summary>
    /// Loads the head icon atlas and redraws the whole opponent list. The battle playback's Return
    /// button also calls it to refresh the list.
    /// </summary>
    private void Btn_ChildWindow(List<NetRankBotting.RankItem> rankList)
	{
        var gObj = SharedAsset.Instance.LoadSpritePrefabObj("HeadIconAtlas");
        var sprite = gObj.GetComponent<SpritePrefab>();
        InitRankList(rankList, sprite);
    }

    /// <summary>
    /// Resizes the slot pool to rankList.Count and then computes, for the whole list, whether
    /// challenge buttons may be pressed.
    /// </summary>
    private void InitRankList(List<NetRankBotting.RankItem> rankList, SpritePrefab sprite)
	{
        if (mRankList == null)
        {
            mRankList = new List<RankItem>();
        }
        mRankList = TAppUtility.Instance.AddViewInstantiate(mRankList, mViewObj.Part_ItemRaceRank, mViewObj.RootItem, rankList.Count);

        var isExist = false;//是否在名单内
        // The player is out of challenges once the count used reaches
        // max_sect_race_challenge_cost_buy, the cap that includes paid attempts.
        var isChallengeComplete = PlayerPrefsBridge.Instance.RaceAccessor.SectChallengeNum >= GameConstUtils.max_sect_race_challenge_cost_buy;
        var canChallenge = true;
        var activityHours = GameConstUtils.array_sect_race_active_hour_time;
        var dtTime = TUtility.ConvertToDateTime(AppTimer.CurTimeStampMsSecond);
        var curHour = dtTime.Hour;
        // The hour is rounded up when any minutes have passed. With configured hours 10 and 22,
        // 9:30 counts as 10 and is allowed, 22:00 stays 22 and is allowed, and 22:01 becomes 23
        // and is blocked.
        if (dtTime.Minute > 0)
        {
            curHour++;
        }
        if (curHour < activityHours[0] || curHour > activityHours[1])
        {
            canChallenge = false;
        }
        // If the player's own uid appears anywhere in the list, every challenge button is
        // disabled, not only the player's own slot.
        var myUid = (int)PlayerPrefsBridge.Instance.PlayerData.PlayerUid;
        for (int i = 0; i < rankList.Count; i++)
        {
			if (rankList[i].playerUid == myUid)
			{
                isExist = true;
                break;
            }
        }

        // Slots are indexed by list position, so this relies on AddViewInstantiate having produced
        // at least rankList.Count items.
        for (int i = 0; i < rankList.Count; i++)
        {
            var dRankItem = mRankList[i];
            dRankItem.InitItem(rankList[i], sprite, i);
            if (!canChallenge || isExist || isChallengeComplete)
            {
                dRankItem.BtnState.enabled = false;
                dRankItem.TextBtnState.color = TUtility.Color_Btn_Disable;
            }
            else
            {
                // i is copied so each click handler keeps its own slot index and not the loop
                // variable's final value.
                var tempId = i;
                dRankItem.BtnState.enabled = true;
                dRankItem.TextBtnState.color = Color.white;
                dRankItem.BtnState.SetOnAduioClick(() => {
                    Btn_Challenge(tempId);
                });
            }
        }
    }

    /// <summary>
    /// Runs the client-side checks in order: the race has ended, then the total cap is reached,
    /// then the free count is used up and diamonds are required.
    /// </summary>
    private void Btn_Challenge(int index)
	{
        var dRaceAcc = PlayerPrefsBridge.Instance.RaceAccessor;
        if(dRaceAcc.SectRaceBattleEndTime <= AppTimer.CurTimeStampMsSecond)
		{
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("精英选拔已结束", Color.black);
            return;
        }
        if(dRaceAcc.SectChallengeNum >= GameConstUtils.max_sect_race_challenge_cost_buy)
		{
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("今日挑战次数已用完", Color.black);
            return;
        }
        // Past the free limit but below the total cap, an attempt costs diamonds. For example,
        // with a free limit of 5 and a cap of 8, attempts 6 to 8 need diamonds.
        if (dRaceAcc.SectChallengeNum >= GameConstUtils.max_sect_race_challenge_num)
        {
            var needDiamond = dRaceAcc.GetChallengeDiamondUse();
			if (needDiamond > (int)PlayerPrefsBridge.Instance.PlayerData.Diamond)
			{
                // When diamonds are short, the status box is shown and the method returns only if
                // ShowStatus returns true; otherwise it goes on to the confirmation prompt.
                if (UIRootMgr.Instance.MessageBox.ShowStatus(ServerStatusCode.GLOBAL_WARN_CODE_ZHUAN_SHI_BU_ZU))
                {
                    return;
                }
            }
            // The diamond cost is asked from the accessor again for the prompt text, and
            // RaceEnterPVE is called with useDiamond true only after the player confirms.
            UIRootMgr.Instance.MessageBox.ShowInfo_HaveCancel(string.Format("剩余挑战次数不足，是否花费{0}仙玉挑战？", dRaceAcc.GetChallengeDiamondUse()),
                   () => {
                       RaceEnterPVE(index, true);

                   });
        }
        else
		{
            RaceEnterPVE(index, false);
        }
    }

    /// <summary>
    /// Sends the list index of the chosen slot. The loading flag stays on until S2C_RaceEnterPVE
    /// clears it.
    /// </summary>
    private void RaceEnterPVE(int index, bool useDiamond)
	{
        UIRootMgr.Instance.IsLoading = true;
        TDebug.Log(string.Format("门内挑战:{0}, useDiamond:{1}", index, useDiamond));
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_RaceEnterPVE(index, useDiamond));
    }

    /// <summary>
    /// The reply's WinLayer value carries the round results and is passed to the playback.
    /// </summary>
    private void S2C_RaceEnterPVE(BinaryReader ios)
	{
        UIRootMgr.Instance.IsLoading = false;
        var msg = MessageBridge.Instance.S2C_RaceEnterPVE(ios);
        OpenbattleAni(msg);
        TDebug.Log(string.Format("S2C_RaceEnterPVE=========={0}", msg.WinLayer));
    }

    /// <summary>
    /// Checks the end time, then asks Loot.EnsureGetGoodsDrop about the reward drop for the
    /// player's level; the claim request goes out from its callback.
    /// </summary>
    private void Btn_DailyReward()
	{
        var dRaceAcc = PlayerPrefsBridge.Instance.RaceAccessor;
        if (dRaceAcc.SectRaceBattleEndTime <= AppTimer.CurTimeStampMsSecond)
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("精英选拔已结束", Color.black);
            return;
        }

        var levelUp = HeroLevelUp.LevelUpFetcher.GetLevelUpByCopy((int)PlayerPrefsBridge.Instance.PlayerData.Level);
        Loot.EnsureGetGoodsDrop(CallBack_DailyReward, new int[] { levelUp.PVPDailyReward });
    }
    /// <summary>
    /// Registers the reward reply handler just before sending, and S2C_RaceSectDailyReward
    /// unregisters it afterwards.
    /// </summary>
    private void CallBack_DailyReward()
	{
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.RaceSectDailyReward, S2C_RaceSectDailyReward);
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_RaceSectDailyReward());
    }
    private void S2C_RaceSectDailyReward(BinaryReader ios)
	{
        UIRootMgr.Instance.IsLoading = false;
        var msg = MessageBridge.Instance.S2C_RaceSectDailyReward(ios);
        MainUIMgrContainer.LobbyUI.ShowDropInfo(msg.GoodsList);

        // The button state is taken from the accessor's SectDailyRewarded flag after the reply,
        // not assumed from the claim.
        if (!PlayerPrefsBridge.Instance.RaceAccessor.SectDailyRewarded)
        {
            mMyRankView.BtnDailyReward.enabled = true;
            mMyRankView.TextBtnDailyReward.color = Color.white;
        }
        else
        {
            mMyRankView.BtnDailyReward.enabled = false;
            mMyRankView.TextBtnDailyReward.color = TUtility.Color_Btn_Disable;
        }

        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.RaceSectDailyReward, null);
    }

    /// <summary>
    /// Shares the PullRaceInfo code with the list refresh but routes the reply to
    /// S2C_PullPointRank, which opens the pop-up.
    /// </summary>
    private void Btn_PointRank()
    {
        var dRaceAcc = PlayerPrefsBridge.Instance.RaceAccessor;
        if (dRaceAcc.SectRaceBattleEndTime <= AppTimer.CurTimeStampMsSecond)
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("精英选拔已结束", Color.black);
            return;
        }

        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullRaceInfo, S2C_PullPointRank);
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PullRaceInfo(RaceInfoType.RaceSectPointRank));
    }

    /// <summary>
    /// Redraws the player's panel from the accessor. Callers invoke it after each list refresh and
    /// after each battle so the counts and buttons stay current.
    /// </summary>
    private void InitMyInfo()
    {
        var dRaceAccessor = PlayerPrefsBridge.Instance.RaceAccessor;
        if(mMyRankView == null)
		{
            mMyRankView = new RankInfoViewObj(mViewObj.PanelMyInfo.GetComponent<UIViewBase>());
        }

        mMyRankView.TextName.text = PlayerPrefsBridge.Instance.PlayerData.Name;
        mMyRankView.TextPoint.text = dRaceAccessor.Point.ToString();
        // Shows the free attempts left. For example, with a free limit of 5, a cap of 8 and 6
        // used, the free count is -1, then 8 - 6 = 2 remains, so the paid-attempt text is shown;
        // with 8 used, the no-attempts text is shown.
        var challengeNum = GameConstUtils.max_sect_race_challenge_num - dRaceAccessor.SectChallengeNum;
		if (challengeNum <= 0)
		{
            challengeNum = GameConstUtils.max_sect_race_challenge_cost_buy - dRaceAccessor.SectChallengeNum;
            if(challengeNum <= 0)
			{
                mMyRankView.TextChallenge.text = "今日挑战次数已用完";
            }
            else
			{
                mMyRankView.TextChallenge.text = "可花费仙玉挑战";
            }
            
        }
		else
		{
            mMyRankView.TextChallenge.text = (challengeNum).ToString();
        }

        mMyRankView.TextSect.text = Sect.GetSectName(PlayerPrefsBridge.Instance.PlayerData.MySect);
        // RankNum is shown one-based, so 0 shows as 1. Any value above 1000 shows as "1000+",
        // while exactly 1000 still shows as 1001.
        mMyRankView.TextRank.text = string.Format("第{0}位", dRaceAccessor.RankNum > 1000 ? "1000+" : (dRaceAccessor.RankNum + 1).ToString());
        // The click handler is attached only while the reward is unclaimed; when claimed, the
        // button is disabled and greyed instead.
        if (!PlayerPrefsBridge.Instance.RaceAccessor.SectDailyRewarded)
        {
            mMyRankView.BtnDailyReward.SetOnAduioClick(Btn_DailyReward);

            mMyRankView.BtnDailyReward.enabled = true;
            mMyRankView.TextBtnDailyReward.color = Color.white;
        }
        else
        {
            mMyRankView.BtnDailyReward.enabled = false;
            mMyRankView.TextBtnDailyReward.color = TUtility.Color_Btn_Disable;
        }
		mMyRankView.BtnRanking.SetOnAduioClick(Btn_PointRank);
    }

    //获取排行榜
    public void S2C_PullPointRank(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        // Unregisters itself, like S2C_PullRaceInfo, and reads the ranking from the accessor
        // instead of the parsed msg.
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullRaceInfo, null);
        var msg = MessageBridge.Instance.S2C_PullRaceInfo(ios);
        InitPointRank();
    }

    /// <summary>
    /// Shows the points pop-up above the lobby, and a click on its mask hides it again. Rows are
    /// pooled like the opponent slots.
    /// </summary>
    private void InitPointRank()
	{
        var dRaceAcc = PlayerPrefsBridge.Instance.RaceAccessor;
        var dPointList = dRaceAcc.RaceSectPointList;
        if (dPointList == null)
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("积分排行获取失败，请稍后重试", Color.black);
            return;
        }

        mViewObj.Panel_PointRank.SetActive(true);
        UIRootMgr.Instance.SetRootInTopLobby(WinName.Window_RaceSect, mViewObj.Panel_PointRank.transform);
        mViewObj.BtnPointRankMask.SetOnClick(() => {
            mViewObj.Panel_PointRank.SetActive(false);
        });

        if (mPointViewList == null)
        {
            mPointViewList = new List<RankPointView>();
        }
        // The pool is resized to the ranking length, and the loop below runs over the pool's
        // count, so the two are expected to match.
        mPointViewList = TAppUtility.Instance.AddViewInstantiate(mPointViewList, mViewObj.Part_ItemRacePointRank, mViewObj.RootPointRank, dPointList.Count);

        for (int i = 0, count = mPointViewList.Count; i < count; i++)
        {
            mPointViewList[i].InitItem(dPointList[i]);
        }
    }

    /// <summary>
    /// Sets up both fighters in the playback panel and then starts the round-by-round result
    /// coroutine.
    /// </summary>
    private void OpenbattleAni(NetPacket.S2C_RaceEnterPVE msg)
	{
        if(mAniView == null)
		{
            mAniView = new AniView(mViewObj.BattleAni.GetComponent<UIViewBase>());
        }
        mViewObj.BattleAni.SetActive(true);
        UIRootMgr.Instance.SetRootInTopLobby(WinName.Window_RaceSect, mViewObj.BattleAni.transform);

        var gamePlayer = PlayerPrefsBridge.Instance.PlayerData;
        var headIcon = (int)gamePlayer.HeadIconIdx;
        Equip dEquip = null;
        // A negative value in equip slot 0 means nothing is equipped there, so the quality passed
        // to the left figure stays 0.
        if (gamePlayer.EquipList[0] >= 0)
        {
            dEquip = PlayerPrefsBridge.Instance.GetEquipByPosInInventory(gamePlayer.EquipList[0]);
        }
        var wingQuality = dEquip != null ? dEquip.Quality : 0;

        mAniView.BodyL.gameObject.CheckAddComponent<Part_NpcTex>().Init(this, headIcon, gamePlayer.Sex, gamePlayer.MySect, wingQuality);
        // A non-positive HeroIdx is replaced by the configured default hero, so the hero lookup
        // below always gets an id.
        if (msg.HeroIdx <= 0)
        {
            msg.HeroIdx = GameConstUtils.id_sect_race_default_hero;
        }
        var dHero = Hero.HeroFetcher.GetHeroByCopy(msg.HeroIdx);
		// A positive HeadIcon draws the opponent like a player (icon, sex, sect, weapon quality)
		// at half scale; otherwise only the hero's icon is drawn at full scale.
		if (msg.HeadIcon > 0)
		{
            mAniView.BodyR.gameObject.CheckAddComponent<Part_NpcTex>().Init(this, msg.HeadIcon, dHero.MySex, msg.Sect, msg.WeaponQuality);
            mAniView.BodyR.rectTransform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        }
        else
		{
            mAniView.BodyR.gameObject.CheckAddComponent<Part_NpcTex>().Init(this, dHero.Icon);
            mAniView.BodyR.rectTransform.localScale = Vector3.one;
        }

        mAniView.TextName0.text = PlayerPrefsBridge.Instance.PlayerData.Name;
        mAniView.TextName1.text = msg.Enemy;
        mAniView.TextBtnEnter.text = "进行中";
        mAniView.BtnEnter.enabled = false;
        // The Return button stays disabled until the coroutine has played all rounds.
        StartCoroutine(ResultAni(msg.WinLayer));
    }

    /// <summary>
    /// Plays three rounds, about 1.3 seconds each: 0.7 seconds of animation, then the result shown
    /// for 0.6 seconds. RaceAccessor.GetResult decides each round from winLayer and the round
    /// index.
    /// </summary>
    private IEnumerator<WaitForSeconds> ResultAni(int winLayer)
	{
        var winNum = 0;
        var failNum = 0;
        mAniView.TextScore0.text = string.Format("{0}胜", winNum);
        mAniView.TextScore1.text = string.Format("{0}胜", failNum);

        for (int i = 0; i < 3; i++)
        {
            mAniView.TextResult.gameObject.SetActive(false);
            mAniView.BodyL.GetComponent<UIAnimationBaseCtrl>().DoSelfAnimation();
            mAniView.BodyR.GetComponent<UIAnimationBaseCtrl>().DoSelfAnimation();

            yield return new WaitForSeconds(0.7f);

            if(RaceAccessor.GetResult(winLayer, i))
			{
                mAniView.TextResult.text = "胜";
                mAniView.TextResult.color = new Color(48/255f, 211/255f, 63/255f);
                winNum++;
            }
			else
			{
                mAniView.TextResult.text = "败";
                mAniView.TextResult.color = new Color(107/255f, 107/255f, 107/255f);
                failNum++;
            }
            mAniView.TextScore0.text = string.Format("{0}胜", winNum);
            mAniView.TextScore1.text = string.Format("{0}胜", failNum);
            mAniView.TextResult.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.6f);
        }

        // Best of three: two or more round wins count as a win. For example, win, loss, win gives
        // winNum 2 and isWin true.
        var isWin = winNum >= 2;
        mAniView.TextBtnEnter.text = "返  回";
        mAniView.BtnEnter.enabled = true;
        // On return, the opponent list is redrawn after a win, and again when no attempts remain
        // so its buttons get disabled; InitMyInfo then updates the counts.
        mAniView.BtnEnter.SetOnAduioClick(()=> {
            mViewObj.BattleAni.SetActive(false);
			if (isWin)
			{
                var rankList = PlayerPrefsBridge.Instance.RaceAccessor.RaceSectPosList;
				if (rankList != null)
				{
                    Btn_ChildWindow(rankList);
                }
			}
            var tempNum = GameConstUtils.max_sect_race_challenge_cost_buy - PlayerPrefsBridge.Instance.RaceAccessor.SectChallengeNum;
            if (tempNum <= 0)
			{
                var rankList = PlayerPrefsBridge.Instance.RaceAccessor.RaceSectPosList;
                if (rankList != null)
                {
                    Btn_ChildWindow(rankList);
                }
            }
            InitMyInfo();
        });

    }
}
