/*
 * Shows the godhood list window, with a row of level tabs built from a prefab and a recycled
 * scroll list of the gods for the chosen level. OpenWindow builds the view references once, opens
 * the window and runs Init. Init adds any missing tab buttons, wires each one to InitGodList with
 * its 1-based level, then shows level 1. InitGodList fetches and caches that level's god list,
 * highlights the tab, clears the item map and passes the count to the scroller. The scroller then
 * calls FreshScrollItem for each index, which takes a queued unused item or makes a new one and
 * fills it from mLevelGodList.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


/// <summary>
///  神格列表界面
/// </summary>
public class Window_GodhoodList : WindowBase
{
    private ViewObj mViewObj;

    /// <summary>
    /// Per-level cache of god lists keyed by 1-based level, filled on the first visit to a level so
    /// that switching back to a tab does not fetch again.
    /// </summary>
    private Dictionary<int, List<God>> mGodDic = new Dictionary<int, List<God>>();
    /// <summary>
    /// List for the level now shown; FreshScrollItem indexes into it, so it must be set before the
    /// scroller is initialised.
    /// </summary>
    private List<God> mLevelGodList = new List<God>();

    /// <summary>
    /// Item objects currently shown, keyed by list index; Reset clears it on every level switch.
    /// </summary>
    private Dictionary<int, GodItemObj> mItemDic = new Dictionary<int, GodItemObj>();
    private List<TextButton> mListLevelBtn = new List<TextButton>();

    public Window_GodhoodList()
        : base()
    {

    }

    public void OpenWindow()
    {
        if (mViewObj == null)
            mViewObj = new ViewObj(mViewBase);

        OpenWin();

        Init();
    }

    private void Init()
    {
        UIExtend.SetOnClick(mViewObj.BtnMask, () => { CloseWindow(CloseActionType.None); });

        // Starts at the current button count, so reopening the window only adds buttons up to
        // max_godhood_level_open instead of duplicating them; button i is labelled as rank i + 1.
        for (int i = mListLevelBtn.Count, count = GameConstUtils.max_godhood_level_open; i < count; i++)
        {
            GameObject go = GameObject.Instantiate(mViewObj.Part_ItemGodLevel);
            TUtility.SetParent(go.transform, mViewObj.RootLevel, false);
            TextButton btn = go.GetComponent<TextButton>();
            btn.TextBtn.text = string.Format("{0}阶", TUtility.GetRankNumStr(i + 1));
            mListLevelBtn.Add(btn);
        }
        for (int i = 0, count = mListLevelBtn.Count; i < count; i++)
        {
            // Copied into a local so each click lambda keeps its own level; button 0 opens level
            // 1.
            int level = i + 1;
            UIExtend.SetOnAduioClick(mListLevelBtn[i], () => { InitGodList(level); });
        }

        InitGodList(1);
    }

    /// <summary>
    /// 切换选择的按钮
    /// </summary>
    public void SelectTabBtn(int index)
    {
        if (mListLevelBtn == null)
            return;

        for (int i = 0, count = mListLevelBtn.Count; i < count; i++)
        {
            // The chosen tab gets the select colour and its TextButton component is disabled,
            // while every other tab goes white and enabled; an index outside the range leaves all
            // tabs unselected.
            if (index == i)
            {
                mListLevelBtn[i].TextBtn.color = TUtility.Color_Tab_Select;
                mListLevelBtn[i].enabled = false;
            }
            else
            {
                mListLevelBtn[i].TextBtn.color = Color.white;
                mListLevelBtn[i].enabled = true;
            }
        }
    }

    private void InitGodList(int level)
    {
        // A null result from the fetch is cached too, and the scroller then gets a count of 0.
        if (mGodDic.ContainsKey(level))
        {
            mLevelGodList = mGodDic[level];
        }
        else
        {
            mLevelGodList = God.GodFetcher.GetLevelGodByCopy(level);
            mGodDic.Add(level, mLevelGodList);
        }

        // Levels are 1-based and tab indices 0-based, so level 3 selects button 2.
        SelectTabBtn(level - 1);
        mViewObj.Scroller.ResetPostion();

        // Reset runs before Scroller.Init so the item map only holds items created for this level.
        Reset();
        mViewObj.Scroller.Init(n =>
        {
            FreshScrollItem(n);
        }, mLevelGodList != null ? mLevelGodList.Count : 0);
    }

    /// <summary>
    /// 显示之前回收所有Item。
    /// PS:必须调用这个方法，不然Item重用时赋值列表是空的
    /// </summary>
    public void Reset()
    {
        mItemDic.Clear();
    }

    /// <summary>
    /// 刷新滚动窗口Item
    /// </summary>
    public void FreshScrollItem(int index)
    {
        // Out-of-range indices and null entries are logged and skipped, leaving no item for that
        // index.
        if (index >= mLevelGodList.Count || mLevelGodList[index] == null)
        {
            TDebug.LogError(string.Format("Item不存在；index:{0}", index));
            return;
        }

        GodItemObj itemObj;
        // Reuses an item the scroller queued as unused; a new one is built from the detail prefab
        // under RootItem only when the queue is empty.
        if (mViewObj.Scroller._unUsedQueue.Count > 0)
        {
            itemObj = (GodItemObj)mViewObj.Scroller._unUsedQueue.Dequeue();
        }
        else
        {
            itemObj = new GodItemObj();
            itemObj.Init(mViewObj.Scroller.GetNewObj(mViewObj.RootItem, mViewObj.Part_ItemGodhooddetial));
        }
        itemObj.Scroller = mViewObj.Scroller;
        itemObj.Index = index;
        mViewObj.Scroller._itemList.Add(itemObj);

        itemObj.InitItem(mLevelGodList[index]);
        // A repeated index replaces the earlier item in the map.
        if (!mItemDic.ContainsKey(index))
            mItemDic.Add(index, itemObj);
        else
            mItemDic[index] = itemObj;
    }


    //-------------------- 视图引用类 --------------------//
    public class ViewObj
    {
        public GameObject Part_ItemGodhooddetial;
        public GameObject Part_ItemGodLevel;
        public Transform RootLevel;
        public UIScroller Scroller;

        public Button BtnMask;
        public Transform RootItem;

        public ViewObj(UIViewBase view)
        {
            if (Part_ItemGodhooddetial != null)
                return;

            Part_ItemGodhooddetial = view.GetCommon<GameObject>("Part_ItemGodhooddetial");
            Part_ItemGodLevel = view.GetCommon<GameObject>("Part_ItemGodLevel");
            RootLevel = view.GetCommon<Transform>("RootLevel");
            Scroller = view.GetCommon<UIScroller>("Scroller");

            BtnMask = view.GetCommon<Button>("BtnMask");
            RootItem = view.GetCommon<Transform>("RootItem");
        }
    }

    public class GodItemObj : ItemIndexObj
    {
        public Text TextItemName;

        public Text TextStr;
        public Text TextMana;
        public Text TextMind;
        public Text TextLuk;
        public Text TextCon;
        public Text TextVit;

        public List<Text> ListTextPro;

        public override void Init(UIViewBase view)
        {
            // Returns if already bound, so a reused item keeps its existing references.
            if (View != null)
                return;

            base.Init(view);
            TextItemName = view.GetCommon<Text>("TextItemName");

            TextStr = view.GetCommon<Text>("TextStr");
            TextMana = view.GetCommon<Text>("TextMana");
            TextMind = view.GetCommon<Text>("TextMind");
            TextLuk = view.GetCommon<Text>("TextLuk");
            TextCon = view.GetCommon<Text>("TextCon");
            TextVit = view.GetCommon<Text>("TextVit");

            // The order Str, Mana, Mind, Luk, Con, Vit is the slot order InitItem fills by
            // promotion index.
            ListTextPro = new List<Text>();
            ListTextPro.Add(TextStr);
            ListTextPro.Add(TextMana);
            ListTextPro.Add(TextMind);
            ListTextPro.Add(TextLuk);
            ListTextPro.Add(TextCon);
            ListTextPro.Add(TextVit);
        }

        public void InitItem(God god)
        {
            TextItemName.text = god.Name;
            // PromType and PromValue are read with the same index, and promotions past the six
            // text slots are not shown; entry i is written as the attribute name, then "：+", then
            // the value.
            for (int i = 0; i < god.PromType.Length; i++)
            {
                if (i < ListTextPro.Count)
                {
                    ListTextPro[i].text
                        = string.Format
                        (
                            "{0}：+{1}", TUtility.TryGetAttrTypeStr(god.PromType[i]),
                            TUtility.TryGetValOfAttr(god.PromType[i], god.PromValue[i])
                        );
                }
            }
        }
    }
}
