/*
 * Shows the player's runes of one subtype that are not yet placed in the current formation,
 * together with up to ten slot buttons for the runes already placed, and sends equip and unequip
 * requests to the server. OpenWindow builds the ViewObj once, then Init resets the scroll,
 * rebuilds the rune list, redraws the slots and registers the reply handler. The scroller calls
 * FreshScrollItem for each visible row and reuses RuneObj rows from its queue. An equip click
 * records the row index in mCurEquipIndex before sending, so that S2C_AssemRune can decide whether
 * to update that single row or rebuild the whole list.
 */
using System.Collections.Generic;
using Debug = TDebug;
using UnityEngine;

public class Window_AssemRune : WindowBase
{
    //ui obj
    public class ViewObj
    {
        #region 组件列表
        // option item prefab
        public GameObject Part_ItemRuneAssem;

        public Transform RootItem;
        public UIScroller Scroller;

        /// <summary>
        /// The ten slot buttons are also gathered into BtnAssemList in this order, so list position
        /// i is slot i in FreshAssemInfo.
        /// </summary>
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

        public UnityEngine.UI.Button BtnMask;
        public UnityEngine.UI.Text TextNull;
        #endregion
        public List<TextButton> BtnAssemList;
        public ViewObj(UIViewBase view)
        {
            Part_ItemRuneAssem = view.GetCommon<GameObject>("Part_ItemRuneAssem");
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
            BtnMask = view.GetCommon<UnityEngine.UI.Button>("BtnMask");
            TextNull = view.GetCommon<UnityEngine.UI.Text>("TextNull");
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
        /// Stops any scroll inertia and moves the content back to y = 0. It then tells the scroller
        /// the value changed, so the visible rows are worked out again from the top.
        /// </summary>
        public void ResetSiteScroll()
        {
            Scroller.ScrollView.StopMovement();
            Vector3 tempPos = RootItem.localPosition;
            RootItem.localPosition = new Vector3(tempPos.x, 0, tempPos.z);
            Scroller.OnValueChange(Vector2.zero);
        }
    }


    // option item obj
    public class RuneObj : ItemIndexObj
    {
        public UnityEngine.UI.Button BtnEquip;
        public UnityEngine.UI.Text TextName;
        public UnityEngine.UI.Text TextAttr0;
        public UnityEngine.UI.Text TextAttr1;
        public UnityEngine.UI.Text TextAttr2;
        /// <summary>
        /// The Idx of the rune this row shows; S2C_AssemRune compares it with the refreshed list to
        /// find the row again.
        /// </summary>
        public int RuneIdx;
        public List<UnityEngine.UI.Text> TextAttrList;
        public override void Init(UIViewBase view)
        {
            // Rows taken from the scroller's unused queue already have a View, so a second Init on
            // them returns early and leaves their bound components as they are.
            if (View != null)
                return;
            base.Init(view);
            BtnEquip = view.GetCommon<UnityEngine.UI.Button>("BtnEquip");
            TextName = view.GetCommon<UnityEngine.UI.Text>("TextName");
            TextAttr0 = view.GetCommon<UnityEngine.UI.Text>("TextAttr0");
            TextAttr1 = view.GetCommon<UnityEngine.UI.Text>("TextAttr1");
            TextAttr2 = view.GetCommon<UnityEngine.UI.Text>("TextAttr2");
            TextAttrList = new List<UnityEngine.UI.Text>();
            TextAttrList.Add(TextAttr0);
            TextAttrList.Add(TextAttr1);
            TextAttrList.Add(TextAttr2);
        }
        /// <summary>
        /// Fills the row from a rune: its quality-coloured name with the count, then one line for
        /// each of its first three attributes. AttrType and AttValue are read at the same index.
        /// </summary>
        public void InitItem(Rune rune)
        {
            RuneIdx = rune.Idx;
            TextName.text = string.Format("{0}×{1}", TUtility.GetTextByQuality(rune.Name, rune.Quality), rune.CurNum);
            for (int i = 0; i < TextAttrList.Count; i++)
            {
                if (i < rune.AttrType.Length)
                {
                    TextAttrList[i].text = string.Format("{0}:+{1}", TUtility.TryGetAttrTypeStr(rune.AttrType[i]), TUtility.TryGetValOfAttr(rune.AttrType[i], rune.AttValue[i]));
                }
                else
                {
                    // Slots beyond the rune's attribute count are cleared, so a reused row does
                    // not keep text from the rune it showed before.
                    TextAttrList[i].text = string.Empty;
                }
            }
        }
    }
    ViewObj mViewObj;

