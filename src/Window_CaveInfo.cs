/*
 * Shows the meditation gains of the player's current cave level and whether the next level can be
 * opened. Init reads the cave data for the current level and puts the button in one of three
 * states: top level reached, player level high enough, or too low with the needed level shown.
 * FreshBadge marks the button when the player data reports a level-up is possible. Pressing the
 * button checks the level again before opening the cave level-up window.
 */
using UnityEngine;
using UnityEngine.UI;

public class Window_CaveInfo : WindowBase
{
    /// <summary>
    /// Holds the widgets of the window, each looked up by name in the view; OpenWindow builds it
    /// once.
    /// </summary>
    public class ViewObj
    {
        public Text TextCaveProfitBaseExp;
        public Text TextCaveProfitBasePoten;
        public Text TextCaveProfitExp;
        public Text TextCaveProfitPoten;
        public Text TextCaveProfitSucessPro;
        public Button BtnLvUpOpen;
        public Text TextNeedLevel;
        public Text TextBtnLvUpOpen;
        public ViewObj(UIViewBase view)
        {
            if (null == TextCaveProfitBaseExp)
            {
                TextCaveProfitBaseExp = view.GetCommon<Text>("TextCaveProfitBaseExp");
            }
            if (null == TextCaveProfitBasePoten)
            {
                TextCaveProfitBasePoten = view.GetCommon<Text>("TextCaveProfitBasePoten");
            }
            if (null == TextCaveProfitExp)
            {
                TextCaveProfitExp = view.GetCommon<Text>("TextCaveProfitExp");
            }
            if (null == TextCaveProfitPoten)
            {
                TextCaveProfitPoten = view.GetCommon<Text>("TextCaveProfitPoten");
            }
            if (null == BtnLvUpOpen)
            {
                BtnLvUpOpen = view.GetCommon<Button>("BtnLvUpOpen");
            }
            if (null == TextCaveProfitSucessPro)
            {
                TextCaveProfitSucessPro = view.GetCommon<Text>("TextCaveProfitSucessPro");
            }
            if (null == TextNeedLevel)
            {
                TextNeedLevel = view.GetCommon<Text>("TextNeedLevel");
            }
            TextBtnLvUpOpen = view.GetCommon<Text>("TextBtnLvUpOpen");
        }
    }
    private ViewObj mViewObj;
    public void OpenWindow()
    {
        if (null == mViewObj)
        {
            mViewObj = new ViewObj(mViewBase);
        }

        base.OpenWin();

        Init();
        FreshBadge();
    }
    void Init()
    {
        GamePlayer player = PlayerPrefsBridge.Instance.PlayerData;
        // A cave level below 1 is read as level 1, so the lookup never asks for level 0 or lower.
        int caveLevel = Mathf.Max(1, player.CaveLevel);
        var caveData = Cave.CaveFetcher.GetCaveByCopy(caveLevel);
        mViewObj.TextCaveProfitBaseExp.text = string.Format("打坐基础经验+{0}", caveData.BaseExp);
        mViewObj.TextCaveProfitBasePoten.text = string.Format("打坐基础潜能+{0}", caveData.BasePotential);
        mViewObj.TextCaveProfitExp.text = string.Format("打坐经验加成:+{0}%", caveData.PercentExp.ToFloat_100());
        mViewObj.TextCaveProfitPoten.text = string.Format("打坐潜能加成:+{0}%", caveData.PercentPotential.ToFloat_100());
        mViewObj.TextCaveProfitSucessPro.text = string.Format("突破成功率:+{0}%", caveData.RetreatProp.ToFloat_100());

        bool isMaxLevel = caveLevel == Cave.MaxCaveLevel;
        Cave calevDataNext = null;
        if (!isMaxLevel)
        {
            calevDataNext = Cave.CaveFetcher.GetCaveByCopy(caveLevel + 1);
        }
        // The top-level case is checked first, so a maxed cave stays disabled whatever the
        // player's level.
        if (isMaxLevel)
        {//已经满级
            mViewObj.BtnLvUpOpen.enabled = false;
            mViewObj.TextBtnLvUpOpen.color = TUtility.Color_Btn_Disable;
            mViewObj.TextNeedLevel.text = "洞府已达到最高等级";
        }
        else if (player.Level >= caveData.Limit)
        {//达到条件，可以开启下一层
            mViewObj.BtnLvUpOpen.enabled = true;
            mViewObj.TextBtnLvUpOpen.color = Color.white;
            mViewObj.TextNeedLevel.text = string.Empty;
            UIExtend.SetOnAduioClick(mViewObj.BtnLvUpOpen, () => BtnEvt_OpenLvUp());
        }
        else
        {//未达到条件，不能开启下一层
            // The current level's Limit is the player level needed to open the next one; below it
            // the button stays disabled and the requirement is shown in red.
            mViewObj.BtnLvUpOpen.enabled = false;
            mViewObj.TextBtnLvUpOpen.color = TUtility.Color_Btn_Disable;
            mViewObj.TextNeedLevel.text = string.Format("<color=#F81414FF>人物等级需求：{0}级</color>", caveData.Limit);
        }
    }
    public override void FreshBadge()
    {
        base.FreshBadge();
        // The badge is cleared first so it disappears once the level-up condition no longer holds,
        // then set again at offset (-15, -25) if it does.
        BadgeTips.SetBadgeViewFalse(mViewObj.BtnLvUpOpen.transform);
        if (PlayerPrefsBridge.Instance.GetCaveCanLevelUp())
        {
            BadgeTips.SetBadgeView(mViewObj.BtnLvUpOpen.transform, -15, -25);
        }
    }

    public void BtnEvt_OpenLvUp()
    {//打开 打坐层级 升级界面

        GamePlayer player = PlayerPrefsBridge.Instance.PlayerData;
        int caveLevel = Mathf.Max(1, player.CaveLevel);
        var caveData = Cave.CaveFetcher.GetCaveByCopy(caveLevel);
        // Repeats Init's level check because this public handler can be called on its own; a short
        // level blocks only when ShowStatus returns true.
        if (player.Level < caveData.Limit && UIRootMgr.Instance.MessageBox.ShowStatus(string.Format("人物等级不足{0}级", caveData.Limit)))
        {
            return;
        }
        // The level-up window is opened through the root manager, then its own OpenWindow is
        // called.
        Window_CaveLevelUp window = UIRootMgr.Instance.OpenWindow<Window_CaveLevelUp>(WinName.Window_CaveLevelUp, CloseUIEvent.None);
        window.OpenWindow();
    }

}
