/*
 * Shows the player's lifetime battle statistics and a scrolling list of saved battle records, each
 * of which can be opened to replay or delete it. OpenWindow builds the widget holder once, loads
 * the saved list from BattleSave and fills the statistics texts. It then calls Init, which gives
 * the scroller the record count and FreshScrollItem as its row callback. Rows and the detail
 * panel's buttons capture a list index, so RecordList must keep its order between binding and a
 * press. Deleting a record removes it from the list and runs Init again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class Window_BattleRecord : WindowBase
{
    /// <summary>
    /// Holds every widget of the window, each looked up by name from the view when constructed;
    /// OpenWindow creates it once and reuses it on later opens.
    /// </summary>
    public class ViewObj
    {
        public Text TextBattleCount;
        public Text TextPlotDead;
        public Text TextRankHit;
        public Text TextRetreatCount;
        public Text TextLoseXinMo;
        public Text TextRace;
        public Text TextWinRate;
        public Text TextHangDead;
        public Text TextHitWinRate;
        public Text TextRetreatLose;
        public Text TextLoseLeiJi;
        public Text TextChampion;
        public Text TextRecordCount;
        public UIScroller Scroller;

        public Transform RootBattleItem;
        public GameObject Part_BattleRecord;

        public GameObject RecordDetial;
        public Button BtnMask;
        public Button BtnPlay;
        public Button BtnDelete;
        public Text TextName0;
        public Text TextName1;
        public GameObject TextNull;
        public ViewObj(UIViewBase view)
        {
            TextBattleCount = view.GetCommon<Text>("TextBattleCount");
            TextPlotDead = view.GetCommon<Text>("TextPlotDead");
            TextRankHit = view.GetCommon<Text>("TextRankHit");
            TextRetreatCount = view.GetCommon<Text>("TextRetreatCount");
            TextLoseXinMo = view.GetCommon<Text>("TextLoseXinMo");
            TextRace = view.GetCommon<Text>("TextRace");
            TextWinRate = view.GetCommon<Text>("TextWinRate");
            TextHangDead = view.GetCommon<Text>("TextHangDead");
            TextHitWinRate = view.GetCommon<Text>("TextHitWinRate");
            TextRetreatLose = view.GetCommon<Text>("TextRetreatLose");
            TextLoseLeiJi = view.GetCommon<Text>("TextLoseLeiJi");
            TextChampion = view.GetCommon<Text>("TextChampion");
            TextRecordCount = view.GetCommon<Text>("TextRecordCount");

            Scroller = view.GetCommon<UIScroller>("Scroller");
            RootBattleItem = view.GetCommon<Transform>("RootBattleItem");
            Part_BattleRecord = view.GetCommon<GameObject>("Part_BattleRecord");

            RecordDetial = view.GetCommon<GameObject>("RecordDetial");
            BtnMask = view.GetCommon<Button>("BtnMask");
            BtnPlay = view.GetCommon<Button>("BtnPlay");
            BtnDelete = view.GetCommon<Button>("BtnDelete");
            TextName0 = view.GetCommon<Text>("TextName0");
            TextName1 = view.GetCommon<Text>("TextName1");
            TextNull = view.GetCommon<GameObject>("TextNull");
        }
    }

    private ViewObj mViewObj;

    /// <summary>
    /// One row of the record list, reused by the scroller; FreshScrollItem either takes one from
    /// the scroller's unused queue or creates and initialises a new one.
    /// </summary>
    public class BattleRecordItem : ItemIndexObj
    {
        public Text TextTime;
        public Text TextBattleTitle;
        public Text TextBattleResult;
        public Button BtnDetial;

        public override void Init(UIViewBase view)
        {
            // A row already bound to a view is being reused from the pool, so its widget lookups
            // are kept and not repeated.
            if (View != null)
            {
                return;
            }
            base.Init(view);

            TextTime = view.GetCommon<Text>("TextTime");
            TextBattleTitle = view.GetCommon<Text>("TextBattleTitle");
            TextBattleResult = view.GetCommon<Text>("TextBattleResult");
            BtnDetial = view.GetCommon<Button>("BtnDetial");
        }
        public void InitItem(BattleSaveItem record)
        {
            // SaveTime is multiplied by 1000 before conversion, the same scale in which
            // AppTimer.CurTimeStampMsSecond is passed to ConvertToDateTime elsewhere; only the
            // month and day are shown.
            DateTime date = TUtility.ConvertToDateTime(record.SaveTime * 1000);//得到一个时间对象
            TextTime.text = string.Format("{0}月{1}号", date.Month, date.Day);
            TextBattleResult.text = record.IsChallengerWin ? "胜" : "负";
            TextBattleTitle.text = string.Format("{0}决战{1}", record.ChallengerName, record.DefierName);
        }
    }


    /// <summary>
    /// Saved records in display order, loaded on each OpenWindow; its indexes are the row indexes
    /// used by the scroller and by every button handler.
    /// </summary>
    private List<BattleSaveItem> RecordList;
    /// <summary>
    /// Maps a row index to the row item last bound to it; Reset empties it each time Init rebuilds
    /// the list.
    /// </summary>
    Dictionary<int, BattleRecordItem> mBattleRecordList = new Dictionary<int, BattleRecordItem>();

    /// <summary>
    /// Row callback given to the scroller in Init: binds one record index to a pooled or new row,
    /// adds the row to the scroller's item list and wires its detail button to that record.
    /// Out-of-range or null entries are logged and skipped.
    /// </summary>
    public void FreshScrollItem(int index)
    {
        if (index >= RecordList.Count || RecordList[index] == null)
        {
            TDebug.LogError(string.Format("Item不存在；index:{0}", index));
            return;
        }
        BattleRecordItem item;
        if (mViewObj.Scroller._unUsedQueue.Count > 0)
        {
            item = mViewObj.Scroller._unUsedQueue.Dequeue() as BattleRecordItem;
        }
        else
        {
            item = new BattleRecordItem();
            item.Init(mViewObj.Scroller.GetNewObj(mViewObj.RootBattleItem, mViewObj.Part_BattleRecord));
        }
        item.Scroller = mViewObj.Scroller;
        item.Index = index;
        mViewObj.Scroller._itemList.Add(item);

        item.InitItem(RecordList[index]);

        int teamId = RecordList[index].BattleIdx;
        // The lambda captures index, so the button keeps pointing at this list position until the
        // row is bound again.
        UIExtend.SetOnAduioClick(item.BtnDetial, () => Btn_OpenItemDetial(index));
        // A repeat binding of the same index replaces the earlier row instead of throwing on a
        // duplicate key.
        if (!mBattleRecordList.ContainsKey(index))
        {
            mBattleRecordList.Add(index, item);
        }
        else
        {
            mBattleRecordList[index] = item;
        }
    }
    public void Reset()
    {
        mBattleRecordList.Clear();
    }



    /// <summary>
    /// Opens the detail panel for one record: fills both names, moves the panel to the top lobby
    /// root and binds mask, delete and play to this index each time it opens.
    /// </summary>
    private void Btn_OpenItemDetial(int index)
    {
        if (index >= RecordList.Count)
        {
            TDebug.LogErrorFormat("数组越界,{0}", index);
            return;
        }
        int battleIdx = RecordList[index].BattleIdx;
        mViewObj.RecordDetial.SetActive(true);
        mViewObj.TextName0.text = RecordList[index].ChallengerName;
        mViewObj.TextName1.text = RecordList[index].DefierName;
        UIRootMgr.Instance.SetRootInTopLobby(WinName.Window_BattleRecord, mViewObj.RecordDetial.transform, false);
        UIExtend.SetOnClick(mViewObj.BtnMask, () => { mViewObj.RecordDetial.SetActive(false); });
        UIExtend.SetOnAduioClick(mViewObj.BtnDelete, () => Btn_DeleteRecord(index));
        UIExtend.SetOnAduioClick(mViewObj.BtnPlay, () => Btn_PlayBack(index));
    }
    /// <summary>
    /// Order matters: the widget holder must exist before InitCareer and Init touch its texts, and
    /// RecordList must be loaded before Init reads its count.
    /// </summary>
    public void OpenWindow()
    {
        if (null == mViewObj)
        {
            mViewObj = new ViewObj(mViewBase);
        }
        base.OpenWin();
        RecordList = BattleSave.GetSaveBattleList();

        InitCareer();
        Init();
    }
    void InitCareer()
    {
        var career = PlayerPrefsBridge.Instance.CareerAccessor;
        mViewObj.TextBattleCount.text = string.Format("战斗总场次：{0}场", career.BattleCount);
        mViewObj.TextPlotDead.text = string.Format("秘境死亡数：{0}次", career.PlotBattleLose);
        mViewObj.TextRetreatCount.text = string.Format("闭关总次数：{0}次", career.RetreatCount);
        mViewObj.TextLoseXinMo.text = string.Format("被心魔击败：{0}次", career.XinMoLose);

        //通过战斗总胜利局数除以总战斗场数，计算角色的胜率，保留0位小数
        float rate = 0;
        // Example: 7 wins of 9 battles gives 0.777..., times 100 is 77.78, shown as 78%; the float
        // cast stops integer division from truncating to 0, and with no battles the rate stays 0
        // and shows 0%.
        if (career.BattleCount > 0)
            rate = (float)career.BattleWinCount / career.BattleCount;
        mViewObj.TextWinRate.text = string.Format("战斗总胜率：{0}%", (rate * 100).ToString("f0"));

        mViewObj.TextHangDead.text = string.Format("游历死亡数：{0}次", career.TravelBattleLose);
        mViewObj.TextRetreatLose.text = string.Format("闭关失败数：{0}次", career.RetreatLose);
        mViewObj.TextLoseLeiJi.text = string.Format("被雷劫击败：{0}次", career.LeiJieLose);

        mViewObj.TextChampion.text = string.Format("精英赛冠军：{0}次", career.RaceChampion);
        mViewObj.TextRace.text = string.Format("精英赛入围：{0}次", career.RaceCount);


    }
    /// <summary>
    /// Rebuilds the list view from RecordList: count text against a cap of 50, clears the index
    /// map, shows either the scroller or the empty placeholder, then re-initialises the scroller
    /// with the current count.
    /// </summary>
    void Init()
    {
        mViewObj.TextRecordCount.text = string.Format("{0}/{1}", RecordList.Count, 50);
        Reset();
        mViewObj.Scroller.gameObject.SetActive(RecordList.Count > 0);
        mViewObj.TextNull.SetActive(RecordList.Count <= 0);
        mViewObj.Scroller.Init((n) => FreshScrollItem(n), RecordList.Count);

    }
    //回放
    private void Btn_PlayBack(int index)
    {
        // Guards against an index left from before the list shrank; the panel is hidden before the
        // replay starts.
        if (index >= RecordList.Count)
        {
            TDebug.LogErrorFormat("数组越界,{0}", index);
            return;
        }
        mViewObj.RecordDetial.SetActive(false);
        BattleMgr.Instance.ReplayBattle(RecordList[index].BattleIdx);
        TDebug.LogFormat("Btn_PlayBack=={0}", RecordList[index].BattleIdx);
    }
    //删除
    private void Btn_DeleteRecord(int index)
    {
        // Only the confirm action of the message box deletes; cancelling leaves the record and the
        // panel as they are.
        UIRootMgr.Instance.MessageBox.ShowInfo_HaveCancel("是否删除该对战记录?", () => CallBack_DeleteRecord(index));
    }
    private void CallBack_DeleteRecord(int index)
    {
        mViewObj.RecordDetial.SetActive(false);
        // Deletes the stored save by its BattleIdx, then removes the list entry; RemoveAt shifts
        // later records down one index, so Init runs again to set the counts and scroller for the
        // shorter list.
        BattleSave.DeleteBattleSave(RecordList[index].BattleIdx);
        RecordList.RemoveAt(index);
        Init();
    }
}