    /// <summary>
    /// The subtype this window is filtering by; Init overwrites it on every OpenWindow.
    /// </summary>
    Rune.RuneSubType mCurType = Rune.RuneSubType.Red;
    List<Rune> mRuneList;
    /// <summary>
    /// Maps a list index to the row object last bound to it, so the reply handler can reach the row
    /// the equip button was pressed on.
    /// </summary>
    Dictionary<int, RuneObj> mItemList = new Dictionary<int, RuneObj>();
    int mCurEquipIndex = -1; //装配求回包在列表上的索引

    /// <summary>
    /// The number of unlocked slots that are still empty, counted by FreshAssemInfo;
    /// BtnEvt_AssemRune refuses to send a request when it is zero.
    /// </summary>
    int tempRuneAssem = 0;
    public Window_AssemRune()
    {

    }
    public void OpenWindow(Rune.RuneSubType type)
    {
        // The view bindings are built only on the first open and then reused on later opens.
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }
        OpenWin();
        Init(type);
    }
    //初始化窗口
    void Init(Rune.RuneSubType type)
    {
        // The type must be set before the steps below, because all of them read mCurType.
        mCurType = type;
        mViewObj.ResetSiteScroll();
        InitOwnRune();
        FreshAssemInfo();

        RegisterNetCodeHandler(NetCode_S.AssemRune, S2C_AssemRune);
        //遮罩关闭按钮 绑定事件
        mViewObj.BtnMask.SetOnClick(()=> { CloseWin(); });
    }
    
