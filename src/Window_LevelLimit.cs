/*
 * Fills a window describing the cultivation rank cap from the stored cap state in
 * PlayerPrefsBridge's LevelLimitAccessor and the LevelLimit and HeroLevelUp config tables.
 * OpenWindow calls OpenWin, binds the widgets once, then runs Init, so the texts are rebuilt from
 * the current time on every open. A CancelLimitTime of -1 overrides the condition and time texts
 * chosen earlier.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 境界限制管理
/// </summary> 
public class Window_LevelLimit : WindowBase
{
    private ViewObj mViewObj;

    public Window_LevelLimit() : base()
    {

    }

    public void OpenWindow()
    {
        OpenWin();
        // ViewObj is built once and reused; mViewBase is read only after OpenWin.
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }
        Init();
    }

    private void Init()
    {
        UIExtend.SetOnAduioClick(mViewObj.BtnExit, () =>
        {
            CloseWindow();
        });
        LevelLimitAccessor accessor = PlayerPrefsBridge.Instance.LevelLimitAccessor;
        LevelLimit levelLimit = LevelLimit.LevelLimitFetcher.GetLevelLimitByCopy(accessor.LimitIdx);
        // With no cap config only the level text is set; the other five fields keep whatever they
        // showed before.
        if (levelLimit == null)
        {
            mViewObj.TextLimitLevel.text = "当前境界上限：无";
            return;
        }
        HeroLevelUp curLevel = HeroLevelUp.LevelUpFetcher.GetLevelUpByCopy(levelLimit.Level);
        HeroLevelUp openLevel = HeroLevelUp.LevelUpFetcher.GetLevelUpByCopy(levelLimit.OpenLevel);
        mViewObj.TextLimitLevel.text = string.Format("当前境界上限：{0}（{1}级）", curLevel.Name, levelLimit.Level);
        if (accessor.IsLimitStart)
        {
            mViewObj.TextCondition.text = string.Format("解禁启动条件：1名修士达到{0}（{1}级）", openLevel.Name, openLevel.Level);
            // Clamped so a passed deadline shows the smallest value instead of a negative one.
            long leftTime = System.Math.Max(0, accessor.CancelLimitTime - AppTimer.CurTimeStampMsSecond);
            int day = leftTime.ToInt_1000() / 60 / 60 / 24;
            if (day <= 0)
            {
                // Every value rounds up: 7200 gives 7200/60/60 = 2, %24 = 2, plus 1 = 3 hours; an
                // exact hour still adds one, and 0 shows 1 hour.
                long hour = leftTime.ToInt_1000() / 60 / 60 % 24 + 1; //不够一天部分
                mViewObj.TextLimitTime.text = string.Format("解禁剩余时间：{0}小时", hour);
            }
            else
            {
                // Rounds up to the next day: 90000 gives 90000/60/60/24 = 1, shown as 2 days.
                mViewObj.TextLimitTime.text = string.Format("解禁剩余时间：{0}天", day+1); //不够一天部分
            }
        }
        else
        {
            mViewObj.TextCondition.text = string.Format("解禁启动条件：1名修士达到{0}（{1}级）", openLevel.Name, openLevel.Level);
            mViewObj.TextLimitTime.text = "解禁剩余时间：未开启";
        }

        // This runs after the IsLimitStart branches on purpose, so a -1 overwrites the condition
        // and time texts they set.
        if (accessor.CancelLimitTime == -1)
        {
            mViewObj.TextCondition.text = "解禁启动条件：未开启";
            mViewObj.TextLimitTime.text = "解禁剩余时间：未开启";
            mViewObj.TextRoleNum.text = string.Empty;
            mViewObj.TextDecTime.text = string.Empty;
        }
        else
        {
            mViewObj.TextRoleNum.text = string.Format("　　达到{0}（{1}级）的修士将自动参与解禁行动，当前已有{2}位修士参与。", openLevel.Name, openLevel.Level, accessor.LimitRoleNum);
            // DescTime is shown as fractional hours, while MinTime is shown as whole days with any
            // remainder truncated.
            mViewObj.TextDecTime.text = string.Format("　　每位参与解禁行动的修士可以减少解禁剩余时间{0}小时，最多将解禁剩余时间减少至{1}天。", levelLimit.DescTime.ToFloat_1000() / 60f / 60f, levelLimit.MinTime.ToInt_1000() / 60 / 60 / 24);
        }
    }
    public override void CloseWindow(CloseActionType actionType = CloseActionType.None)
    {
        base.CloseWindow(actionType);
    }

    public class ViewObj
    {
        public Text TextLimitTime;
        public Text TextLimitLevel;
        public Button BtnExit;
        public Text TextRoleNum;
        public Text TextDecTime;
        public Text TextCondition;
        /// <summary>
        /// Each widget is looked up by name, so these strings must match the names registered on
        /// the view.
        /// </summary>
        public ViewObj(UIViewBase view)
        {
            TextLimitTime = view.GetCommon<Text>("TextLimitTime");
            TextLimitLevel = view.GetCommon<Text>("TextLimitLevel");
            BtnExit = view.GetCommon<Button>("BtnExit");
            TextRoleNum = view.GetCommon<Text>("TextRoleNum");
            TextDecTime = view.GetCommon<Text>("TextDecTime");
            TextCondition = view.GetCommon<Text>("TextCondition");
        }
    }
}
