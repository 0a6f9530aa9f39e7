/*
 * Shows the weekly sect-point contest: a bar for each of six sects, the player's remaining
 * entries, a countdown to the activity's start or end, and a reward button. OpenWindow hides the
 * object. When the stored refresh time has passed, it asks the server for sect points and waits
 * for S2C_PullInfo before opening; otherwise it opens at once, and either way Init then Fresh run.
 * Activity timing is measured in milliseconds from the start of the current week against
 * configured start and end offsets, and Update redraws the countdown every 30th frame. Claiming a
 * reward sends a request whose reply shows the dropped goods and redraws through Fresh.
 */
using System.Collections.Generic;

public class Window_PVPResMapInfo : WindowBase
{
    private ViewObj mViewObj;
    /// <summary>
    /// Score rows, one per sect; the list is passed to AddMonoInstantiate and replaced by its
    /// result on each Fresh.
    /// </summary>
    private List<NumScrollTool> mMapItemList = new List<NumScrollTool>();

    public Window_PVPResMapInfo():base()
    {

    }

    public class ViewObj
    {
        public UnityEngine.GameObject Part_PVPResSectPoint;
        public UnityEngine.Transform ItemRoot;
        public UnityEngine.UI.Text TextDesc;
        public UnityEngine.UI.Text TextEnterNum;
        public UnityEngine.UI.Text TextActivityTime;
        public TextButton TBtnReward;

        public ViewObj(UIViewBase view)
        {
            // The lookup stops early once Part_PVPResSectPoint is already set.
            if (Part_PVPResSectPoint != null)
            {
                return;
            }
            Part_PVPResSectPoint = view.GetCommon<UnityEngine.GameObject>("Part_PVPResSectPoint");
            ItemRoot = view.GetCommon<UnityEngine.Transform>("ItemRoot");
            TextDesc = view.GetCommon<UnityEngine.UI.Text>("TextDesc");
            TextEnterNum = view.GetCommon<UnityEngine.UI.Text>("TextEnterNum");
            TextActivityTime = view.GetCommon<UnityEngine.UI.Text>("TextActivityTime");
            TBtnReward = view.GetCommon<TextButton>("TBtnReward");
        }
    }

    public class ResMapItemObj : ItemIndexObj
    {
        public UnityEngine.UI.Text TextOpenDemand;
        public UnityEngine.UI.Button BtnEnter;
        public UnityEngine.UI.Text TextSiteName;
        public UnityEngine.UI.Text TextDesc;
        public int MapId;

        /// <summary>
        /// base.Init runs on every call; the widget lookup after it happens only while TextSiteName
        /// is still null.
        /// </summary>
        public override void Init(UIViewBase view)
        {
            base.Init(view);
            if (TextSiteName != null)
            {
                return;
            }
            TextSiteName = view.GetCommon<UnityEngine.UI.Text>("TextSiteName");
            TextDesc = view.GetCommon<UnityEngine.UI.Text>("TextDesc");
            TextOpenDemand = view.GetCommon<UnityEngine.UI.Text>("TextOpenDemand");
            BtnEnter = view.GetCommon<UnityEngine.UI.Button>("BtnEnter");
        }
    }