    public void CloseWin()
    {
        CloseWindow();
    }
    /// <summary>
    /// Sorts by Level * 10 + Quality, highest first. For example, level 3 quality 2 gives 32, which
    /// ranks above level 2 quality 5 with 25; level decides the order only while quality stays
    /// below 10.
    /// </summary>
    List<Rune> GetAllRune()
    {
        List<Rune> tempAll = PlayerPrefsBridge.Instance.GetRuneAllListCopy();

        tempAll.Sort((x, y) =>
        {
            int xval = x.Level * 10 + x.Quality;
            int yval = y.Level * 10 + y.Quality;
            return yval.CompareTo(xval);
        });
        return tempAll;
    }
    /// <summary>
    /// Keeps the runes whose SubType matches, then subtracts the placed ones. Each placed Idx under
    /// mCurType lowers CurNum on the first matching entry and drops that entry at zero. For
    /// example, owning 3 of idx 7 with two placed shows ×1, and owning 1 with one placed hides the
    /// rune.
    /// </summary>
    List<Rune> GetUnEquipRune(Rune.RuneSubType subType, List<Rune> runeAll)
    {
        List<Rune> tempList = new List<Rune>();
        var typeDic = PlayerPrefsBridge.Instance.FormatAccessor.RuneDic;

        //先筛选目标符文
        for (int i = 0, icount = runeAll.Count; i < icount; i++)
        {
            if (runeAll[i].SubType == subType)
            {
                tempList.Add(runeAll[i]);
            }
        }

        //再筛选掉已经放置的符文
        if (!typeDic.ContainsKey(mCurType))
            return tempList;
        List<int> tempRuneIdxList = typeDic[mCurType];
        for (int i = 0, icount = tempRuneIdxList.Count; i < icount; i++)
        {
            for (int j = 0; j < tempList.Count; j++)
            {
                if (tempList[j].Idx == tempRuneIdxList[i])
                {
                    tempList[j].CurNum--;
                    if (tempList[j].CurNum <= 0)
                    {
                        tempList.RemoveAt(j);
                    }
                    // Stopping after the first match means each placed idx uses up exactly one
                    // copy.
                    break;
                }
            }
        }
        return tempList;
    }
    /// <summary>
    /// Rebuilds the visible list and restarts the scroller with the new count. The empty-list text
    /// is shown when nothing is left. mItemList is cleared first so no stale index-to-row entries
    /// remain.
    /// </summary>
    void InitOwnRune()
    {
        mRuneList = GetUnEquipRune(mCurType, GetAllRune());
        mViewObj.TextNull.gameObject.SetActive(mRuneList.Count <= 0);
        Reset();
        mViewObj.Scroller.Init((n) => { FreshScrollItem(n); }, mRuneList.Count);
    }
    /// <summary>
    /// Big runes use the formation's RuneLarge slot count, and every other subtype uses RuneSmall.
    /// </summary>
    void FreshAssemInfo()
    {
        Formation tempformation = Formation.FormationFetcher.GetFormationByCopy(PlayerPrefsBridge.Instance.FormatAccessor.FormatId);
        //可安装符文孔
        int tempruneAssemCalc = tempformation.RuneSmall;
        switch (mCurType)
        {
            case Rune.RuneSubType.Big:
                {
                    tempruneAssemCalc = tempformation.RuneLarge;
                    break;
                }
            case Rune.RuneSubType.Red:
                {
                    tempruneAssemCalc = tempformation.RuneSmall;
                    break;
                }
            case Rune.RuneSubType.Yellow:
                {
                    tempruneAssemCalc = tempformation.RuneSmall;
                    break;
                }
            case Rune.RuneSubType.Blue:
                {
                    tempruneAssemCalc = tempformation.RuneSmall;
                    break;
                }
        }
        tempRuneAssem = 0;
        //已经装配的符文
        var typeDic = PlayerPrefsBridge.Instance.FormatAccessor.RuneDic;
        List<int> tempRuneIdxList = typeDic.ContainsKey(mCurType) ? typeDic[mCurType] : new List<int>();

        // For example, with 4 unlocked slots and 2 placed runes, slots 0 and 1 show their runes
        // and can be clicked to unload. Slots 2 and 3 are empty and give tempRuneAssem = 2. Slots
        // 4 to 9 are locked and greyed out.
        for (int i = 0; i < mViewObj.BtnAssemList.Count; i++)
        {
            if (i > tempruneAssemCalc - 1)//不可安装
            {
                mViewObj.BtnAssemList[i].enabled = false;
                mViewObj.BtnAssemList[i].image.color = TUtility.Color_Btn_Disable;
                mViewObj.BtnAssemList[i].TextBtn.text = "暂 未 解 锁";
            }
            else if (i > tempRuneIdxList.Count - 1)//未装配
            {

                mViewObj.BtnAssemList[i].enabled = false;
                mViewObj.BtnAssemList[i].image.color = Color.white;
                mViewObj.BtnAssemList[i].TextBtn.text = "暂 未 装 配";
                tempRuneAssem++;
            }
            else
            {
                // tempIdx is declared inside the loop, so each button's click handler captures its
                // own rune idx.
                int tempIdx = tempRuneIdxList[i];
                Rune tempRune = Rune.RuneFetcher.GetRuneByCopy(tempIdx);

                mViewObj.BtnAssemList[i].enabled = true;
                mViewObj.BtnAssemList[i].image.color = Color.white;
                mViewObj.BtnAssemList[i].TextBtn.text = TUtility.GetTextByQuality(tempRune.Name, tempRune.Quality);
                //已装配
                mViewObj.BtnAssemList[i].SetOnClick(() => { BtnEvt_UnLoadRune(tempIdx); });
            }
        }
    }
    //滚动列表加载
    public void FreshScrollItem(int index)
    {
        // The index must lie within mRuneList; an out-of-range or null entry is logged and
        // produces no row.
        if (index >= mRuneList.Count || mRuneList[index] == null)
        {
            Debug.LogError(string.Format("Item不存在；index:{0}", index));
            return;
        }
        RuneObj tempobj = null;
        // Rows that have scrolled out are reused from the queue before any new object is
        // instantiated from the prefab.
        if (mViewObj.Scroller._unUsedQueue.Count > 0)
            tempobj = (RuneObj)mViewObj.Scroller._unUsedQueue.Dequeue();
        else
        {
            tempobj = new RuneObj();
            tempobj.Init(mViewObj.Scroller.GetNewObj(mViewObj.RootItem, mViewObj.Part_ItemRuneAssem));
        }
        tempobj.Scroller = mViewObj.Scroller;
        tempobj.Index = index;
        mViewObj.Scroller._itemList.Add(tempobj);

        tempobj.InitItem(mRuneList[index]);
        // The handler captures the list index, not the rune, so it depends on mRuneList still
        // having the same order when the button is clicked.
        tempobj.BtnEquip.SetOnAduioClick(() => { BtnEvt_AssemRune(index); });
        if (!mItemList.ContainsKey(index))
        {
            mItemList.Add(index, tempobj);
        }
        else
        {
            mItemList[index] = tempobj;
        }

    }

