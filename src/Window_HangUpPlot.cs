/*
 * Shows a travel's plot text in a scroll view, and on exit returns to the world screen's travel
 * tab with the plot index restored. OpenWindow binds the exit button to the index it was given and
 * then calls Init. Init always resets the scroll position, but it rebuilds the text only when the
 * travel id differs from the last one shown.
 */
using UnityEngine.UI;
using System;
using System.Text;
using UnityEngine;
public class Window_HangUpPlot : WindowBase
{

    ViewObj mViewObj;
    /// <summary>
    /// Id of the travel whose plot is on screen. Reopening with the same id keeps the existing
    /// lines.
    /// </summary>
    private int mCurTravelIdx;
    //手写第几页
    private int curPage = 1;
    //手写总页数
    private int maxPage = 1;
    private string[] mCurPlotStr = new string[0];
    
    public Window_HangUpPlot()
    {
    }

    public void OpenWindow(int travelId, int index)
    {

        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }
        OpenWin();

        UIExtend.SetOnAduioClick(mViewObj.ButtonExit, () =>
         {
             BtnEvt_Exist(index);
         });
        Init(travelId);
    }

    private void Init(int travelId)
    {
        mViewObj.ResetPosition();
        if (mCurTravelIdx == travelId)
            return;
        mCurTravelIdx = travelId;
        Travel travel = Travel.TravelFetcher.GetTravelByCopy(travelId);
        if (travel == null)
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("本地配置缺失，请重启游戏后重试", Color.black);
            mViewObj.TextName.text = string.Empty;
            mViewObj.TextScrollView.AddNewTextLine(String.Empty, true);
            return;
        }
        mViewObj.TextName.text = travel.Name;
        mViewObj.TextScrollView.AddNewTextLine(String.Empty, true);

        mCurPlotStr = LobbyDialogue.RemoveN(travel.Plot).Split(new string[] { "\n" }, StringSplitOptions.None);

        string msg = string.Empty;
        StringBuilder sb = null;
        for (int i = 0; i < mCurPlotStr.Length; i = i + 2)
        {
            if (i > 0)
            {
                sb = new StringBuilder(mCurPlotStr[i - 1]);
                sb.Append("\n");
                sb.Append(mCurPlotStr[i]);

                msg = sb.ToString();
            }
            else
            {
                msg = mCurPlotStr[i];
            }
            mViewObj.TextScrollView.AddNewTextLine(msg, false);
        }
        // With an even count the last line has an odd index, which the step-2 loop never reaches.
        if (mCurPlotStr.Length % 2 == 0 && mCurPlotStr.Length > 0)
        {
            mViewObj.TextScrollView.AddNewTextLine(mCurPlotStr[mCurPlotStr.Length - 1], false);
        }
    }

    /// <summary>
    /// Returns to the world screen. If the site hang window is open, it selects that window's plot
    /// tab, turns to the index and saves the index under the player's uid.
    /// </summary>
    public void BtnEvt_Exist(int index)
    {
        CloseWindow();
        UIRootMgr.Instance.OpenWindow<WindowBig_WorldChoose>(WinName.WindowBig_WorldChoose,CloseUIEvent.CloseAll).OpenWindow(
            WindowBig_WorldChoose.ChildTab.Travel);

        var win = UIRootMgr.Instance.GetOpenWindow<Window_SiteHang>(WinName.Window_SiteHang);
        if (win != null)
        {
            win.OpenChildTab(Window_SiteHang.ChildTab.Plot);
            win.TurnToPlot(index);
            win.SavePlotIndex((int)PlayerPrefsBridge.Instance.PlayerData.PlayerUid, index);
        }
    }

    private void BtnEvt_TurnPage(int num)
    {
        curPage += num;
        curPage = Mathf.Clamp(curPage, 1, maxPage);
        mViewObj.BtnPre.enabled = curPage > 1;
        mViewObj.BtnNext.enabled = curPage < maxPage;
        mViewObj.TextPageNum.text = string.Format("{0}/{1}", curPage, maxPage);
    }

    public class ViewObj
    {
        //游历来源名字
        public Text TextName;
        //退出按钮
        public Button ButtonExit;
        //页数
        public Text TextPageNum;
        //下一页按钮
        public Button BtnNext;
        //上一页按钮
        public Button BtnPre;

        public TextScroller TextScrollView;

        public ViewObj(UIViewBase view)
        {
            if (TextName != null)
            {
                return;
            }

            //游历来源名字
            TextName = view.GetCommon<Text>("TextName");
            //退出按钮
            ButtonExit = view.GetCommon<Button>("ButtonExit");

            TextScrollView = view.GetCommon<TextScroller>("TextScrollView");
        }

        public void ResetPosition()
        {
            // Stops the scroll's motion and puts the text root back at y 0, keeping x and z.
            TextScrollView.MyScrollView.StopMovement();
            var vRect = TextScrollView.RootTextItem.localPosition;
            TextScrollView.RootTextItem.localPosition = new Vector3(vRect.x, 0, vRect.z);
        }
    }
}
