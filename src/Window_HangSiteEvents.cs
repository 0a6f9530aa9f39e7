/*
 * Lists the travel events of one site in two grids. One-off events show their progress, and
 * repeatable events show only their names. Rows for both grids come from one template and are kept
 * in pools across refreshes. The pools only grow, and rows that are not needed are hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class Window_HangSiteEvents : WindowBase
{
    private ViewObj mViewObj;
    /// <summary>
    /// Row pools kept for the life of the window, so reopening reuses rows that were already built.
    /// </summary>
    List<EventItemObj> SoleEventItemList;
    List<EventItemObj> RepeatEventItemList;
    public void OpenWindow(int travelId)
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }
        OpenWin();
        Init(travelId);
    }
    public override void CloseWindow(CloseActionType actionType = CloseActionType.None)
    {
        
        base.CloseWindow(actionType);
    }
    public void BtnEvt_BtnCloseClick()
    {
        CloseWindow();
    }

    public void Init(int travelId)
    {
        UIExtend.SetOnAduioClick(mViewObj.ButtonClose, () => { BtnEvt_BtnCloseClick(); });

        FreshEventItem(travelId);

    }

    /// <summary>
    /// Linear search by TravelEventID that skips null entries. It returns the first match and its
    /// index. A null list or no match gives false and -1.
    /// </summary>
    bool GetBoolIsContatin(List<TravelEventProgress> content, Int32 key,out int index)
    {
        bool result = false;
        index = -1;
        if (content == null) return false;
        for (int i = 0; i < content.Count; ++i)
        {
            if (content[i] != null && content[i].TravelEventID == key)
            {
                result = true;
                index = i;
                break;
            }
        }
        return result;
    }

    private void FreshEventItem(int travelId)
    {
        // Removes each repeatable id from the site's EventList, which drops only the first
        // occurrence of each. The remaining ids are the one-off events, which are then held in
        // rEventList.
        Travel travel = Travel.TravelFetcher.GetTravelByCopy(travelId);
        List<int> sEventList = travel.EventList;
        int[] rEventArr = travel.RepeatList;
        List<int> rEventList = new List<int>();
        for (int i = 0; i < rEventArr.Length; ++i)
        {
            sEventList.Remove(rEventArr[i]);
        }
        rEventList = sEventList;
        if (SoleEventItemList == null)
        {
            SoleEventItemList = new List<EventItemObj>();
        }
        // New rows are created only when the pool is smaller than the list. Existing rows are
        // never destroyed.
        for (int i = SoleEventItemList.Count; i < rEventList.Count; ++i)
        {
            var tempObj2 = GameObject.Instantiate(mViewObj.Part_ItemTravelEvent);
            TUtility.SetParent(tempObj2.transform, mViewObj.RootEventItem.transform, false, true);
            var viewCache2 = tempObj2.GetComponent<UIViewBase>();
            var viewObj2 = new EventItemObj(viewCache2);
            SoleEventItemList.Add(viewObj2);
        }
        List<TravelEventProgress> progressList = PlayerPrefsBridge.Instance.GetTravelEventProgressCopy(travelId);
        for (int i = 0; i < SoleEventItemList.Count; ++i)
        {
            if (i < rEventList.Count)
            {
                SoleEventItemList[i].gameobject.SetActive(true);
                string resultName = string.Empty;
                TravelEvent curTrave = TravelEvent.TravelEventFetcher.GetTravelEventByCopy(rEventList[i]);
                int index = 0;
                // A matching progress record shows completed when FinishSmallEventNum equals the
                // number of small events, and "done/total" otherwise. For example, 2 of 5 gives
                // "2/5". Without a record the row shows "0/5".
                if (GetBoolIsContatin(progressList, rEventList[i], out index))
                {
                    if (progressList[index].FinishSmallEventNum == curTrave.EventList.Length)
                        resultName = "已完成";
                    else
                        resultName = string.Format("{0}/{1}", progressList[index].FinishSmallEventNum, curTrave.EventList.Length);
                    SoleEventItemList[i].Init(curTrave.Name, resultName);
                }
                else
                {
                    SoleEventItemList[i].Init(curTrave.Name, string.Format("0/{0}", curTrave.EventList.Length));
                }
            }
            else
            {
                SoleEventItemList[i].gameobject.SetActive(false);
            }
        }

        if (RepeatEventItemList == null)
        {
            RepeatEventItemList = new List<EventItemObj>();
        }
        // The repeatable grid uses the same template and pooling, parented under
        // RootNormalEventItem.
        for (int i = RepeatEventItemList.Count; i < rEventArr.Length; ++i)
        {
            var tempObj2 = GameObject.Instantiate(mViewObj.Part_ItemTravelEvent);
            TUtility.SetParent(tempObj2.transform, mViewObj.RootNormalEventItem.transform, false, true);
            var viewCache2 = tempObj2.GetComponent<UIViewBase>();
            var viewObj2 = new EventItemObj(viewCache2);
            RepeatEventItemList.Add(viewObj2);
        }
        for (int i = 0; i < RepeatEventItemList.Count; ++i)
        {
            if (i < rEventArr.Length)
            {
                RepeatEventItemList[i].gameobject.SetActive(true);
                TravelEvent curTrave = TravelEvent.TravelEventFetcher.GetTravelEventByCopy(rEventArr[i]);
                // Repeatable rows get an empty progress text.
                RepeatEventItemList[i].Init(curTrave.Name, string.Empty);
            }
            else
            {
                RepeatEventItemList[i].gameobject.SetActive(false);
            }
        }
    }

    public class ViewObj
    {
        public Button ButtonClose;
        public GameObject Part_ItemTravelEvent;
        public GridLayoutGroup RootEventItem;
        public GridLayoutGroup RootNormalEventItem;

        public ViewObj(UIViewBase view)
        {
            ButtonClose = view.GetCommon<Button>("ButtonClose");
            Part_ItemTravelEvent = view.GetCommon<GameObject>("Part_ItemTravelEvent");
            RootEventItem = view.GetCommon<GridLayoutGroup>("RootEventItem");
            RootNormalEventItem = view.GetCommon<GridLayoutGroup>("RootNormalEventItem");
        }
    }

    public class EventItemObj
    {
        public Text TextName;
        public Text TextResult;

        public GameObject gameobject;
        public EventItemObj(UIViewBase view)
        {
            TextName = view.GetCommon<Text>("TextName");
            TextResult = view.GetCommon<Text>("TextResult");
            gameobject = view.gameObject;
        }

        /// <summary>
        /// A true isFinish replaces the progress text with the completed label.
        /// </summary>
        public void Init(string name, string progress, bool isFinish = false)
        {
            TextName.text = name;
            TextResult.text = isFinish ? "已完成" : progress;
        }
    }


}