    /// <summary>
    /// Clears only the index-to-row map; the scroller's own lists are left unchanged.
    /// </summary>
    public void Reset()
    {
        mItemList.Clear();
    }
    //装配符文
    public void BtnEvt_AssemRune(int index)
    {
        // tempRuneAssem comes from the last FreshAssemInfo call, so it reflects the slots as they
        // were last drawn.
        if (tempRuneAssem <= 0)
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("符文装配已满", Color.black);
            return;
        }

        mCurEquipIndex = index;

        //idx
        int tempruneidx = mRuneList[index].Idx;
        //当前指定符文
        Rune tempRune = Rune.RuneFetcher.GetRuneByCopy(tempruneidx);

        //已经装配神不能装配同类
        if (tempRune.TypeValue > 0)
        {
            //已经装配的符文
            var typeDic = PlayerPrefsBridge.Instance.FormatAccessor.RuneDic;
            if (typeDic.ContainsKey(mCurType))
            {
                List<int> tempRuneIdxList = typeDic[mCurType];
                for (int i = 0; i < tempRuneIdxList.Count; i++)
                {
                    var tempRune1 = Rune.RuneFetcher.GetRuneByCopy(tempRuneIdxList[i]);
                    if (tempRune1.TypeValue == tempRune.TypeValue)
                    {
                        UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("该符文只能装配一个", Color.black);
                        return;
                    }
                }
            }
        }

        Debug.LogFormat("装配====={0}", tempRune.Name);

        // Sets the loading flag, which stays on until the reply handler clears it.
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_AssemRune(tempruneidx, true));
    }
    /// <summary>
    /// The slots are always redrawn. After an equip from this window, the list is rebuilt and the
    /// pressed row is looked up again by RuneIdx. If that rune still has copies left, only its
    /// count label is updated. If it is gone, or the row cannot be found, the whole list is
    /// rebuilt.
    /// </summary>
    void S2C_AssemRune(System.IO.BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        var rePacket = MessageBridge.Instance.S2C_AssemRune(ios);

        FreshAssemInfo();

        int tempGoodIndex = -1;
        // mCurEquipIndex is still -1 when the reply comes from an unload, since BtnEvt_UnLoadRune
        // never sets it, so that path goes straight to a full rebuild.
        if (mCurEquipIndex != -1)
        {
            mRuneList = GetUnEquipRune(mCurType, GetAllRune());

            RuneObj tempequiprune = TAppUtility.Instance.GetIndexItemByIndex(mItemList, mCurEquipIndex);
            if (tempequiprune != null)
            {
                //从新在列表中找出他的位置
                for (int i = 0; i < mRuneList.Count; i++)
                {
                    if (mRuneList[i].Idx == tempequiprune.RuneIdx)
                    {
                        if (mRuneList[i].CurNum > 0)
                        {
                            tempGoodIndex = i;
                        }
                        break;
                    }
                }
            }
            if (tempGoodIndex > -1)
            {
                tempequiprune.TextName.text = string.Format("{0}×{1}", TUtility.GetTextByQuality(mRuneList[tempGoodIndex].Name, mRuneList[tempGoodIndex].Quality), mRuneList[tempGoodIndex].CurNum);
            }
            else
            {
                InitOwnRune();
            }
            // Reset so that the next reply, such as one from an unload, is not treated as coming
            // from this equip.
            mCurEquipIndex = -1;
            PlayerPrefsBridge.Instance.FreshPromAchieve();
        }
        else
        {
            //界面重新初始化
            InitOwnRune();
        }
    }
    /// <summary>
    /// Sends the same request as equipping, but with false, for the placed rune idx captured on the
    /// slot button.
    /// </summary>
    public void BtnEvt_UnLoadRune(int idx)
    {
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_AssemRune(idx, false));
    }
}
