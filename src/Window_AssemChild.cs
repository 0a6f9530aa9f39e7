/*
 * Lets the player place owned children into the current formation's partner slots and remove them
 * again. A scrolling list on the right shows every owned child, marked when it is already in the
 * formation; ten slot buttons on the left show the formation's slots as locked, empty or filled.
 * Assigning or removing sends a request and sets the loading flag; the server reply clears the
 * flag and refreshes the slots. After an assign, only the assigned row and the cached child list
 * are updated. After a removal, the whole list is rebuilt. mCurEquipIndex carries which kind of
 * request is pending from the click to the reply.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.IO;
using NetPacket;


public class Window_AssemChild : WindowBase
{
    private ViewObj mViewObj;
    private List<ChildData> mChildList;
    /// <summary>
    /// Maps a scroll row index to the row object last bound to it, so a button click and the server
    /// reply can find that row again.
    /// </summary>
    private Dictionary<int, ChildObj> mItemList = new Dictionary<int, ChildObj>();
    /// <summary>
    /// Row index of a pending assign request, or -1 when no assign is pending; a removal leaves it
    /// at -1.
    /// </summary>
    private int mCurEquipIndex = -1;
    /// <summary>
    /// Both counts are set by FreshAssemInfo and read by BtnEvt_AssemChild as the capacity check.
    /// </summary>
    private int maxEquipNum = 0;
    private int curEquipNum = 0;

    public void OpenWindow()
    {
        if(mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }
      
        OpenWin();
        Init();
    }

    void Init()
    {
        // Scrolls the list back to the top before it is rebuilt, so a reopened window doesn't keep
        // the old scroll offset.
        mViewObj.ResetSiteScroll();
        //右侧列表Init
        InitOwnChild();
        //左侧上阵item列表
        FreshAssemInfo();
      
        //Button
        UIExtend.SetOnClick(mViewObj.BtnMask, CloseWin);
      
        //注册事件
        RegisterNetCodeHandler(NetCode_S.AssemChild, S2C_AssemChild);
    }

    void CloseWin()
    {
        CloseWindow();
    }

    //init右侧每一个项
    void InitOwnChild()
    {
        // Copies the owned children into a list and sets each one's isEquip flag from whether its
        // Idx appears in the formation's child list; rows read that flag when they are bound.
        mChildList = new List<ChildData>(PlayerPrefsBridge.Instance.ChildAccessor.ChildDic.Values);
        //标记已经上阵的
        List<int> assemList = PlayerPrefsBridge.Instance.FormatAccessor.ChildList;
        for (int i = mChildList.Count - 1; i >= 0; i--)
        {
            if (assemList.Contains(mChildList[i].Idx))
            {
                mChildList[i].isEquip = true;
            }
            else
            {
                mChildList[i].isEquip = false;
            }
           
        }

        mViewObj.TextNull.gameObject.SetActive(mChildList.Count <= 0);
       
        // The index-to-row map is cleared before the scroller is set up with the new count, so
        // entries from an earlier list don't linger.
        Reset();
        mViewObj.Scroller.Init((int n) => { FreshScrollItem(n); }, mChildList.Count);
        
        // Resets the pending assign so that the next reply is not treated as an assign unless a
        // new click sets it.
        mCurEquipIndex = -1;
        
    }

    public void FreshScrollItem(int index)
    {
        // An index past the list end or a null entry is logged and the row is left unbound.
        if (index >= mChildList.Count || mChildList[index] == null)
        {
            TDebug.LogError(string.Format("Item不存在；index:{0}", index));
            return;
        }
        ChildObj item;
        // Row objects returned to the scroller's unused queue are reused; a new object and its
        // view are built only when the queue is empty.
        if (mViewObj.Scroller._unUsedQueue.Count > 0)
        {
            item = (ChildObj)mViewObj.Scroller._unUsedQueue.Dequeue();
        }
        else
        {
            item = new ChildObj();
            item.Init(mViewObj.Scroller.GetNewObj(mViewObj.RootItem, mViewObj.Part_ItemChildAssem));
        }
        item.Scroller = mViewObj.Scroller;
        item.Index = index;

        mViewObj.Scroller._itemList.Add(item);
        item.InitItem(mChildList[index]);
        item.childIdx = mChildList[index].Idx;

        //btn事件
        int tempIndex = index;
        UIExtend.SetOnClick(item.BtnEquip, () => { BtnEvt_AssemChild(tempIndex); });
        // A row index bound again, for example after scrolling, replaces the earlier object in the
        // map.
        if (!mItemList.ContainsKey(index))
        {
            mItemList.Add(index, item);
        }
        else
        {
            mItemList[index] = item;
        }
    }


    //阵型是否上阵成功都调用
    void FreshAssemInfo()
    {
        Formation assemInfo = Formation.FormationFetcher.GetFormationByCopy(PlayerPrefsBridge.Instance.FormatAccessor.FormatId);
        // With no formation found, the slots are left as they were and the counts keep their last
        // values; on a first open both stay 0, so 0 >= 0 makes every assign attempt report that
        // the roster is full.
        if (assemInfo == null)
        {
            return;
        }


        maxEquipNum = assemInfo.PartnerSlot;
        List<int> canAssemList = PlayerPrefsBridge.Instance.FormatAccessor.ChildList;
        // Only slots below PartnerSlot that hold a child are counted, so children in the list past
        // the unlocked slots don't use up capacity.
        curEquipNum = 0;
        for (int i = 0; i < mViewObj.BtnAssemList.Count; i++)
        {
            // Example: PartnerSlot 3 and child list [a, b] give slots 0 and 1 the children's
            // names, slot 2 the empty state, and slots 3 to 9 the locked state. Only the ten
            // buttons are drawn, whatever the slot count.
            if (i > (maxEquipNum - 1))
            {
                //未解锁
                mViewObj.BtnAssemList[i].enabled = false;
                mViewObj.BtnAssemList[i].image.color = TUtility.Color_Btn_Disable;
                mViewObj.BtnAssemList[i].TextBtn.text = "暂 未 解 锁";
                mViewObj.BtnAssemList[i].TextBtn.color = Color.black;
                mViewObj.BtnAssemList[i].TextBtn.GetComponent<Outline>().enabled = false;
            }
            else if (i > (canAssemList.Count - 1))
            {
                //可上阵-空缺
                mViewObj.BtnAssemList[i].enabled = false;
                mViewObj.BtnAssemList[i].image.color = Color.white;
                mViewObj.BtnAssemList[i].TextBtn.text = "暂 未 添 加";
                mViewObj.BtnAssemList[i].TextBtn.color = Color.black;
                mViewObj.BtnAssemList[i].TextBtn.GetComponent<Outline>().enabled = false;
            }

            else
            {
                //已经上阵
                int tempIdx = canAssemList[i];
                Child partner = Child.ChildFetcher.GetChildByCopy(tempIdx);
                mViewObj.BtnAssemList[i].enabled = true;
                mViewObj.BtnAssemList[i].image.color = Color.white;
                mViewObj.BtnAssemList[i].TextBtn.text = partner.Name;
                mViewObj.BtnAssemList[i].TextBtn.color = new Color(206 / 255.0f, 183 / 255.0f, 52 / 255.0f);
                mViewObj.BtnAssemList[i].TextBtn.GetComponent<Outline>().enabled = true;
                // tempIdx is declared inside the loop, so each filled slot's button removes its
                // own child.
                UIExtend.SetOnClick(mViewObj.BtnAssemList[i], () => { BtnEvt_UnLoadChild(tempIdx); });
                curEquipNum++;
            }
        }
    }

    //btn上阵子将
    public void BtnEvt_AssemChild(int index)
    {
        //人数已满
        if (curEquipNum >= maxEquipNum)
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("当前上阵盟友数已达上限", Color.black);
            return;
        }
        mCurEquipIndex = index;
        // Looks up the child through the row object bound to this index, not through mChildList.
        int childIdx = mItemList[index].childIdx;
        // The loading flag stays set until the S2C_AssemChild reply clears it.
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_AssemChild(childIdx,true));
    }

    //下阵
    public void BtnEvt_UnLoadChild(int idx)
    {
        UIRootMgr.Instance.IsLoading = true;
        // mCurEquipIndex is left as is, which is -1 after any earlier reply, so the reply takes
        // the branch that rebuilds the whole list.
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_AssemChild(idx,false));
    }

    private void S2C_AssemChild(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        S2C_AssemChild info = MessageBridge.Instance.S2C_AssemChild(ios);
        //1.阵型item
        FreshAssemInfo();

        //2.childlist
        if (mCurEquipIndex != -1)
        {
            // On an assign, only the matching row is marked and its button disabled; if no row is
            // found for the index, that visual update is skipped.
            ChildObj temp = TAppUtility.Instance.GetIndexItemByIndex<ChildObj>(mItemList, mCurEquipIndex);
            if (temp != null)
            {
                temp.MarkEquip.SetActive(true);
                temp.BtnEquip.enabled = false;
            }
            mCurEquipIndex = -1;
            // The cached list and its flags are rebuilt without re-initialising the scroller, so
            // the rows on screen keep their objects and their scroll position.
            mChildList = new List<ChildData>(PlayerPrefsBridge.Instance.ChildAccessor.ChildDic.Values);
            //标记已经上阵的
            List<int> assemList = PlayerPrefsBridge.Instance.FormatAccessor.ChildList;
            for (int i = mChildList.Count - 1; i >= 0; i--)
            {
                if (assemList.Contains(mChildList[i].Idx))
                {
                    mChildList[i].isEquip = true;
                }
                else
                {
                    mChildList[i].isEquip = false;
                }
            }
            PlayerPrefsBridge.Instance.FreshPromAchieve();
            return;
        }

        else
        {
            // A removal can clear the mark of any row, so the whole list is rebuilt and rebound
            // from scratch.
            InitOwnChild();
        }
    }

    public void Reset()
    {
        mItemList.Clear();

    }

    public class ViewObj
    {
        public GameObject Part_ItemChildAssem;
        public Transform RootItem;
        public UIScroller Scroller;

        public TextButton BtnEquipRune0;
        public TextButton BtnEquipRune1;
        public TextButton BtnEquipRune2;
        public TextButton BtnEquipRune3;
        public TextButton BtnEquipRune4;
        public TextButton BtnEquipRune5;
        public TextButton BtnEquipRune6;
        public TextButton BtnEquipRune7;
        public TextButton BtnEquipRune8;
        public TextButton BtnEquipRune9;
        /// <summary>
        /// Holds the ten slot buttons in slot order, so list index i is formation slot i.
        /// </summary>
        public List<TextButton> BtnAssemList;

        public Button BtnMask;
        public Text TextNull;

        public ViewObj(UIViewBase view)
        {
            if (Part_ItemChildAssem != null) { return; }
            Part_ItemChildAssem = view.GetCommon<GameObject>("Part_ItemChildAssem");
            RootItem = view.GetCommon<Transform>("RootItem");
            Scroller = view.GetCommon<UIScroller>("Scroller");
            BtnEquipRune0 = view.GetCommon<TextButton>("BtnEquipRune0");
            BtnEquipRune1 = view.GetCommon<TextButton>("BtnEquipRune1");
            BtnEquipRune2 = view.GetCommon<TextButton>("BtnEquipRune2");
            BtnEquipRune3 = view.GetCommon<TextButton>("BtnEquipRune3");
            BtnEquipRune4 = view.GetCommon<TextButton>("BtnEquipRune4");
            BtnEquipRune5 = view.GetCommon<TextButton>("BtnEquipRune5");
            BtnEquipRune6 = view.GetCommon<TextButton>("BtnEquipRune6");
            BtnEquipRune7 = view.GetCommon<TextButton>("BtnEquipRune7");
            BtnEquipRune8 = view.GetCommon<TextButton>("BtnEquipRune8");
            BtnEquipRune9 = view.GetCommon<TextButton>("BtnEquipRune9");
            BtnMask = view.GetCommon<Button>("BtnMask");
            TextNull = view.GetCommon<Text>("TextNull");



            BtnAssemList = new List<TextButton>();
            BtnAssemList.Add(BtnEquipRune0);
            BtnAssemList.Add(BtnEquipRune1);
            BtnAssemList.Add(BtnEquipRune2);
            BtnAssemList.Add(BtnEquipRune3);
            BtnAssemList.Add(BtnEquipRune4);
            BtnAssemList.Add(BtnEquipRune5);
            BtnAssemList.Add(BtnEquipRune6);
            BtnAssemList.Add(BtnEquipRune7);
            BtnAssemList.Add(BtnEquipRune8);
            BtnAssemList.Add(BtnEquipRune9);
        }

        /// <summary>
        /// Stops any scroll motion, moves the content root to y 0 while keeping x and z, and calls
        /// OnValueChange with a zero offset to match that position.
        /// </summary>
        public void ResetSiteScroll()
        {
            Scroller.ScrollView.StopMovement();
            Vector3 oldPos = this.RootItem.localPosition;
            this.RootItem.localPosition = new Vector3(oldPos.x, 0, oldPos.z);
            Scroller.OnValueChange(Vector2.zero);
        }
    }


    /// <summary>
    /// Row object for one owned child in the scroller; it can be reused for another child when the
    /// scroller hands it back.
    /// </summary>
    public class ChildObj : ItemIndexObj
    {
        public Button BtnEquip;
        public Text TextName;
        public Text TextAttr0;
        public Text TextAttr1;
        public GameObject MarkEquip;
        public List<Text> TextAttrList;
        public int childIdx;

        public ChildObj() : base() { }

        public override void Init(UIViewBase view)
        {
            // Returns early once View is set, so a reused row object keeps its first lookups.
            if (View != null) { return; }
            base.Init(view);
            BtnEquip = view.GetCommon<Button>("BtnEquip");
            TextName = view.GetCommon<Text>("TextName");
            TextAttr0 = view.GetCommon<Text>("TextAttr0");
            TextAttr1 = view.GetCommon<Text>("TextAttr1");
            MarkEquip = view.GetCommon<GameObject>("MarkEquip");
            TextAttrList = new List<Text>();
            TextAttrList.Add(TextAttr0);
            TextAttrList.Add(TextAttr1);
        }

        public void InitItem(ChildData data)
        {
            TextName.text = data.Name;
            ChildResult result = ChildResult.ChildResultFetcher.GetChildResultByCopy(data.FateIdx);
            // When no result is found, the row shows failure text and returns before the equip
            // mark and button are updated.
            if (result == null)
            {
                TextAttr0.text = "获取失败";
                TextAttr1.text = string.Empty;
                return;
            }

            // An equipped child shows the mark and cannot be assigned again from its row.
            MarkEquip.SetActive(data.isEquip);
            BtnEquip.enabled = !data.isEquip;

            Soul soulBase;
            var soulDic = result.GetSoulValueDic(data.GetBattleValue());
            int index = 0;
            // Each soul type in the dictionary gives one text line, and only the first two are
            // shown because TextAttrList has two entries. A soul value whose index falls outside
            // NameList gets an empty name. Example: a value index of 2 shows NameList[2] with
            // quality 1, since the quality passed is the value index minus 1. If the dictionary
            // has fewer than two entries, the remaining text keeps its earlier content.
            foreach (var kvs in soulDic)
            {
                var soulTy = kvs.Key;
                soulBase = Soul.SoulFetcher.GetSoulByCopy(soulTy);
                var valueIndex = soulBase.GetValueIndex(soulDic[soulTy]);
                var temp = (valueIndex >= 0 && valueIndex < soulBase.NameList.Length) ? soulBase.NameList[valueIndex] : string.Empty;
                temp = string.Format("{0}：{1}", soulTy.GetDesc(), TUtility.GetTextByQuality(temp, valueIndex - 1));
                if (index < TextAttrList.Count)
                {
                    TextAttrList[index].text = temp;
                }
                index++;
            }
        }
    }
}
