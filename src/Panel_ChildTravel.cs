/*
 * Runs one timed trip at a time at one of two sites, the second costing diamonds, shows its
 * countdowns, and sends a finish request that pays out experience and potential. OpenPanel
 * registers the start and finish reply handlers, and ClosePanel clears them by passing null. Init
 * reads the saved start time and diamond flag from the child accessor, marks the matching row as
 * mCurTravelItem and fills every row. FreshTravelItem then keeps that row's timers current, both
 * from Init and every 30th frame in Update. Start and finish presses pass through confirmation
 * prompts before a request goes out, and each server reply rebuilds the panel through Init.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Linq;
using System.IO;
using NetPacket;

public class Panel_ChildTravel : MonoBehaviour
{
    /// <summary>
    /// Named lookups for the panel's fixed texts, the row template and the parent the rows are
    /// created under.
    /// </summary>
    public class ViewObj
    {
        public Text TextTime;
        public Text TextRule;
        public Transform RootTravelItem;
        public GameObject Part_ItemChildTravel;
        public ViewObj(UIViewBase view)
        {
            if (TextTime != null) return;
            TextTime = view.GetCommon<Text>("TextTime");
            TextRule = view.GetCommon<Text>("TextRule");
            RootTravelItem = view.GetCommon<Transform>("RootTravelItem");
            Part_ItemChildTravel = view.GetCommon<GameObject>("Part_ItemChildTravel");
        }
    }
    /// <summary>
    /// One site row: income texts, the start button with its countdown, the optional diamond cost,
    /// and the finish button with a second countdown.
    /// </summary>
    public class ChildTravelItem : SmallViewObj
    {
        public Text TextSiteName;
        public Text TextExp;
        public Text TextPotential;
        public GameObject RemainTime;
        public GameObject TravelStart;
        public Text TextTime;
        public TextButton BtnStart;
        public Text TextNull;
        public Image IconDiamond;
        public Text TextDiamondCost;
        public TextButton BtnFinish;
        public GameObject FinishTime;
        public Text TextFinishTime;
        public ChildTravelItem()
        {
        }

        public override void Init(UIViewBase view)
        {
            // Returns early once the item has a View, so calling Init again on a reused row does
            // not repeat the lookups.
            if (this.View != null)
                return;
            base.Init(view);
            this.TextSiteName = view.GetCommon<Text>("TextSiteName");
            this.TextExp = view.GetCommon<Text>("TextExp");
            this.TextPotential = view.GetCommon<Text>("TextPotential");
            this.RemainTime = view.GetCommon<GameObject>("RemainTime");
            this.TravelStart = view.GetCommon<GameObject>("TravelStart");
            this.TextTime = view.GetCommon<Text>("TextTime");
            this.BtnStart = view.GetCommon<TextButton>("BtnStart");
            this.TextNull = view.GetCommon<Text>("TextNull");
            this.IconDiamond = view.GetCommon<Image>("IconDiamond");
            this.TextDiamondCost = view.GetCommon<Text>("TextDiamondCost");
            this.BtnFinish = view.GetCommon<TextButton>("BtnFinish");
            this.FinishTime = view.GetCommon<GameObject>("FinishTime");
            this.TextFinishTime = view.GetCommon<Text>("TextFinishTime");
        }
    }

    /// <summary>
    /// Rows in display order. Index 0 is the free site and index 1 the diamond site, matching
    /// TravelCostDiamond in Init and the index check in BtnEvt_StartTravel.
    /// </summary>
    private List<ChildTravelItem> mTravelItemList;
    private ViewObj mViewObj;
    /// <summary>
    /// Row of the trip in progress, or null when the saved start time is zero or less.
    /// </summary>
    private ChildTravelItem mCurTravelItem = null;
    /// <summary>
    /// Saved trip start time, compared against AppTimer.CurTimeStampMsSecond, so it uses the same
    /// millisecond timestamps.
    /// </summary>
    private long mTravelStartTime;
    /// <summary>
    /// Recomputed for each row inside Init's loop; false disables that row's start button.
    /// </summary>
    private bool mCanTravel = false;

    /// <summary>
    /// Milliseconds left of the full trip duration. FreshTravelItem only works while this is
    /// positive, so once it reaches zero the countdown stops updating until Init runs again.
    /// </summary>
    private long remainTime;
    /// <summary>
    /// Milliseconds until the start time plus time_child_travel_can_finish.
    /// </summary>
    private long finishTime;

    public void OpenPanel()
    {
        this.gameObject.SetActive(true);
        // The view lookup is cached, so reopening the panel reuses the same ViewObj.
        if (mViewObj == null) mViewObj = new ViewObj(GetComponent<UIViewBase>());
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.StartChildTravel, S2C_StartChildTravel);
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.FinishChildTravel, S2C_FinishChildTravel);
        Init();
    }
    public void ClosePanel()
    {
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.StartChildTravel, null);
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.FinishChildTravel, null);
        this.gameObject.SetActive(false);
    }

    private void Init()
    {
        // Converts the trip duration from milliseconds to whole hours. Integer division truncates,
        // so 5,400,000 ms shows as 1.
        int hourNum = GameConstUtils.num_time_child_travel_cost / 3600000;
        mViewObj.TextTime.text = string.Format("探险时间：{0}小时/次", hourNum);
        mViewObj.TextRule.text = LobbyDialogue.GetDescStr("desc_child_travel");

        ChildAccessor mChildAccessor = PlayerPrefsBridge.Instance.ChildAccessor;

        int travelItemIndex = -1;

        mCurTravelItem = null;

        // Two site names. Their count sets how many rows are built, and position 1 is treated as
        // the diamond site throughout.
        string[] mSiteName = new string[]{ "枯木林", "万兽山" };

        if (mTravelItemList == null) mTravelItemList = new List<ChildTravelItem>();
        // Asks for one row per site name, passing the existing list back in.
        mTravelItemList = TAppUtility.Instance.AddViewInstantiate(mTravelItemList, mViewObj.Part_ItemChildTravel, mViewObj.RootTravelItem, mSiteName.Count());

        mTravelStartTime = mChildAccessor.getChildTravelStartTime();
        // A positive start time means a trip is running or waiting to be collected. The stored
        // diamond flag picks the row it belongs to.
        if (mTravelStartTime > 0)
        {
            travelItemIndex = mChildAccessor.TravelCostDiamond ? 1 : 0;
            mCurTravelItem = mTravelItemList[travelItemIndex];
        }

        GamePlayer mGamePlayer = PlayerPrefsBridge.Instance.PlayerData;

        Hero mHero = PlayerPrefsBridge.Instance.GetHeroWithProperties();

        int luk = mHero.Luk;

        for (int i = 0; i < mSiteName.Length; ++i)
        {
            ChildTravelItem mTempItem = mTravelItemList[i];

            mTempItem.TextSiteName.text = mSiteName[i];

            // Income comes from the accessor's base income (argument 0 for experience, 1 for
            // potential), the hero's luck, whether this is the diamond site, and VIP status.
            int exp = GameUtils.GetChildTravelIncome(mChildAccessor.GetTravelIncom(0), luk, i == 1, mGamePlayer.IsVip());
            int potential = GameUtils.GetChildTravelIncome(mChildAccessor.GetTravelIncom(1), luk, i == 1, mGamePlayer.IsVip());

            mTempItem.TextDiamondCost.text = GameConstUtils.num_diamond_child_travel_cost.ToString();

            // A zero for either income blocks starting on this row.
            mCanTravel = !(exp == 0 || potential == 0);
            // The active row shows the income locked in when the trip began, not the current
            // estimate.
            if (travelItemIndex == i)
            {
                mTempItem.TextExp.text = string.Format("经验：{0}/分钟", mChildAccessor.TravelIncomeExp);
                mTempItem.TextPotential.text = string.Format("潜能：{0}/分钟", mChildAccessor.TravelIncomPotential);
            }
            else
            {
                mTempItem.TextExp.text = string.Format("经验：{0}/分钟", exp);
                mTempItem.TextPotential.text = string.Format("潜能：{0}/分钟", potential);
            }

            // Only the diamond row shows the cost and icon; the free row shows TextNull in their
            // place.
            mTempItem.TextNull.gameObject.SetActive(i != 1);
            mTempItem.TextDiamondCost.gameObject.SetActive(i == 1);
            mTempItem.IconDiamond.gameObject.SetActive(i == 1);

            // Every row is reset to idle here. The active row's timers are switched on afterwards
            // by the blocks below and by FreshTravelItem.
            mTempItem.RemainTime.SetActive(false);
            mTempItem.TravelStart.SetActive(true);

            mTempItem.BtnStart.gameObject.SetActive(true);
            mTempItem.BtnFinish.gameObject.SetActive(false);

            mTempItem.FinishTime.SetActive(false);

            // While a trip runs, every other row's start button is disabled and greyed. With no
            // trip (index -1), all rows stay enabled.
            if (travelItemIndex != -1 && i != travelItemIndex)
            {
                mTempItem.BtnStart.enabled = false;
                mTempItem.BtnStart.TextBtn.color = TUtility.Color_Btn_Disable;
            }
            else
            {
                mTempItem.BtnStart.enabled = true;
                mTempItem.BtnStart.TextBtn.color = Color.white;
            }
            // Applied after the branch above, so zero income overrides an enabled button.
            if (!mCanTravel)
            {
                mTempItem.BtnStart.enabled = false;
                mTempItem.BtnStart.TextBtn.color = TUtility.Color_Btn_Disable;
            }

            // Copies the loop index so each click handler keeps its own row number.
            int tempidx = i;
            UIExtend.SetOnAduioClick(mTempItem.BtnStart, () => { BtnEvt_StartTravel(tempidx); });
            UIExtend.SetOnAduioClick(mTempItem.BtnFinish, () => { BtnEvt_FinishTravel(); });
        }

        // Both checks only ever reveal the finish button. Hiding it while time remains is left to
        // FreshTravelItem, which runs next.
        if (mTravelStartTime > 0)
        {
            // For example, start 1,000,000, duration 7,200,000 and now 9,000,000 give -800,000, so
            // the full duration has passed.
            remainTime = mTravelStartTime + GameConstUtils.num_time_child_travel_cost - AppTimer.CurTimeStampMsSecond;
            if (remainTime <= 0)
            {
                mCurTravelItem.RemainTime.SetActive(false);
                mCurTravelItem.TravelStart.SetActive(false);
                mCurTravelItem.BtnFinish.gameObject.SetActive(true);
            }

            finishTime = mTravelStartTime + GameConstUtils.time_child_travel_can_finish - AppTimer.CurTimeStampMsSecond;
            if (finishTime <= 0)
            {
                mCurTravelItem.FinishTime.SetActive(false);
                mCurTravelItem.TravelStart.SetActive(false);
                mCurTravelItem.BtnFinish.gameObject.SetActive(true);
            }
        }
        // FreshTravelItem sets the active row's countdowns, and FreshBadge then marks the finish
        // button if the full duration has passed.
        FreshTravelItem();
        FreshBadge();
    }

    /// <summary>
    /// Index 1 first checks the diamond balance and asks the player to accept the cost. Both paths
    /// then go through EnsureStart's second confirmation.
    /// </summary>
    public void BtnEvt_StartTravel(int index)
    {
        if (index == 1)
        {
            if (PlayerPrefsBridge.Instance.PlayerData.Diamond < GameConstUtils.num_diamond_child_travel_cost)
            {
                UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("仙玉不足", Color.black);
                return;
            }
            UIRootMgr.Instance.MessageBox.ShowInfo_HaveCancel(string.Format("是否花费{0}仙玉开始盟友探险?", GameConstUtils.num_diamond_child_travel_cost)
                , () => { EnsureStart(true); });
        }
        else
        {
            EnsureStart(false);
        }
    }

    /// <summary>
    /// Only accepting this prompt sends the start request.
    /// </summary>
    void EnsureStart(bool useDiamond)
    {
        UIRootMgr.Instance.MessageBox.ShowInfo_HaveCancel(string.Format("开始探险后收益不会变化，是否开始探险?", GameConstUtils.num_diamond_child_travel_cost
           ), () => { CallBack_StartTravel(useDiamond); });
    }

    void CallBack_StartTravel(bool useDiamond)
    {
        // The loading state stays on until S2C_StartChildTravel clears it.
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_StartChildTravel(useDiamond));
    }

    public void BtnEvt_FinishTravel()
    {
        // Finishing before the full duration asks the player to confirm an early end. Otherwise it
        // goes straight to the capacity check in Ensure_finish.
        long countTime = mTravelStartTime + GameConstUtils.num_time_child_travel_cost - AppTimer.CurTimeStampMsSecond;
        if (countTime > 0L)
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_HaveCancel("是否提前结束探险？", Ensure_finish);
        }
        else
        {
            Ensure_finish();
        }
    }

    void CallBack_FinishTravel()
    {
        // The loading state is cleared in S2C_FinishChildTravel.
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_FinishChildTravel());
    }

    void Ensure_finish()
    {
        string others = string.Empty;
        GamePlayer data = PlayerPrefsBridge.Instance.PlayerData;
        // Experience counts as full at twice the current level's requirement; a level needing 500
        // is full at 1,000 or more.
        if (data.CurLevelExp >= HeroLevelUp.GetCurLevelExp(data.Level) * 2)
        {
            others = "经验";
        }
        if (data.Potential >= GameConstUtils.max_potential)
        {
            // Builds one label naming experience, potential or both, so a single prompt covers
            // both caps.
            others = others == string.Empty ? "潜能" : "经验、潜能";
        }

        // With nothing full, the request goes out directly. Otherwise the player must accept the
        // prompt first.
        if (others == string.Empty)
        {
            CallBack_FinishTravel();
        }
        else
        {
            others = string.Format("{0}已满，是否继续领取？", others);
            UIRootMgr.Instance.MessageBox.ShowInfo_HaveCancel(others, CallBack_FinishTravel);
        }
    }

    public void S2C_StartChildTravel(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        NetPacket.S2C_StartChildTravel vNetData = MessageBridge.Instance.S2C_StartChildTravel(ios);
        // Rebuilds every row from the accessor so the new trip's row shows as active.
        Init();
    }

    public void S2C_FinishChildTravel(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        NetPacket.S2C_FinishChildTravel vNetData = MessageBridge.Instance.S2C_FinishChildTravel(ios);
        // Each gain is added to the lobby tips and shown as a system message. When the stat is
        // already capped, two messages replace the single one, both using the amount from the
        // reply.
        string str = string.Format("获得 经验×{0}", vNetData.Exp);

        LobbySceneMainUIMgr.Instance.AppendLobbyTips(str);

        // Same full-experience rule as Ensure_finish: twice the current level's requirement.
        if (PlayerPrefsBridge.Instance.PlayerData.CurLevelExp >= HeroLevelUp.GetCurLevelExp(PlayerPrefsBridge.Instance.PlayerData.Level) * 2)
        {
            LobbySceneMainUIMgr.Instance.ShowSystemMsg("经验已满，无法继续获得", LobbyUIMsgType.System);
            LobbySceneMainUIMgr.Instance.ShowSystemMsg(string.Format("实际获得 经验×{0}", vNetData.Exp), LobbyUIMsgType.System);
        }
        else
        {
            LobbySceneMainUIMgr.Instance.ShowSystemMsg(str, LobbyUIMsgType.System);
        }

        str = string.Format("获得 潜能×{0}", vNetData.Potential);

        LobbySceneMainUIMgr.Instance.AppendLobbyTips(str);

        if (PlayerPrefsBridge.Instance.PlayerData.Potential >= GameConstUtils.max_potential)
        {
            LobbySceneMainUIMgr.Instance.ShowSystemMsg("潜能已满，无法继续获得", LobbyUIMsgType.System);
            LobbySceneMainUIMgr.Instance.ShowSystemMsg(string.Format("实际获得 潜能×{0}", vNetData.Potential), LobbyUIMsgType.System);
        }
        else
        {
            LobbySceneMainUIMgr.Instance.ShowSystemMsg(str, LobbyUIMsgType.System);
        }

        // Refreshes badges in open windows, then rebuilds this panel so the finished row returns
        // to idle.
        UIRootMgr.Instance.FreshBadgeInOpenWindow();
        Init();
    }

    private void FreshTravelItem()
    {
        // Runs only with an active row and time still left at the last check.
        if (null != mCurTravelItem && remainTime > 0)
        {
            remainTime = mTravelStartTime + GameConstUtils.num_time_child_travel_cost - AppTimer.CurTimeStampMsSecond;
            if (remainTime > 0)
            {
                mCurTravelItem.RemainTime.SetActive(true);
                mCurTravelItem.TravelStart.SetActive(false);
                mCurTravelItem.BtnFinish.gameObject.SetActive(false);
                mCurTravelItem.TextTime.text = TUtility.TimeSecondsToDayStr_LCD(remainTime.ToInt_1000());
            }
            else
            {
                mCurTravelItem.RemainTime.SetActive(false);
                mCurTravelItem.TravelStart.SetActive(false);
                mCurTravelItem.BtnFinish.gameObject.SetActive(true);
            }

            // This block always sets BtnFinish last, so the button's final visibility follows
            // finishTime alone. For example, remainTime 0 with finishTime 60,000 leaves the button
            // hidden.
            finishTime = mTravelStartTime + GameConstUtils.time_child_travel_can_finish- AppTimer.CurTimeStampMsSecond;
            if (finishTime > 0)
            {
                mCurTravelItem.FinishTime.SetActive(true);
                mCurTravelItem.BtnFinish.gameObject.SetActive(false);
                mCurTravelItem.TextFinishTime.text = TUtility.TimeSecondsToDayStr_LCD(finishTime.ToInt_1000());
            }
            else
            {
                mCurTravelItem.FinishTime.SetActive(false);
                mCurTravelItem.BtnFinish.gameObject.SetActive(true);
            }
        }
    }

    public void FreshBadge()
    {
        // Clears the badge on the active finish button, then restores it only once the full
        // duration has passed. With no active trip, nothing changes.
        if (mCurTravelItem != null && mCurTravelItem.BtnFinish != null)
        {
            BadgeTips.SetBadgeViewFalse(mCurTravelItem.BtnFinish.transform);

            if (mTravelStartTime + GameConstUtils.num_time_child_travel_cost - AppTimer.CurTimeStampMsSecond <= 0)
            {
                BadgeTips.SetBadgeView(mCurTravelItem.BtnFinish.transform, -15, -25);
            }
        }
    }

    void Update()
    {
        // Refreshes the countdown on every 30th frame rather than every frame.
        if (Time.frameCount % 30 == 0)
        {
            FreshTravelItem();
        }
    }
}
