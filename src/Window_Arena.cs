/*
 * Shows the arena window with a row of tab buttons, of which only Challenge exists. OpenWindow
 * looks up the view once, opens the window and calls Init, which binds exit, the Challenge tab and
 * the help button and then opens Challenge. Each tab switch closes Panel_Arena, updates the tab
 * button states and re-initialises the panel for the chosen tab. Exiting opens the activity window
 * on its daily tab, closes the panel and then closes this window.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Window_Arena : WindowBase
{
    private ViewObj mViewObj;

    private TabPanleType mCurTab;

    /// <summary>
    /// Tab values double as indexes into the tab button and text lists; None (-1) matches no index,
    /// so selecting it would leave every tab button enabled.
    /// </summary>
    public enum TabPanleType : sbyte
    {
        None = -1,
        Challenge = 0,
        Max,
    }
    public void OpenWindow()
    {
        if(null == mViewObj)
        {
            mViewObj = new ViewObj(mViewBase);
        }

        this.OpenWin();

        this.Init();
    }

    void SwitchTab(TabPanleType panelTy, bool refresh)
    {
        // The panel is closed first and Init is called on it again for Challenge, even when
        // Challenge is already the current tab, as happens when Init reopens it.
        mViewObj.Panel_Arena.ClosePanel();
        
        mViewObj.SelectTabBtn(panelTy);
        switch (panelTy)
        {
            case TabPanleType.Challenge:
                mViewObj.Panel_Arena.Init(this);
                break;
        }
        mCurTab = panelTy;
    }

    private void Init()
    {
        UIExtend.SetOnAduioClick(mViewObj.BtnExit, () => { BtnEvt_Exit(); });

        UIExtend.SetOnAduioClick(mViewObj.BtnTab0, () => { this.BtnEvt_OpenTab(TabPanleType.Challenge); });
        UIExtend.SetOnAduioClick(mViewObj.BtnQA, () => { UIRootMgr.Instance.Introduce.ShowIntroduce("desc_arena"); });
        BtnEvt_OpenTab(TabPanleType.Challenge);
    }

    private void BtnEvt_OpenTab(TabPanleType rank, bool refresh = true)
    {
        SwitchTab(rank, refresh);
    }

    public void BtnEvt_Exit()
    {
        // The activity window is opened before this one closes, so the player returns to its daily
        // activity tab rather than the lobby.
        UIRootMgr.Instance.OpenWindow<WindowBig_Activity>(WinName.WindowBig_Activity, CloseUIEvent.None)
                .OpenWindow(WindowBig_Activity.ChildTab.DailyActivity);
        mViewObj.Panel_Arena.ClosePanel();
        this.CloseWindow();
        
    }


    public class ViewObj
    {
        public Button BtnTab0;
        public Text TextBtnTab0;

        public Panel_Arena Panel_Arena;

        public Button BtnExit;
        public Button BtnQA;

        public List<Button> BtnTabList;
        public List<Text> TextBtnList;

        public ViewObj(UIViewBase view)
        {
            if (BtnTab0 == null)
            {
                BtnTab0 = view.GetCommon<Button>("BtnTab0");
            }
            if (TextBtnTab0 == null)
            {
                TextBtnTab0 = view.GetCommon<Text>("TextBtnTab0");
            }
            if (Panel_Arena == null)
            {
                Panel_Arena = UIExtend.CheckAddComponent<Panel_Arena>(view.GetCommon<GameObject>("Panel_Arena"));
            }
            if (BtnExit == null) { BtnExit = view.GetCommon<Button>("BtnExit"); }

            BtnQA = view.GetCommon<Button>("BtnQA");

            // Both lists hold the tab widgets in tab order, so list index i matches the
            // TabPanleType value i.
            if (TextBtnList == null)
            {
                TextBtnList = new List<Text>();
                TextBtnList.Add(TextBtnTab0);
               
            }
            if (BtnTabList == null)
            {
                BtnTabList = new List<Button>();
                BtnTabList.Add(BtnTab0);
                
            }
        }
        /// <summary>
        /// Example: Challenge (0) gives index 0 the Color_Tab_Select text colour and disables
        /// BtnTab0, so the current tab can't be clicked again; every other index gets white text
        /// and an enabled button. BtnTabList is read at the same index as TextBtnList, so the two
        /// lists must hold the same count.
        /// </summary>
        public void SelectTabBtn(TabPanleType rank)
        {
            if (TextBtnList == null) { return; }
            for (int i = 0, max = TextBtnList.Count; i < max; i++)
            {
                if ((int)rank == i)
                {
                    TextBtnList[i].color = TUtility.Color_Tab_Select;
                    BtnTabList[i].enabled = false;
                }
                else
                {
                    TextBtnList[i].color = Color.white;
                    BtnTabList[i].enabled = true;
                }
            }
        }
    }
}
