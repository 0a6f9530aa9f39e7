/*
 * Small summary window with a single Solve button. Fresh sets the pending-count text and picks the
 * button's caption and target from two counts held in local variables.
 */
using UnityEngine;
using UnityEngine.UI;

public class Window_HangInfo : WindowBase
{

    /// <summary>
    /// Tags which kind of event the Solve button was bound for.
    /// </summary>
    public enum EventType
    {
        HangEvent,
        RetreatEvent,
        Max
    }
    private ViewObj mViewObj;
    public void OpenWindow()
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }
        OpenWin();
        Fresh();
    }
    public override void CloseWindow(CloseActionType actionType = CloseActionType.None)
    {
       
        base.CloseWindow(actionType);
    }
    /// <summary>
    /// A non-zero retreat count shows the retreat line and labels Solve to go to retreat. Otherwise
    /// the line is hidden and Solve is labelled to go travelling.
    /// </summary>
    public void Fresh()
    {
        int freshNum = 1, retreatNum = 1;
        mViewObj.TextEventHang.text = "游历待完成事件: " + freshNum;
        if (retreatNum != 0)
        {
            mViewObj.TextEventRetreat.gameObject.SetActive(true);
            mViewObj.TextTitleBtnSlove.text = "去闭关";
            UIExtend.SetOnAduioClick(mViewObj.BtnSlove, () => { BtnEvt_SolveEvent(EventType.RetreatEvent); });
        }
        else
        {
            mViewObj.TextEventRetreat.gameObject.SetActive(false);
            mViewObj.TextTitleBtnSlove.text = "去游历";
            UIExtend.SetOnAduioClick(mViewObj.BtnSlove, () => { BtnEvt_SolveEvent(EventType.HangEvent); });
        }
    }
    /// <summary>
    /// Both event kinds lead only to closing this window.
    /// </summary>
    public void BtnEvt_SolveEvent(EventType curType)
    {
        switch (curType)
        {

            case EventType.HangEvent:
                CloseWindow();

                break;

            case EventType.RetreatEvent:
                CloseWindow();

                break;

        }

    }


    public class ViewObj
    {
        public Button BtnSlove;
        public Text TextTitleBtnSlove;
        public Text TextEventHang;
        public Text TextEventRetreat;
        public Text TextTitleHangInfo;

        public ViewObj(UIViewBase view)
        {
            BtnSlove = view.GetCommon<Button>("BtnSlove");
            TextTitleBtnSlove = view.GetCommon<Text>("TextTitleBtnSlove");
            TextEventHang = view.GetCommon<Text>("TextEventHang");
            TextEventRetreat = view.GetCommon<Text>("TextEventRetreat");
            TextTitleHangInfo = view.GetCommon<Text>("TextTitleHangInfo");
        }
    }

}
