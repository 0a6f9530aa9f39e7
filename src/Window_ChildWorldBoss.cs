/*
 * Shows a festivity world-boss event: the current boss stage's remaining health, the rewards
 * claimable from cleared stages, the top damage entries, the player's own damage and the event
 * countdown. Init does all the drawing and is also registered as the snapshot handler for the boss
 * info, so every data update re-runs it. The handler is removed when the partner window opens and
 * when this window closes. Claiming rewards goes through BtnEvt_GetReward, then
 * Loot.EnsureGetGoodsDrop, then CallBack_GetAward, then the server reply in
 * S2C_GetChildWorldBossReward, which redraws only the reward section.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class Window_ChildWorldBoss : WindowBase
{

    public class ViewObj
    {
        public ProgressScrollFilled ProScrollRoot;
        public Text TextReward;
        public Text TextGotReward0;
        public TextButton BtnGetReward;
        public Text TextName0;
        public Text TextName1;
        public Text TextHurt0;
        public Text TextHurt1;
        public TextButton BtnBattle;
        public Text TextTime;
        public Text TextGotReward1;
        public Text TextGotReward2;
        public Text TextGotReward3;
        public Text TextMyHurt0;
        public Text TextMyHurt1;

        public Text TextTitle;

        public Button BtnQA;
        /// <summary>
        /// Holds the four reward text slots in display order. FreshAccumulateReward fills these
        /// slots by index.
        /// </summary>
        public List<Text> TextGotRewardList;
        public ViewObj(UIViewBase view)
        {
            if (ProScrollRoot != null)
                return;
            ProScrollRoot = view.GetCommon<ProgressScrollFilled>("ProScrollRoot");
            TextReward = view.GetCommon<Text>("TextReward");
            BtnGetReward = view.GetCommon<TextButton>("BtnGetReward");
            TextName0 = view.GetCommon<Text>("TextName0");
            TextName1 = view.GetCommon<Text>("TextName1");
            TextHurt0 = view.GetCommon<Text>("TextHurt0");
            TextHurt1 = view.GetCommon<Text>("TextHurt1");
            BtnBattle = view.GetCommon<TextButton>("BtnBattle");
            TextTime = view.GetCommon<Text>("TextTime");

            TextGotReward0 = view.GetCommon<Text>("TextGotReward0");
            TextGotReward1 = view.GetCommon<Text>("TextGotReward1");
            TextGotReward2 = view.GetCommon<Text>("TextGotReward2");
            TextGotReward3 = view.GetCommon<Text>("TextGotReward3");

            TextMyHurt0 = view.GetCommon<Text>("TextMyHurt0");
            TextMyHurt1 = view.GetCommon<Text>("TextMyHurt1");

            TextTitle = view.GetCommon<Text>("TextTitle");
            

            BtnQA = view.GetCommon<Button>("BtnQA");

            TextGotRewardList = new List<Text>();
            TextGotRewardList.Add(TextGotReward0);
            TextGotRewardList.Add(TextGotReward1);
            TextGotRewardList.Add(TextGotReward2);
            TextGotRewardList.Add(TextGotReward3);
        }
    }

    private ViewObj mViewObj;

    private SubFestivity mCurSubFestivity;
    private int mCurBossStage;


    public Window_ChildWorldBoss()
    {
    }

    public void OpenWindow()
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }

        
        OpenWin();

        Init();
    }


    public void Init()
    {
        // Init registers itself as the handler for boss-info snapshots, so a new snapshot redraws
        // the whole window.
        PlayerPrefsBridge.Instance.RegisterSnapShotHandler(PrefsSnapShotEventType.SnapShotChildWorldBossInfo, Init);

        mViewObj.BtnGetReward.SetOnAduioClick(BtnEvt_GetReward);
        mViewObj.BtnBattle.SetOnAduioClick(BtnEvt_OpenPartnerList);

        FestivityAccessor accessor = PlayerPrefsBridge.Instance.FestivityAccessor;
       
        //以活动状态为主，防止时限性活动领取出bug
        mCurSubFestivity = SubFestivity.SubFestivityFetcher.GetSubFestivityCopyByType(SubFestivity.SubFestivityType.ChildWorldBoss,accessor.FestivityId);
        mViewObj.TextTitle.text = mCurSubFestivity.Name;

        mViewObj.BtnQA.SetOnAduioClick(() => {
            UIRootMgr.Instance.Introduce.ShowIntroduce("desc_festivity_child_world_boss");
        });

        long curBossSufferDamage = accessor.CurBossSufferDamage;
        // The stage is the count of bosses already defeated, derived from the total damage dealt.
        // It also indexes HeroName, Condition and Reward.
        mCurBossStage = mCurSubFestivity.GetWorldBossStage(curBossSufferDamage);

        // A stage at or beyond the reward count means every boss is down. The bar is emptied, the
        // last boss name is shown and battle is disabled.
        if(mCurBossStage >= mCurSubFestivity.Reward.Length)
        {
            mViewObj.ProScrollRoot.Fresh(0, "敌人已被消灭殆尽", mCurSubFestivity.HeroName[mCurSubFestivity.HeroName.Length-1]);
            mViewObj.BtnBattle.enabled = false;
            mViewObj.BtnBattle.TextBtn.color = TUtility.Color_Btn_Disable;
        }
        else
        {
            // Condition holds cumulative damage thresholds, so both values are measured from the
            // previous threshold. For example, with Condition {1000, 3000}, damage 1800 and stage
            // 1, curBlood is 800, maxBlood is 2000 and remainBlood is 1200, which shows "60.0%"
            // and a fill of 0.6.
            long curBlood = mCurBossStage > 0 ? curBossSufferDamage - mCurSubFestivity.Condition[mCurBossStage - 1] : curBossSufferDamage;
            long maxBlood = mCurBossStage > 0 ? mCurSubFestivity.Condition[mCurBossStage] - mCurSubFestivity.Condition[mCurBossStage - 1] : mCurSubFestivity.Condition[mCurBossStage];
            long remainBlood = maxBlood - curBlood;
            string proStr = TUtility.GetLargerNumStrLong(remainBlood) + $"（{(remainBlood * 100.0 / maxBlood).ToString("f1")}%）";
            mViewObj.ProScrollRoot.Fresh((float)(((double)remainBlood) / maxBlood), proStr, mCurSubFestivity.HeroName[mCurBossStage]);

            mViewObj.BtnBattle.enabled = true;
            mViewObj.BtnBattle.TextBtn.color = Color.white;
        }

        mViewObj.TextReward.text = mCurSubFestivity.GetCurStageBossReward(mCurBossStage);

        FreshAccumulateReward(accessor);

        if (accessor.FirstDamgeTotal != null)
        {
            string name0 = accessor.FirstDamgeTotal.PlayerName;
            long hurt0 = accessor.FirstDamgeTotal.Damge;
            mViewObj.TextName0.text = name0;
            mViewObj.TextHurt0.text = TUtility.GetLargerNumStrLong(hurt0);
        }
        else
        {
            mViewObj.TextName0.text = "暂无人入榜";
            mViewObj.TextHurt0.text = string.Empty;
        }

        if (accessor.FirstDamgeOnce != null)
        {
            string name1 = accessor.FirstDamgeOnce.PlayerName;
            long hurt1 = accessor.FirstDamgeOnce.Damge;
            mViewObj.TextName1.text = name1;
            mViewObj.TextHurt1.text = TUtility.GetLargerNumStrLong(hurt1);
        }
        else
        {
            mViewObj.TextName1.text = "暂无人入榜";
            mViewObj.TextHurt1.text = string.Empty;
        }

        mViewObj.TextMyHurt0.text = TUtility.GetLargerNumStrLong(accessor.ChildWorldBossDamageAll);
        mViewObj.TextMyHurt1.text = TUtility.GetLargerNumStr(accessor.ChildWorldBossDamageOnce);
        FreshTime();
    }

    /// <summary>
    /// 刷新累计奖励数值
    /// </summary>
    private void FreshAccumulateReward(FestivityAccessor accessor)
    {
        // The stage is recomputed here because the method is also called after a claim without
        // Init.
        mCurBossStage = mCurSubFestivity.GetWorldBossStage(accessor.CurBossSufferDamage);
        int curGetRewardCount = accessor.BossRewardNum;

        ///判断是否能领取奖励
        if (mCurBossStage <= curGetRewardCount)
        {
            mViewObj.BtnGetReward.enabled = false;
            mViewObj.BtnGetReward.TextBtn.color = TUtility.Color_Btn_Disable;
            mViewObj.TextGotReward0.text = "当前无可领取奖励";
            mViewObj.TextGotReward1.text = string.Empty;
            mViewObj.TextGotReward2.text = string.Empty;
            mViewObj.TextGotReward3.text = string.Empty;
        }
        else
        {
            mViewObj.BtnGetReward.enabled = true;
            mViewObj.BtnGetReward.TextBtn.color = Color.white;

            List<int> lootIdList = new List<int>();
            // Collects the unclaimed stages. For example, with 1 claimed and stage 3, it adds
            // Reward[1] and Reward[2].
            for (int i = curGetRewardCount; i < mCurBossStage; i++)
            {
                lootIdList.Add(mCurSubFestivity.Reward[i]);
            }

            List<GoodsDrop> goodsDropList = Loot.GetGoodsDropList(lootIdList);
            int index = 0;
            foreach (var goodsDrop in goodsDropList)
            {
                // Only the first four drops are shown, and any extra drops are counted but not
                // displayed.
                if (index < mViewObj.TextGotRewardList.Count)
                {
                    mViewObj.TextGotRewardList[index].text = goodsDrop.GetString();
                }
                ++index;
            }

            // Slots left over after the drops are cleared so that text from an earlier, longer
            // list is removed.
            for (int i = index, ii = mViewObj.TextGotRewardList.Count; i < ii; ++i)
            {
                mViewObj.TextGotRewardList[i].text = string.Empty;
            }
        }
    }

    private void Update()
    {
        if (Time.frameCount % 30 == 0)
        {
            FreshTime();
        }
    }

    /// <summary>
    /// Times are in milliseconds and are divided by 1000 for display. Battle is disabled before the
    /// start and after the end, and re-enabled during the event only if a boss remains.
    /// </summary>
    private void FreshTime()
    {
        long remainStart = mCurSubFestivity.StartTime - AppTimer.CurTimeStampMsSecond;
        if (remainStart > 0)
        {
            mViewObj.TextTime.text = $"距活动开始还有：{TUtility.GetStringTime(remainStart / 1000)}";
            mViewObj.BtnBattle.TextBtn.color = TUtility.Color_Btn_Disable;
            mViewObj.BtnBattle.enabled = false;
        }
        else if (AppTimer.CurTimeStampMsSecond > mCurSubFestivity.EndTime)
        {
            mViewObj.TextTime.text = "活动已结束";
            mViewObj.BtnBattle.enabled = false;
            mViewObj.BtnBattle.TextBtn.color = TUtility.Color_Btn_Disable;
        }
        else
        {
            long remainEnd = mCurSubFestivity.EndTime - AppTimer.CurTimeStampMsSecond;
            mViewObj.TextTime.text = $"活动剩余时间：{TUtility.GetStringTime(remainEnd / 1000)}";
            if (mCurBossStage < mCurSubFestivity.Reward.Length)
            {
                if (!mViewObj.BtnBattle.enabled)
                {
                    mViewObj.BtnBattle.enabled = true;
                    mViewObj.BtnBattle.TextBtn.color = Color.white;
                }
            }
        }
    }


    /// <summary>
    /// 出战仙子选择界面
    /// </summary>
    public void BtnEvt_OpenPartnerList()
    {
        // The snapshot handler is removed before the partner window opens, so updates arriving
        // while it is open do not redraw this window.
        PlayerPrefsBridge.Instance.RemoveSnapShotHandler(PrefsSnapShotEventType.SnapShotChildWorldBossInfo, Init);
        UIRootMgr.Instance.OpenWindow<Window_FestivityPartner>(WinName.Window_FestivityPartner).OpenWindow();
    }

    /// <summary>
    /// 领取奖励
    /// </summary>
    public void BtnEvt_GetReward()
    {
        FestivityAccessor accessor = PlayerPrefsBridge.Instance.FestivityAccessor;
        // The stage and claimed count are re-read from the accessor at click time, so the claim
        // covers exactly the stages cleared now.
        mCurBossStage = mCurSubFestivity.GetWorldBossStage(accessor.CurBossSufferDamage);
        int curGetRewardCount = accessor.BossRewardNum;

        List<int> lootIdList = new List<int>();
        for (int i = curGetRewardCount; i < mCurBossStage; i++)
        {
            lootIdList.Add(mCurSubFestivity.Reward[i]);
        }

        // CallBack_GetAward is passed as the callback that sends the claim request.
        Loot.EnsureGetGoodsDrop(CallBack_GetAward, lootIdList);


    }

    private void CallBack_GetAward()
    {
        UIRootMgr.Instance.IsLoading = true;
        // The reply handler is registered just before the request is sent. The reply clears the
        // loading flag, shows the drops and redraws the reward section.
        RegisterNetCodeHandler(NetCode_S.GetChildWorldBossReward, S2C_GetChildWorldBossReward);


        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_GetChildWorldBossReward());
    }
    public void S2C_GetChildWorldBossReward(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        NetPacket.S2C_GetChildWorldBossReward ret = MessageBridge.Instance.S2C_GetChildWorldBossReward(ios);
        LobbySceneMainUIMgr.Instance.ShowDropInfo(ret.GoodsList);

        FreshAccumulateReward(PlayerPrefsBridge.Instance.FestivityAccessor);
    }

    public override void CloseWindow(CloseActionType actionType = CloseActionType.None)
    {
        base.CloseWindow(actionType);
        // Removing the handler after closing stops further snapshots from calling Init on this
        // window's widgets.
        PlayerPrefsBridge.Instance.RemoveSnapShotHandler(PrefsSnapShotEventType.SnapShotChildWorldBossInfo, Init);
    }
}