    public void OpenWindow()
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }
        // The object stays hidden until OpenWin runs, either below or in S2C_PullInfo after the
        // server replies.
        gameObject.SetActive(false);
        // When NextPVPResSectFreshTime is already in the past, the window waits for a PullInfo
        // reply before opening, with the loading flag on; otherwise it opens from the stored data.
        if (PlayerPrefsBridge.Instance.ActivityData.NextPVPResSectFreshTime < AppTimer.CurTimeStampMsSecond)
        {
            GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, new ServPacketHander(S2C_PullInfo));
            GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PullInfo(PullInfoType.PVPResMapSectPoint));
            UIRootMgr.Instance.IsLoading = true;
        }
        else
        {
            OpenWin();
            Init();
            Fresh();
        }
    }

    /// <summary>
    /// The handler opens and fills the window, reads the reply, clears the loading flag and
    /// unregisters itself, so later PullInfo packets do not reach it.
    /// </summary>
    public void S2C_PullInfo(System.IO.BinaryReader ios)
    {
        OpenWin();
        Init();
        Fresh();
        var msg = MessageBridge.Instance.S2C_PullInfo(ios);
        UIRootMgr.Instance.IsLoading = false;
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, null);
    }

    private void Init()
    {
        // Remaining entries are the configured maximum minus the count used; for example, a
        // maximum of 3 with 1 used shows 2.
        mViewObj.TextEnterNum.text = LobbyDialogue.GetDescStr("desc_pvp_res_map_enter_num", (GameConstUtils.num_pvp_res_map_enter - PlayerPrefsBridge.Instance.ActivityData.pvpResMapNum).ToString());

        UIExtend.SetOnAduioClick(mViewObj.TBtnReward, BtnEvt_Reward);
    }

    /// <summary>
    /// Returns true only strictly between the start and end offsets; a configured start of -1 makes
    /// it report false at all times.
    /// </summary>
    public static bool IsInActivityTime()
    {
        if (GameConstUtils.time_pvp_res_map_start == -1)
        {
            return false;
        }
        long timeWeekBegin = TUtility.GetCurrWeekOfDay(AppTimer.CurTimeStampMsSecond, 1);//每周一0点为起始时间
        // How far the current moment is into the week, in milliseconds.
        long msCurrWeek = AppTimer.CurTimeStampMsSecond - timeWeekBegin;
        if (msCurrWeek > GameConstUtils.time_pvp_res_map_start && msCurrWeek < GameConstUtils.time_pvp_res_map_end)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Returns milliseconds until the next change: until the end while inside the activity,
    /// otherwise until the next start.
    /// </summary>
    public static long GetActivityNextTime()  
    {
        long timeWeekBegin = TUtility.GetCurrWeekOfDay(AppTimer.CurTimeStampMsSecond, 1);//每周一0点为起始时间
        long msCurrWeek = AppTimer.CurTimeStampMsSecond - timeWeekBegin;
        if (IsInActivityTime())
        {
            //next是结束
            return GameConstUtils.time_pvp_res_map_end - msCurrWeek;
        }
        else
        {
            if (msCurrWeek > GameConstUtils.time_pvp_res_map_end)
            {
                // After this week's end, the next start falls in the following week, and 604800000
                // ms is one week. For example, with the start at 86,400,000 (one day) and now at
                // 259,200,000 (three days), the result is 604,800,000 − 259,200,000 + 86,400,000 =
                // 432,000,000 ms, or five days.
                return 604800000L - msCurrWeek + GameConstUtils.time_pvp_res_map_start;
            }
            else
            {
                return GameConstUtils.time_pvp_res_map_start - msCurrWeek;
            }
        }
    }

    private void Update()
    {
        // The countdown text is refreshed on every 30th frame rather than on every frame.
        if (UnityEngine.Time.frameCount % 30 == 0)
        {
            // The remaining time is truncated to whole seconds before formatting.
            long timeSec = GetActivityNextTime() / 1000;
            if (IsInActivityTime())
            {
                //显示剩余时间
                if (!mViewObj.TextEnterNum.gameObject.activeSelf)
                {
                    mViewObj.TextEnterNum.gameObject.SetActive(true);
                }
                mViewObj.TextActivityTime.text = string.Format("离活动结束还剩{0}", timeSec.GetStringTime());
            }
            else
            {
                //显示下次活动时间
                if (mViewObj.TextEnterNum.gameObject.activeSelf)
                {
                    mViewObj.TextEnterNum.gameObject.SetActive(false);
                }
                mViewObj.TextActivityTime.text = string.Format("离下次活动开始还剩{0}", timeSec.GetStringTime());
            }
        }
    }

    private void Fresh()
    {
        int len = 6;
        mMapItemList = TAppUtility.Instance.AddMonoInstantiate<NumScrollTool>(mMapItemList,
                                                                     mViewObj.Part_PVPResSectPoint,
                                                                     mViewObj.ItemRoot,
                                                                     len,
                                                                     true);
        for (int i = 0; i < len; ++i)
        {
            // A sect with no stored point value, because the list is shorter than six, is drawn
            // with one point.
            int currPoint = PlayerPrefsBridge.Instance.ActivityData.pvpResSectPoint.Count > i ? PlayerPrefsBridge.Instance.ActivityData.pvpResSectPoint[i] : 1;
            // The share is points over the configured start points, and the bar gets half of it.
            // For example, points equal to the start give a percent of 1, a bar value of 0.5 and
            // the label 100.00%. Sect types start at 1, so row i shows sect i + 1.
            float percent = (float)currPoint / (float)GameConstUtils.num_pvp_res_map_start_point;
            mMapItemList[i].Fresh(percent / 2f, string.Format("{0}%", (100f * percent).ToString("f2")), ((Sect.SectType)(i + 1)).GetSectName());
        }

        if(IsInActivityTime())
        {
            mViewObj.TextDesc.text = LobbyDialogue.GetDescStr("desc_pvp_res_map_opening");
        }
        else
        {
            mViewObj.TextDesc.text = LobbyDialogue.GetDescStr("desc_pvp_res_map_no_open");
        }
        // Session 0 labels the button as not opened. During the activity it cannot claim.
        // Afterwards the label depends on whether the rewarded session equals the current session.
        if (PlayerPrefsBridge.Instance.ActivityData.pvpResMapSession == 0)
        {
            mViewObj.TBtnReward.TextBtn.text = "未开启";
        }
        else if (!IsInActivityTime())
        {
            if (PlayerPrefsBridge.Instance.ActivityData.pvpResMapRewardSession == PlayerPrefsBridge.Instance.ActivityData.pvpResMapSession)
            {
                mViewObj.TBtnReward.TextBtn.text = "已领取";
            }
            else
            {
                mViewObj.TBtnReward.TextBtn.text = "领奖";
            }
        }
        else
        {
            mViewObj.TBtnReward.TextBtn.text = "无法领奖";
        }
    }

    private void BtnEvt_Reward()
    {
        // Each guard shows its message and returns only when its condition holds and ShowStatus
        // returns true, because && evaluates ShowStatus only after the condition is true. The
        // checks follow the same order as the labels set in Fresh.
        if (PlayerPrefsBridge.Instance.ActivityData.pvpResMapSession == 0
            && UIRootMgr.Instance.MessageBox.ShowStatus("活动尚未开启", null))
        {
            return;
        }
        if (IsInActivityTime()
            && UIRootMgr.Instance.MessageBox.ShowStatus("活动尚未结束，请结束后再来领取奖励", null))
        {
            return;
        }
        if (PlayerPrefsBridge.Instance.ActivityData.pvpResMapRewardSession == PlayerPrefsBridge.Instance.ActivityData.pvpResMapSession
            && UIRootMgr.Instance.MessageBox.ShowStatus("你已经领取过奖励", null))
        {
            return;
        }
        // The reply handler is registered before the request is sent, and the loading flag stays
        // on until the reply arrives.
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PVPResMapSectReward, new ServPacketHander(S2C_PVPResMapSectReward));
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PVPResMapSectReward());
        UIRootMgr.Instance.IsLoading = true;
    }

    public void S2C_PVPResMapSectReward(System.IO.BinaryReader ios)
    {
        var msg = MessageBridge.Instance.S2C_PVPResMapSectReward(ios);
        LobbySceneMainUIMgr.Instance.ShowDropInfo(msg.GoodsList, "你获得了圣地争夺战门派奖励");
        UIRootMgr.Instance.IsLoading = false;
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PVPResMapSectReward, null);
        // Fresh runs after the goods are shown, so the button label is recomputed from the current
        // activity data.
        Fresh();
    }

    public void CloseWin()
    {
        CloseWindow();
    }
}
