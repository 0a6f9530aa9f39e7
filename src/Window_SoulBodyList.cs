/*
 * Shows a read-only catalogue of soul bodies split into four tabs by SoulBody.ClassType, in a
 * recycling scroll list. Picking a tab highlights it, scrolls back to the top and loads that
 * class's bodies. It then hands the count to the scroller, which calls FreshScrollItem for each
 * row it needs. Rows come from the scroller's unused queue when possible and are created from the
 * prefab only when the queue is empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class Window_SoulBodyList : WindowBase
{
    private ViewObj mViewObj;
    private List<SoulBody> mSoulBodyList;
    /// <summary>
    /// Row-index to row lookup for the current tab; cleared on every tab change, so it never holds
    /// rows from another class.
    /// </summary>
    private Dictionary<int, SoulBodyObj> mItemList = new Dictionary<int, SoulBodyObj>();

    public Window_SoulBodyList() { }

    public void OpenWindow()
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }
        OpenWin();
        // Each tab button is rebound on every open, passing its fixed class to the list builder.
        mViewObj.BtnTab0.SetOnAduioClick(() => InitSoulBodyList(SoulBody.ClassType.WuXin));
        mViewObj.BtnTab1.SetOnAduioClick(() => InitSoulBodyList(SoulBody.ClassType.YuanSu));
        mViewObj.BtnTab2.SetOnAduioClick(() => InitSoulBodyList(SoulBody.ClassType.WuWei));
        mViewObj.BtnTab3.SetOnAduioClick(() => InitSoulBodyList(SoulBody.ClassType.Other));
        mViewObj.BtnMask.SetOnClick(CloseWin);
        // Every open starts on the WuXin tab.
        InitSoulBodyList(SoulBody.ClassType.WuXin);
    }

    private void InitSoulBodyList(SoulBody.ClassType tab)
    {
        mViewObj.SelectTab(tab);
        // Scroll is reset before the new list is loaded, so the new tab starts at its first row.
        mViewObj.ResetSiteScroll();
        mSoulBodyList = SoulBody.SoulBodyFetcher.GetSoulBodyListByCopy(tab);
        Reset();
        // Scroller.Init gets the row count and calls FreshScrollItem back for each index it
        // displays.
        mViewObj.Scroller.Init(FreshScrollItem, mSoulBodyList.Count);
    }

    public void FreshScrollItem(int index)
    {
        // An index past the list or a null entry is logged and skipped, leaving that slot
        // unfilled.
        if (index >= mSoulBodyList.Count || mSoulBodyList[index] == null)
        {
            TDebug.LogError(string.Format("Item不存在；index:{0}", index));
            return;
        }
        SoulBodyObj itemObj;
        // Recycled rows are already bound, so only newly created rows go through Init with a fresh
        // prefab instance.
        if (mViewObj.Scroller._unUsedQueue.Count > 0)
        {
            itemObj = (SoulBodyObj)mViewObj.Scroller._unUsedQueue.Dequeue();
        }
        else
        {
            itemObj = new SoulBodyObj();
            itemObj.Init(mViewObj.Scroller.GetNewObj(mViewObj.RootItem, mViewObj.Part_ItemSoulBody));
        }
        itemObj.Scroller = mViewObj.Scroller;
        itemObj.Index = index;
        // The row is registered with the scroller as active before its content is filled.
        mViewObj.Scroller._itemList.Add(itemObj);
        itemObj.InitItem(mSoulBodyList[index]);
        // A second refresh of the same index replaces the stored row instead of throwing on a
        // duplicate key.
        if (!mItemList.ContainsKey(index))
        {
            mItemList.Add(index, itemObj);
        }
        else
        {
            mItemList[index] = itemObj;
        }
    }

    public void Reset()
    {
        mItemList.Clear();
    }

    public void CloseWin()
    {
        // Closes with OpenHide, which pairs with OpenWindowWithHide in Window_Soul, which hid the
        // soul window when this one opened.
        base.CloseWindow(CloseActionType.OpenHide);
    }

    public class ViewObj
    {
        public GameObject Part_ItemSoulBody;

        public UIScroller Scroller;
        public Transform RootItem;
        public Button BtnMask;
        public TextButton BtnTab0;
        public TextButton BtnTab1;
        public TextButton BtnTab2;
        public TextButton BtnTab3;

        /// <summary>
        /// Tab buttons in class order, so position i belongs to the class whose integer value is i
        /// + 1.
        /// </summary>
        public List<TextButton> TabButtonList;

        public ViewObj(UIViewBase view)
        {
            if (Part_ItemSoulBody != null)
            {
                return;
            }
            Part_ItemSoulBody = view.GetCommon<GameObject>("Part_ItemSoulBody");
            Scroller = view.GetCommon<UIScroller>("Scroller");
            RootItem = view.GetCommon<Transform>("RootItem");
            BtnMask = view.GetCommon<Button>("BtnMask");
            BtnTab0 = view.GetCommon<TextButton>("BtnTab0");
            BtnTab1 = view.GetCommon<TextButton>("BtnTab1");
            BtnTab2 = view.GetCommon<TextButton>("BtnTab2");
            BtnTab3 = view.GetCommon<TextButton>("BtnTab3");
            TabButtonList = new List<TextButton>();
            TabButtonList.Add(BtnTab0);
            TabButtonList.Add(BtnTab1);
            TabButtonList.Add(BtnTab2);
            TabButtonList.Add(BtnTab3);
        }

        /// <summary>
        /// 设置滚动框归0
        /// </summary>
        public void ResetSiteScroll()
        {
            // Stops scroll inertia, moves the content root back to y = 0 while keeping x and z,
            // then tells the scroller the position is zero so it can refresh visible rows.
            Scroller.ScrollView.StopMovement();
            var oldV3 = RootItem.localPosition;
            RootItem.localPosition = new Vector3(oldV3.x, 0, oldV3.z);
            Scroller.OnValueChange(Vector2.zero);
        }

        /// <summary>
        /// 根据标签进行展示
        /// </summary>
        /// <param name="tab"></param>
        public void SelectTab(SoulBody.ClassType tab)
        {
            if (TabButtonList == null)
            {
                return;
            }
            for (int i = 0, imax = TabButtonList.Count; i < imax; ++i)
            {
                // A tab whose integer value is 2 matches i = 1, so BtnTab1 gets the select colour
                // and is disabled; every other tab is white and clickable.
                if ((int)tab == i + 1)
                {
                    TabButtonList[i].TextBtn.color = TUtility.Color_Tab_Select;
                    TabButtonList[i].enabled = false;
                }
                else
                {
                    TabButtonList[i].TextBtn.color = Color.white;
                    TabButtonList[i].enabled = true;
                }
            }
        }
    }

    public class SoulBodyObj : ItemIndexObj
    {
        public Text TextItemName;
        public Text TextEffect;

        public override void Init(UIViewBase view)
        {
            if (View != null) return;
            base.Init(view);
            TextItemName = view.GetCommon<Text>("TextItemName");
            TextEffect = view.GetCommon<Text>("TextEffect");
        }

        /// <summary>
        /// Fills a row from a catalogue entry, showing its name and MaxDesc text.
        /// </summary>
        public void InitItem(SoulBody soulBody)
        {
            TextItemName.text = soulBody.Name;
            TextEffect.text = soulBody.MaxDesc;
        }
    }
}
