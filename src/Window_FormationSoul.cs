/*
 * Shows the player's soul point totals for five soul types and a scrolling list of formation soul
 * bonuses, with active ones first. Init sums the points via FormatAccessor.GetAllSoulPoint, marks
 * each configured entry active or not with FormationSoul.CanActive, orders the list and hands its
 * count to the UIScroller. The scroller then calls FreshScrollItem for each index it needs, which
 * takes a recycled row or creates one and binds it to that entry. Clicking BtnMask closes the
 * window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class Window_FormationSoul : WindowBase
{

    private List<FormationSoul> mFormationSoulList;

    private ViewObj mViewObj;

    /// <summary>
    /// Maps a list index to the row object currently bound to it. Reset clears it on each Init.
    /// </summary>
    private Dictionary<int, FormationSoulObj> mItemList = new Dictionary<int, FormationSoulObj>();

    public void OpenWindow()
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }
        OpenWin();

        UIExtend.SetOnClick(mViewObj.BtnMask, delegate ()
        {
            CloseWindow();
        });
        Init();
    }


    /// <summary>
    /// 初始化详细信息
    /// </summary>
    private void Init()
    {
        var soulDic = PlayerPrefsBridge.Instance.FormatAccessor.GetAllSoulPoint(PlayerPrefsBridge.Instance.ChildAccessor.ChildDic);

        // Index i maps to SoulType value i + 1, matching the label order in TextList. A type with
        // no points shows 0.
        for(int i = 0; i < 5; i++)
        {
            var curSoulType = (Soul.SoulType)(i + 1);
            var curSoulPoint = soulDic.ContainsKey(curSoulType) ? soulDic[curSoulType] : 0;
            mViewObj.TextList[i].text = curSoulPoint.ToString();
        }

        var iter = FormationSoul.FormationSoulFetcher.GetFormationSoulAll();
        mFormationSoulList = new List<FormationSoul>();
        foreach (var child in iter)
        {
            var curFormationSoul = child;
            // IsActive is written onto each fetched entry; ordering here and InitItem both read
            // it.
            curFormationSoul.IsActive = FormationSoul.CanActive(curFormationSoul, soulDic);
            if (curFormationSoul.IsActive)
            {
                // Active entries are inserted at the front, so they come out in reverse fetch
                // order while inactive ones keep their order. For example, fetching A (active), B
                // and C (active) gives C, A, B.
                mFormationSoulList.Insert(0, curFormationSoul);
            }
            else
            {
                mFormationSoulList.Add(curFormationSoul);
            }
        }
        // The scroll is moved back to the top and the index map is cleared before the scroller is
        // rebuilt for the new count.
        mViewObj.ResetSiteScroll();
        Reset();
        mViewObj.Scroller.Init(n =>
        {
            FreshScrollItem(n);
        }, mFormationSoulList.Count);
    }

    /// <summary>
    /// 滚动状态栏
    /// </summary>
    /// <param name="index"></param>
    public void FreshScrollItem(int index)
    {
        // Out-of-range or null entries are logged and skipped.
        if (index >= mFormationSoulList.Count || mFormationSoulList[index] == null)
        {
            TDebug.LogError(string.Format("Item不存在；index:{0}", index));
            return;
        }
        FormationSoulObj item;
        // A recycled row is reused when available. Otherwise a new one is instantiated from the
        // template under RootItem.
        if (mViewObj.Scroller._unUsedQueue.Count > 0)
        {
            item = (FormationSoulObj)mViewObj.Scroller._unUsedQueue.Dequeue();
        }
        else
        {
            item = new FormationSoulObj();
            item.Init(mViewObj.Scroller.GetNewObj(mViewObj.RootItem, mViewObj.Part_ItemFormationSoul));
        }
        item.Scroller = mViewObj.Scroller;
        item.Index = index;
        // Registered with the scroller's live item list, where it is tracked with its Scroller and
        // Index.
        mViewObj.Scroller._itemList.Add(item);

        item.InitItem(mFormationSoulList[index]);

        // A later binding of the same index replaces the earlier row.
        if (!mItemList.ContainsKey(index))
        {
            mItemList.Add(index, item);
        }
        else
        {
            mItemList[index] = item;
        }
    }

    public void Reset()
    {
        mItemList.Clear();
    }

    public class ViewObj
    {
        public GameObject Part_ItemFormationSoul;
        public UIScroller Scroller;
        public Transform RootItem;

        public Text TextJin;
        public Text TextMu;
        public Text TextShui;
        public Text TextHuo;
        public Text TextTu;
        public Button BtnMask;

        public Text TextNull;

        public List<Text> TextList;

        public ViewObj(UIViewBase view)
        {
            if (Part_ItemFormationSoul != null)
            {
                return;
            }
            Part_ItemFormationSoul = view.GetCommon<GameObject>("Part_ItemFormationSoul");
            Scroller = view.GetCommon<UIScroller>("Scroller");
            RootItem = view.GetCommon<Transform>("RootItem");

            TextJin = view.GetCommon<Text>("TextJin");
            TextMu = view.GetCommon<Text>("TextMu");
            TextShui = view.GetCommon<Text>("TextShui");
            TextHuo = view.GetCommon<Text>("TextHuo");
            TextTu = view.GetCommon<Text>("TextTu");
            BtnMask = view.GetCommon<Button>("BtnMask");

            TextNull = view.GetCommon<Text>("TextNull");

            TextList = new List<Text>();
            TextList.Add(TextJin);
            TextList.Add(TextMu);
            TextList.Add(TextShui);
            TextList.Add(TextHuo);
            TextList.Add(TextTu);
        }

        /// <summary>
        /// Stops any scroll inertia, sets RootItem's local y to 0 and calls OnValueChange with zero
        /// so the scroller recomputes its visible rows.
        /// </summary>
        public void ResetSiteScroll()
        {
            Scroller.ScrollView.StopMovement();
            Vector3 pos = RootItem.localPosition;
            RootItem.localPosition = new Vector3(pos.x, 0, pos.z);
            Scroller.OnValueChange(Vector2.zero);
        }
    }

    public class FormationSoulObj : ItemIndexObj
    {
        public Text TextName;
        public Text TextDesc;
        public Text TextAttr;
        public Text TextState;

        public override void Init(UIViewBase view)
        {
            if (View != null) { return; }
            base.Init(view);

            TextName = view.GetCommon<Text>("TextName");
            TextDesc = view.GetCommon<Text>("TextDesc");
            TextAttr = view.GetCommon<Text>("TextAttr");
            TextState = view.GetCommon<Text>("TextState");
        }

        /// <summary>
        /// Attribute lines are joined with "\r\n" placed only between lines. PromValue is read at
        /// every index of PromType, so it needs at least as many entries.
        /// </summary>
        public void InitItem(FormationSoul formationSoul)
        {
            TextName.text = formationSoul.Name;
            TextDesc.text = formationSoul.Desc;
            TextAttr.text = string.Empty;
            for(int i = 0; i < formationSoul.PromType.Length; i++)
            {
                if(TextAttr.text!=string.Empty) 
                {
                    TextAttr.text += "\r\n";
                }
                TextAttr.text += string.Format("{0}+{1}", TUtility.TryGetAttrTypeStr(formationSoul.PromType[i]),TUtility.TryGetValOfAttr(formationSoul.PromType[i], formationSoul.PromValue[i]));
            }
            // Active entries show "已激活" in green, and inactive ones show "未激活" in gray.
            if (formationSoul.IsActive)
            {
                TextState.text = "已激活";
                TextState.color = new Color(17/255.0f,118 / 255.0f, 34 / 255.0f);
            }
            else
            {
                TextState.text = "未激活";
                TextState.color = Color.gray;
            }
        }
    }
}
