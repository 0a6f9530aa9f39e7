/*
 * The role's window (角色): its tabs open their page as a child window; the loadout tab (Assem,
 * 配置) is Window_AssemInfo, the rules tab (Rule, 法则) Window_Rule. Opened over another window (restoreLobbyDown), it hides the lobby's
 * lower entries while it is open and shows them again as it closes; its exit shows again the
 * windows it was opened over.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindowBig_RoleInfo : WindowBase
{
    public enum ChildTab : sbyte
    {
        None = -1,
        Assem = 0,
        Rule = 1,
    }

    public class ViewObj
    {
        public Button BtnExit;
        public Button BtnAssem;
        public Text TextBtnAssem;
        public Button BtnRule;
        public Text TextBtnRule;

        public ViewObj(UIViewBase view)
        {
            BtnExit = view.GetCommon<Button>("BtnExit");
            BtnAssem = view.GetCommon<Button>("BtnAssem");
            TextBtnAssem = view.GetCommon<Text>("TextBtnAssem");
            BtnRule = view.GetCommon<Button>("BtnRule");
            TextBtnRule = view.GetCommon<Text>("TextBtnRule");
        }
    }

    private ViewObj mViewObj;
    private ChildTab mCurTab = ChildTab.None;
    private bool mRestoreLobbyDown;

    public void OpenWindow(ChildTab tab, bool restoreLobbyDown = false)
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }
        OpenWin();
        mRestoreLobbyDown = restoreLobbyDown;
        if (restoreLobbyDown)
        {
            LobbySceneMainUIMgr.Instance.SetDownRoot(false);
        }
        mViewObj.BtnExit.SetOnAduioClick(BtnEvt_Exit);
        mViewObj.BtnAssem.SetOnAduioClick(() => OpenChildWindow(ChildTab.Assem));
        mViewObj.BtnRule.SetOnAduioClick(() => OpenChildWindow(ChildTab.Rule));
        mCurTab = ChildTab.None;
        OpenChildWindow(tab);
    }

    private void OpenChildWindow(ChildTab tab)
    {
        if (mCurTab == tab)
        {
            return;
        }
        switch (tab)
        {
            case ChildTab.Assem:
                OpenChildTabWindow<Window_AssemInfo>(WinName.Window_AssemInfo).OpenWindow();
                break;
            case ChildTab.Rule:
                OpenChildTabWindow<Window_Rule>(WinName.Window_Rule).OpenWindow();
                break;
            default:
                return;
        }
        mCurTab = tab;
        mViewObj.BtnAssem.enabled = tab != ChildTab.Assem;
        mViewObj.TextBtnAssem.color = tab == ChildTab.Assem ? TUtility.Color_Tab_Select : Color.white;
        mViewObj.BtnRule.enabled = tab != ChildTab.Rule;
        mViewObj.TextBtnRule.color = tab == ChildTab.Rule ? TUtility.Color_Tab_Select : Color.white;
    }

    private void BtnEvt_Exit()
    {
        CloseWindow(CloseActionType.OpenHide);
    }

    public override void CloseWindow(CloseActionType actionType = CloseActionType.None)
    {
        if (mRestoreLobbyDown)
        {
            mRestoreLobbyDown = false;
            LobbySceneMainUIMgr.Instance.SetDownRoot(true);
        }
        base.CloseWindow(actionType);
    }
}
