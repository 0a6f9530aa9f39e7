/*
 * Shows the race's reward stage: the player's final result, four reward rows with claim buttons,
 * and the champion's sect and name. OpenWindow builds the view once, opens it, registers the
 * reward reply handler, fills the rows, and then initialises the bottom panel. A claim click shows
 * loading and sends the row index. The reply clears loading, shows the dropped goods, and reruns
 * Init so the buttons reflect the claim.
 */
using UnityEngine;
using UnityEngine.UI;

public class Window_AvatarRaceReward : WindowBase
{
    private ViewObj mViewObj;
    private Panel_AvatarBtn mPanelBottom;

    public void OpenWindow()
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }

        if (mPanelBottom == null)
        {
            mPanelBottom = mViewObj.Panel_Bottom.CheckAddComponent<Panel_AvatarBtn>();
        }

        OpenWin();
        RegisterNetCodeHandler(NetCode_S.GetAvatarRaceReward, S2C_GetAvatarRaceReward);
        Init();
        mPanelBottom.Init();
    }

    private void Init()
    {
        mViewObj.BtnExit.SetOnAduioClick(CloseWindow);
        AvatarAccessor mAccessor = PlayerPrefsBridge.Instance.AvatarAccessor;
        mViewObj.BtnTab0.TextBtn.text = AvatarAccessor.GetStageName(mAccessor.RaceStage);
        // The order matters: a negative grade means not qualified, and the champion flag is
        // checked before the grade is described.
        if (mAccessor.MyRaceGrade < 0)
        {
            mViewObj.TextMyGrade.text = "我的成绩：未入围";
        }
        else if (mAccessor.IsSelfChampion)
        {
            mViewObj.TextMyGrade.text = "我的成绩：冠军";
        }
        else
        {
            mViewObj.TextMyGrade.text = string.Format("我的成绩：{0}", GradeDesc(mAccessor.MyRaceGrade));
        }

        var mList = mViewObj.awardItemList;
        AwardItem mItem;
        // The row index i is used for the title, the reward amount, the claimed and claimable
        // checks, and the request sent on click. Claimed is tested first, so a claimed row stays
        // disabled.
        for (int i = 0, imax = mList.Count; i < imax; ++i)
        {
            mItem = mList[i];
            mItem.TextTitle.text = AwardDesc(i);
            mItem.TextDiamond.text = string.Format("{0}仙玉", GameConstUtils.arry_avatar_race_reward[i]);

            if (mAccessor.IsGotReward(i))
            {
                mItem.BtnGetAward.enabled = false;
                mItem.BtnGetAward.TextBtn.text = "已领取";
                mItem.BtnGetAward.TextBtn.color = TUtility.Color_Btn_Disable;
            }
            else if (mAccessor.IsCanGetReward(i))
            {
                mItem.BtnGetAward.enabled = true;
                mItem.BtnGetAward.TextBtn.text = "领取奖励";
                mItem.BtnGetAward.TextBtn.color = Color.white;
                // Copies i because a for-loop variable is shared by all closures. Without the
                // copy, every button would send the final value of i, which is imax.
                int tempIndex = i;
                mItem.BtnGetAward.SetOnAduioClick(() => { BtnEvt_GetAward(tempIndex); });
            }
            else
            {
                mItem.BtnGetAward.enabled = false;
                mItem.BtnGetAward.TextBtn.text = "领取奖励";
                mItem.BtnGetAward.TextBtn.color = TUtility.Color_Btn_Disable;
            }
        }

        // An empty champion name shows an error text instead of the sect and name.
        if (mAccessor.ChampionName != string.Empty)
        {
            mViewObj.TextChampionName.text = string.Format("{0}    {1}", Sect.GetSectName(mAccessor.ChampionSect), mAccessor.ChampionName);
        }
        else
        {
            mViewObj.TextChampionName.text = "获取冠军信息异常";
        }
    }

    private void CloseWindow()
    {
        base.CloseWindow();
        UIRootMgr.Instance.OpenWindow<WindowBig_Activity>(WinName.WindowBig_Activity).OpenWindow(WindowBig_Activity.ChildTab.DailyActivity);
    }

    /// <summary>
    /// Maps row indices 0 to 3 to their reward titles; any other index gives an empty string.
    /// </summary>
    private string AwardDesc(int index)
    {
        switch (index)
        {
            case 0:
                return "培养奖励";
            case 1:
                return "入围奖励";
            case 2:
                return "八强奖励";
            case 3:
                return "冠军奖励";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Grades up to 3 read as qualified, 4 to 6 as top eight, and anything higher as none; for
    /// example, grade 5 gives top eight. Negative grades are handled by the caller before this is
    /// reached.
    /// </summary>
    private string GradeDesc(int grade)
    {
        if (grade <= 3)
        {
            return "入围";
        }
        else if (grade <= 6)
        {
            return "八强";
        }
        else
        {
            return "无";
        }
    }

    /// <summary>
    /// The reply handler registered in OpenWindow clears the loading flag set here.
    /// </summary>
    public void BtnEvt_GetAward(int index)
    {
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_GetAvatarRaceReward(index));
    }

    private void S2C_GetAvatarRaceReward(System.IO.BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        var nowPack = MessageBridge.Instance.S2C_GetAvatarRaceReward(ios);
        LobbySceneMainUIMgr.Instance.ShowDropInfo(nowPack.GoodsList, string.Empty);
        // Init recomputes every row from AvatarAccessor, so the claimed row turns disabled.
        Init();
    }

    public class ViewObj
    {
        public Button BtnExit;
        public TextButton BtnTab0;
        public Text TextMyGrade;
        public GameObject Part_ItemAvatarRaceReward0;
        public GameObject Part_ItemAvatarRaceReward1;
        public GameObject Part_ItemAvatarRaceReward2;
        public GameObject Part_ItemAvatarRaceReward3;
        public GameObject Panel_Bottom;
        public System.Collections.Generic.List<AwardItem> awardItemList;
        public Text TextChampionName;

        public ViewObj(UIViewBase view)
        {
            BtnExit = view.GetCommon<Button>("BtnExit");
            BtnTab0 = view.GetCommon<TextButton>("BtnTab0");
            TextMyGrade = view.GetCommon<Text>("TextMyGrade");
            Part_ItemAvatarRaceReward0 = view.GetCommon<GameObject>("Part_ItemAvatarRaceReward0");
            Part_ItemAvatarRaceReward1 = view.GetCommon<GameObject>("Part_ItemAvatarRaceReward1");
            Part_ItemAvatarRaceReward2 = view.GetCommon<GameObject>("Part_ItemAvatarRaceReward2");
            Part_ItemAvatarRaceReward3 = view.GetCommon<GameObject>("Part_ItemAvatarRaceReward3");
            Panel_Bottom = view.GetCommon<GameObject>("Panel_Bottom");
            TextChampionName = view.GetCommon<Text>("TextChampionName");
            // The list order follows parts 0 to 3, so a list position is the same reward index
            // used by the accessor and the server request.
            awardItemList = new System.Collections.Generic.List<AwardItem>();
            awardItemList.Add(new AwardItem(Part_ItemAvatarRaceReward0.GetComponent<UIViewBase>()));
            awardItemList.Add(new AwardItem(Part_ItemAvatarRaceReward1.GetComponent<UIViewBase>()));
            awardItemList.Add(new AwardItem(Part_ItemAvatarRaceReward2.GetComponent<UIViewBase>()));
            awardItemList.Add(new AwardItem(Part_ItemAvatarRaceReward3.GetComponent<UIViewBase>()));
        }
    }

    public class AwardItem
    {
        public Text TextTitle;
        public Text TextDiamond;
        public TextButton BtnGetAward;

        public AwardItem(UIViewBase view)
        {
            TextTitle = view.GetCommon<Text>("TextTitle");
            TextDiamond = view.GetCommon<Text>("TextDiamond");
            BtnGetAward = view.GetCommon<TextButton>("BtnGetAward");
        }
    }
}
