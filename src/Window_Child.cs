/*
 * Builds three windows over the child data held by PlayerPrefsBridge. Window_Child lists children
 * in a recycling scroller and starts a paid develop run. Window_ChildCompare shows a child's
 * current attributes beside the pending develop result and sends the replace-or-give-up choice.
 * Window_ChildInfo shows one child's attributes in three tabs. Each window builds its ViewObj once
 * from named widgets in mViewBase and binds its button handlers when it opens. Server round trips
 * all set IsLoading, register a reply handler, send the request, then clear IsLoading and
 * unregister in the handler.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class Window_Child : WindowBase
{
    /// <summary>
    /// Caches the window's widgets by name; OpenWindow creates it only while mViewObj is null, so
    /// the lookups run once per window instance.
    /// </summary>
    public class ViewObj
    {
        public GameObject PanelChildList;
        public Transform RootItemChild;
        public GameObject Part_ItemChild;
        public GameObject PanelDevelop;
        public GameObject PanelDevelopCost;
        public UIScroller Scroller;
        public Button BtnQA;

        public ViewObj(UIViewBase view)
        {
            this.PanelChildList = view.GetCommon<GameObject>("PanelChildList");
            this.RootItemChild = view.GetCommon<Transform>("RootItemChild");
            this.Part_ItemChild = view.GetCommon<GameObject>("Part_ItemChild");
            this.PanelDevelop = view.GetCommon<GameObject>("PanelDevelop");
            this.PanelDevelopCost = view.GetCommon<GameObject>("PanelDevelopCost");
            this.Scroller = view.GetCommon<UIScroller>("Scroller");
            this.BtnQA = view.GetCommon<Button>("BtnQA");
        }
        
        /// <summary>
        /// Snaps the list back to its top. Stopping inertia first keeps the scroll view from moving
        /// the content again after the reset. Only the y of RootItemChild is zeroed, so x and z
        /// stay as they were. OnValueChange(Vector2.zero) makes the scroller recompute the visible
        /// rows for that position. InitChildList calls this before re-initializing the scroller
        /// with new data.
        /// </summary>
        public void ResetSiteScroll()
        {
            this.Scroller.ScrollView.StopMovement();
            var v = this.RootItemChild.localPosition;
            this.RootItemChild.localPosition = new Vector3(v.x, 0, v.z);
            this.Scroller.OnValueChange(Vector2.zero);
        }
    }
    /// <summary>
    /// One recycled row of the child list. FreshScrollItem either creates it or takes it back from
    /// the scroller's unused queue, so a row may show different ChildData over its life.
    /// </summary>
    public class ChidItemObj : ItemIndexObj
    {
        public Text TextName;
        public Text TextFate;
        public Button BtnDetial;
        public Button BtnDevelop;
        public Text TextBtnDevelop;
        public Text TextBtnDetial;

        /// <summary>
        /// The guard makes the lookups run once per instance: when View is already non-null they
        /// are skipped, so a reused row keeps the references it found first.
        /// </summary>
        public override void Init(UIViewBase view)
        {
            if (View != null)
            {
                return;
            }
            base.Init(view);
            this.TextName = view.GetCommon<Text>("TextName");
            this.TextFate = view.GetCommon<Text>("TextFate");
            this.BtnDetial = view.GetCommon<Button>("BtnDetial");
            this.BtnDevelop = view.GetCommon<Button>("BtnDevelop");
            this.TextBtnDevelop = view.GetCommon<Text>("TextBtnDevelop");
            this.TextBtnDetial = view.GetCommon<Text>("TextBtnDetial");
        }
        /// <summary>
        /// Fills the row from one ChildData. Only a FateIdx above zero triggers a fate lookup. A
        /// failed lookup gets its own fallback text, which differs from the text shown for a
        /// FateIdx of zero or below.
        /// </summary>
        public void InitItem(ChildData data)
        {
            this.TextName.text = data.Name;
            if (data.FateIdx > 0)
            {
                var fate = ChildResult.ChildResultFetcher.GetChildResultByCopy(data.FateIdx);
                if (fate != null)
                    this.TextFate.text = fate.Name;
                else
                    this.TextFate.text = "命运缺失";
            }
            else
                this.TextFate.text = "未知";

            // Develop enables both buttons. UnDevelop enables only the develop button and greys
            // the detail label with Color_Btn_Disable. Any other state disables both buttons and
            // greys both labels.
            if (data.State == Child.DevelopState.Develop)
            {
                this.BtnDetial.enabled = true;
                this.BtnDevelop.enabled = true;
                this.TextBtnDevelop.text = "再次培养";
                this.TextBtnDevelop.color = Color.white;
                this.TextBtnDetial.color = Color.white; 
            }
            else if (data.State == Child.DevelopState.UnDevelop)
            {
                this.BtnDetial.enabled = false;
                this.BtnDevelop.enabled = true;
                this.TextBtnDevelop.text = "开始培养";
                this.TextBtnDevelop.color = Color.white;
                this.TextBtnDetial.color = TUtility.Color_Btn_Disable; 
            }
            else
            {
                this.BtnDetial.enabled = false;
                this.BtnDevelop.enabled = false;
                this.TextBtnDevelop.text = "暂未解锁";
                this.TextBtnDevelop.color = TUtility.Color_Btn_Disable; 
                this.TextBtnDetial.color = TUtility.Color_Btn_Disable; 
            }
        }
    }
    /// <summary>
    /// Widgets of the cost prompt shown before a develop run. OpenCostPanel builds it once from the
    /// UIViewBase on PanelDevelopCost and refills its texts and handlers on each use.
    /// </summary>
    public class PanelCost
    {
        public Text TextMsg;
        public Button BtnUseDiamond;
        public Button BtnCancel;
        public Button BtnUsePotential;
        public Text TextDiamond;
        public Text TextPotential;
        public PanelCost(UIViewBase view)
        {
            if (this.TextMsg != null)
            {
                return;
            }
            this.TextMsg = view.GetCommon<Text>("TextMsg");
            this.BtnUseDiamond = view.GetCommon<Button>("BtnUseDiamond");
            this.BtnCancel = view.GetCommon<Button>("BtnCancel");
            this.BtnUsePotential = view.GetCommon<Button>("BtnUsePotential");
            this.TextDiamond = view.GetCommon<Text>("TextDiamond");
            this.TextPotential = view.GetCommon<Text>("TextPotential");
        }
    }
    //===============

    ViewObj mViewObj;

    //==============
    Panel_ChildDevelop mDevelopPanel;
    /// <summary>
    /// Created on the first OpenCostPanel call and reused afterwards.
    /// </summary>
    PanelCost mPanelCost;

    /// <summary>
    /// Maps a list index to the row currently bound to it. FreshScrollItem overwrites the entry
    /// when a row is rebound, and Reset empties the map when the list data is rebuilt.
    /// </summary>
    Dictionary<int, ChidItemObj> mChildItemDic = new Dictionary<int, ChidItemObj>();
    /// <summary>
    /// Holds the child values in the dictionary's enumeration order. The scroller's index n reads
    /// mDataList[n], so this list is replaced only together with Scroller.Init.
    /// </summary>
    List<ChildData> mDataList = new List<ChildData>();

    //===========
    public Window_Child()
        : base()
    {
    }
    /// <summary>
    /// Picks the panel from ChildDevelopAccessor. When ChildIdx is above zero and OverType is Not
    /// or WaitFinish, the develop panel is shown instead of the list. Every other case, including a
    /// ChildIdx of 0, rebuilds the child list.
    /// </summary>
    public void OpenWindow()
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }

        this.OpenWin();
        this.mViewObj.BtnQA.SetOnAduioClick(() =>
        {
            UIRootMgr.Instance.Introduce.ShowIntroduce("desc_child_develop_assem");
        });
        var developAccessor = PlayerPrefsBridge.Instance.ChildDevelopAccessor;
        if (developAccessor.ChildIdx > 0)
        {
            if (developAccessor.OverType == DevelopOverType.Not ||
                developAccessor.OverType == DevelopOverType.WaitFinish)
            {
                this.mViewObj.PanelChildList.SetActive(false);
                this.mViewObj.PanelDevelop.SetActive(true);
                if (this.mDevelopPanel == null)
                {
                    // CheckAddComponent runs only while mDevelopPanel is null, so later opens
                    // reuse the same Panel_ChildDevelop component.
                    this.mDevelopPanel = this.mViewObj.PanelDevelop.CheckAddComponent<Panel_ChildDevelop>();
                }
                this.mDevelopPanel.OpenPanel();
            }
            else
            {
                InitChildList();
            }
        }
        else
        {
            InitChildList();
        }
    }

    public void Reset()
    {
        this.mChildItemDic.Clear();
    }

    /// <summary>
    /// Called by the scroller with a row index when that row needs content. An out-of-range index
    /// or a null entry logs and returns before any row is taken. Otherwise a row is dequeued from
    /// _unUsedQueue if one is waiting, or a new one is instantiated from Part_ItemChild under
    /// RootItemChild. The row is registered in _itemList with its Scroller and Index before its
    /// content is filled.
    /// </summary>
    public void FreshScrollItem(int index)
    {
        if (index >= this.mDataList.Count || this.mDataList[index] == null)
        {
            TDebug.LogError(string.Format("Item不存在；index:{0}", index));
            return;
        }
        ChidItemObj item;
        if (this.mViewObj.Scroller._unUsedQueue.Count > 0)
            item = (ChidItemObj)this.mViewObj.Scroller._unUsedQueue.Dequeue();
        else
        {
            item = new ChidItemObj();
            item.Init(this.mViewObj.Scroller.GetNewObj(this.mViewObj.RootItemChild, this.mViewObj.Part_ItemChild));
        }

        item.Scroller = this.mViewObj.Scroller;
        item.Index = index;
        this.mViewObj.Scroller._itemList.Add(item);

        item.InitItem(this.mDataList[index]);
        // idx and isFirstDevelop are copied into locals, so the click lambdas keep the values for
        // this index at bind time instead of reading mDataList later, after InitChildList may have
        // replaced it.
        var idx = this.mDataList[index].Idx;
        var isFirstDevelop = this.mDataList[index].State == Child.DevelopState.UnDevelop;
        // The detail handler is bound only for Develop rows, matching InitItem, which enables
        // BtnDetial only in that state.
        if (this.mDataList[index].State == Child.DevelopState.Develop)
        {
            item.BtnDetial.SetOnAduioClick(() =>
            {
                BtnEvt_ChildArrti(idx);
            });
        }
        item.BtnDevelop.SetOnAduioClick(() =>
        {
            OpenCostPanel(idx, isFirstDevelop);
        });

        // A row rebound to index 3, for example, replaces the earlier entry for 3 instead of
        // throwing on a duplicate key.
        if (!this.mChildItemDic.ContainsKey(index))
            this.mChildItemDic.Add(index, item);
        else
            this.mChildItemDic[index] = item;
    }
    /// <summary>
    /// Rebuilds the list from the dictionary that GetChildDic returns for
    /// PartnerAccessor.ChildInfos. The scroll position is reset first. Then mDataList is replaced
    /// and mChildItemDic is cleared, and only after that does Scroller.Init get the new count, so
    /// each FreshScrollItem call reads the new list. On a null dictionary it logs and returns,
    /// leaving the panels as they were.
    /// </summary>
    void InitChildList()
    {
        this.mViewObj.ResetSiteScroll();
        var childDic = PlayerPrefsBridge.Instance.ChildAccessor.GetChildDic(PlayerPrefsBridge.Instance.PartnerAccessor.ChildInfos);
        if (childDic == null)
        {
            TDebug.LogError("后人获取失败");
            return;
        }
        this.mDataList = new List<ChildData>(childDic.Values);
        this.Reset();

        this.mViewObj.Scroller.Init((int n) =>
        {
            FreshScrollItem(n);
        }, this.mDataList != null ? this.mDataList.Count : 0);
        this.mViewObj.PanelChildList.SetActive(true);
        this.mViewObj.PanelDevelop.SetActive(false);
    }
    /// <summary>
    /// Opens the child info through the WindowBig_Sect window; when that window is not open,
    /// nothing happens.
    /// </summary>
    void BtnEvt_ChildArrti(int childIdx)
    {
        var main = UIRootMgr.Instance.GetOpenWindow<WindowBig_Sect>(WinName.WindowBig_Sect);
        if(main != null )
        {
            main.OpenChildInfoWindow(childIdx);
        }
    }
    /// <summary>
    /// Prepares and shows the cost prompt for one child. It stops early when StepCount is 1 or less
    /// and ShowStatus returns true. The prompt is raised with SetRootInTopLobby, its texts are
    /// refilled, and its three buttons are rebound to this childIdx each time, so the buttons act
    /// on the child whose prompt was opened last.
    /// </summary>
    void OpenCostPanel(int childIdx, bool isFirst)
    {
        var child = Child.ChildFetcher.GetChildByCopy(childIdx);
        if(child.StepCount <= 1 &&  UIRootMgr.Instance.MessageBox.ShowStatus("暂未开放"))
        {
            return;
        }
        if (mPanelCost == null)
        {
            mPanelCost = new PanelCost(mViewObj.PanelDevelopCost.GetComponent<UIViewBase>());
        }
        mViewObj.PanelDevelopCost.SetActive(true);
        UIRootMgr.Instance.SetRootInTopLobby(WinName.Window_Child, this.mViewObj.PanelDevelopCost.transform,false);

        var developAccessor = PlayerPrefsBridge.Instance.ChildDevelopAccessor;
        // Both costs are looked up by DevelopNum clamped to the last array entry. With a 5-entry
        // array and DevelopNum 7, the index is Mathf.Min(7, 4) = 4, so counts past the table reuse
        // the final cost.
        var potential = GameConstUtils.array_potential_child_develop_cost[Mathf.Min(developAccessor.DevelopNum, GameConstUtils.array_potential_child_develop_cost.Length - 1)];
        this.mPanelCost.TextPotential.text = TUtility.GetLargerNumStr(potential) ;
        this.mPanelCost.TextDiamond.text = GameConstUtils.array_diamond_child_develop_cost[Mathf.Min(developAccessor.DevelopNum, GameConstUtils.array_diamond_child_develop_cost.Length - 1)].ToString();
        // isFirst comes from the row's UnDevelop state and only changes the message wording.
        if(!isFirst)
        {
            this.mPanelCost.TextMsg.text = "是否花费仙玉或潜能再次培养盟友？";
        }
        else
        {
            this.mPanelCost.TextMsg.text = "是否花费仙玉或潜能培养盟友？";
        }

        // Cancel only hides the prompt; no request is sent.
        this.mPanelCost.BtnCancel.SetOnAduioClick(() =>
        {
            this.mViewObj.PanelDevelopCost.SetActive(false);
        });
        this.mPanelCost.BtnUseDiamond.SetOnAduioClick(() =>
        {
            CallBack_Develop(childIdx, true);
        });
        this.mPanelCost.BtnUsePotential.SetOnAduioClick(() =>
        {
            CallBack_Develop(childIdx, false);
        });

    }

    /// <summary>
    /// Starts a develop run on the server: true pays with the diamond option, false with potential.
    /// The reply handler is registered before the request is sent, so the reply has a handler when
    /// it comes back. IsLoading stays set until S2C_ChildDevelopStart clears it.
    /// </summary>
    private void CallBack_Develop(int childIdx, bool useDiamond)
    {
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.ChildDevelopStart, S2C_ChildDevelopStart);
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_ChildDevelopStart(childIdx, useDiamond));
    }
    /// <summary>
    /// Parses the reply, then unregisters itself by passing null, so later ChildDevelopStart
    /// replies are not routed here. It then hides the list and the cost prompt and opens the
    /// develop panel, creating that panel once as OpenWindow does.
    /// </summary>
    void S2C_ChildDevelopStart(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        var packet = MessageBridge.Instance.S2C_ChildDevelopStart(ios);
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.ChildDevelopStart, null);
        this.mViewObj.PanelChildList.SetActive(false);
        this.mViewObj.PanelDevelop.SetActive(true);
        this.mViewObj.PanelDevelopCost.SetActive(false);
        if (this.mDevelopPanel == null)
        {
            this.mDevelopPanel = this.mViewObj.PanelDevelop.CheckAddComponent<Panel_ChildDevelop>();
        }
        this.mDevelopPanel.OpenPanel();
    }
}

/// <summary>
/// 比较页
/// </summary>
public class Window_ChildCompare : WindowBase
{
    /// <summary>
    /// The eleven TextAttr0x and TextAttr1x fields go into TextAttrList in the same order as the
    /// proms array in InitAttribute, so list index i shows proms[i]. TextAttr20 and TextAttr21 stay
    /// out of the list and show the soul lines.
    /// </summary>
    public class ViewObj
    {
        public Text TextAttr00;
        public Text TextAttr01;
        public Text TextAttr02;
        public Text TextAttr03;
        public Text TextAttr04;
        public Text TextAttr10;
        public Text TextAttr11;
        public Text TextAttr12;
        public Text TextAttr13;
        public Text TextAttr14;
        public Text TextAttr15;
        public Text TextAttr20;
        public Text TextAttr21;
        public Button BtnCancel;
        public Button BtnReplace;

        public List<Text> TextAttrList;
        public ViewObj(UIViewBase view)
        {
            this.TextAttr00 = view.GetCommon<Text>("TextAttr00");
            this.TextAttr01 = view.GetCommon<Text>("TextAttr01");
            this.TextAttr02 = view.GetCommon<Text>("TextAttr02");
            this.TextAttr03 = view.GetCommon<Text>("TextAttr03");
            this.TextAttr04 = view.GetCommon<Text>("TextAttr04");
            this.TextAttr10 = view.GetCommon<Text>("TextAttr10");
            this.TextAttr11 = view.GetCommon<Text>("TextAttr11");
            this.TextAttr12 = view.GetCommon<Text>("TextAttr12");
            this.TextAttr13 = view.GetCommon<Text>("TextAttr13");
            this.TextAttr14 = view.GetCommon<Text>("TextAttr14");
            this.TextAttr15 = view.GetCommon<Text>("TextAttr15");
            this.TextAttr20 = view.GetCommon<Text>("TextAttr20");
            this.TextAttr21 = view.GetCommon<Text>("TextAttr21");
            this.BtnCancel = view.GetCommon<Button>("BtnCancel");
            this.BtnReplace = view.GetCommon<Button>("BtnReplace");

            TextAttrList = new List<Text>();
            this.TextAttrList.Add(this.TextAttr00);
            this.TextAttrList.Add(this.TextAttr01);
            this.TextAttrList.Add(this.TextAttr02);
            this.TextAttrList.Add(this.TextAttr03);
            this.TextAttrList.Add(this.TextAttr04);
            this.TextAttrList.Add(this.TextAttr10);
            this.TextAttrList.Add(this.TextAttr11);
            this.TextAttrList.Add(this.TextAttr12);
            this.TextAttrList.Add(this.TextAttr13);
            this.TextAttrList.Add(this.TextAttr14);
            this.TextAttrList.Add(this.TextAttr15);
        }
    }
    //=========
    ViewObj mViewObj;

    //============
    public Window_ChildCompare()
        : base()
    {
    }
    /// <summary>
    /// Binds BtnReplace and BtnCancel to the two outcomes for the pending develop result, then
    /// fills the comparison for childIdx.
    /// </summary>
    public void OpenWindow(int childIdx)
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }
        this.OpenWin();

        this.mViewObj.BtnReplace.SetOnAduioClick(()=> 
        {
            BtnEvt_ChooseReplace(true);
        });
        this.mViewObj.BtnCancel.SetOnAduioClick(() =>
        {
            BtnEvt_ChooseReplace(false);
        });

        InitAttribute(childIdx);
    }
    /// <summary>
    /// Fills each row with the child's current value on the left and the ChildDevelopAccessor value
    /// on the right. If the child is not in ChildDic, it returns and the texts keep what they last
    /// showed.
    /// </summary>
    void InitAttribute(int childIdx)
    {
        var developAccessor = PlayerPrefsBridge.Instance.ChildDevelopAccessor;
        var accessor = PlayerPrefsBridge.Instance.ChildAccessor;
        if (!accessor.ChildDic.ContainsKey(childIdx))
            return;
        var data = accessor.ChildDic[childIdx];
        PromType[] proms = new PromType[] {PromType.Str, PromType.Mana, PromType.Con, PromType.Vit, PromType.Mind,
         PromType.Hit, PromType.Dodge, PromType.Crit, PromType.Resilience, PromType.Broken, PromType.Block  };

        
        for (int i = 0; i < proms.Length; i++)
        {
            var value = data.GetPromValue(proms[i]);
            var devValue = developAccessor.GetPromValue(proms[i]);
            var compare = 0;
            var compare2 = 0;
            var str1 = TUtility.GetAttrDesc(value, out compare);
            var str2 = TUtility.GetAttrDesc(devValue, out compare2);
            // GetAttrDesc returns a display string and an out number. The develop text is colored
            // 004B06FF when its number is larger than the current one's, E72C2CFF when it is
            // smaller, and left uncolored when the two are equal.
            if (compare < compare2)
            {
                this.mViewObj.TextAttrList[i].text = string.Format("{0}:  {1}                 <color=#004B06FF>{2}</color>", TUtility.TryGetAttrTypeStr(proms[i]), str1, str2);
            }
            else if (compare > compare2)
            {
                this.mViewObj.TextAttrList[i].text = string.Format("{0}:  {1}                 <color=#E72C2CFF>{2}</color>", TUtility.TryGetAttrTypeStr(proms[i]), str1, str2);
            }
            else
            {
                this.mViewObj.TextAttrList[i].text = string.Format("{0}:  {1}                 {2}", TUtility.TryGetAttrTypeStr(proms[i]), str1, str2);
            }
        }

        // Each fate result turns a battle value into a dictionary keyed by soul type. The child
        // uses its own GetBattleValue, and the develop side computes one from PromDic.
        var result = ChildResult.ChildResultFetcher.GetChildResultByCopy(data.FateIdx);
        var result2 = ChildResult.ChildResultFetcher.GetChildResultByCopy(developAccessor.FateIdx);
        var list1 = new List<string>();
        var list2 = new List<string>();
        if (result != null)
        {
            var soulDic = result.GetSoulValueDic(data.GetBattleValue());
            foreach (var item in soulDic)
            {

                var soulType = item.Key;
                var soul = Soul.SoulFetcher.GetSoulByCopy(soulType);
                // The value index picks a name from NameList, and an index at or past its length
                // gives an empty name. index - 1 is passed as the quality, so index 2 selects
                // NameList[2] with quality 1. The substring 灵根 is then removed from the combined
                // text.
                var index = soul.GetValueIndex(soulDic[soulType]);
                var str = index < soul.NameList.Length ? soul.NameList[index] : string.Empty;
                str = TUtility.GetTextByQuality(soulType.GetDesc() + str, index - 1);
                list1.Add(str.Replace("灵根", string.Empty));
            }
        }
        if (result2 != null)
        {
            var soulDic = result2.GetSoulValueDic(ChildData.GetBattleValue(developAccessor.PromDic));
            foreach (var item in soulDic)
            {
                var soulType = item.Key;
                var soul = Soul.SoulFetcher.GetSoulByCopy(soulType);
                var index = soul.GetValueIndex(soulDic[soulType]);
                var str = index < soul.NameList.Length ? soul.NameList[index] : string.Empty;
                str = TUtility.GetTextByQuality(soulType.GetDesc() + str, index - 1);
                list2.Add(str.Replace("灵根", string.Empty));
            }
        }
        // Only the first two soul entries per side are shown, and a missing entry is padded with
        // spaces so the two columns stay aligned.
        this.mViewObj.TextAttr20.text = string.Format("灵根:  {0}                 {1}", list1.Count > 0 ?
            list1[0] : "    ", list2.Count > 0 ? list2[0] : "    ");
        this.mViewObj.TextAttr21.text = string.Format("灵根:  {0}                 {1}", list1.Count > 1 ?
            list1[1] : "    ", list2.Count > 1 ? list2[1] : "    ");
    }

    /// <summary>
    /// Both choices first ask for confirmation. ChooseChildEnd runs only from the message box's
    /// confirm callback, with true for replace and false for giving up this run.
    /// </summary>
    public void BtnEvt_ChooseReplace(bool replace)
    {
        if(replace)
            UIRootMgr.Instance.MessageBox.ShowInfo_HaveCancel(LobbyDialogue.GetDescStr("desc_replace_child"), ()=> 
            {
                ChooseChildEnd(true);
            });
        else
            UIRootMgr.Instance.MessageBox.ShowInfo_HaveCancel("是否放弃此次培养？", () =>
            {
                ChooseChildEnd(false);
            });
    }
    /// <summary>
    /// Follows the same request pattern as CallBack_Develop: the loading flag goes on, the reply
    /// handler is registered, then C2S_ChildEndChoose is sent with the choice.
    /// </summary>
    void ChooseChildEnd(bool isReplace)
    {
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.ChildEndChoose, S2C_ChildEndChoose);
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_ChildEndChoose(isReplace));
    }
    /// <summary>
    /// Clears the loading flag and unregisters itself, then closes this window. If WindowBig_Sect
    /// is open, it reopens the child list there.
    /// </summary>
    void S2C_ChildEndChoose(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        var packet = MessageBridge.Instance.S2C_ChildEndChoose(ios);
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.ChildEndChoose, null);
        this.CloseWindow(CloseActionType.None);

        //回到收徒页
        var main = UIRootMgr.Instance.GetOpenWindow<WindowBig_Sect>(WinName.WindowBig_Sect);
        if( main != null )
        {
            main.OpenChildWindow();
        }
    }
}

/// <summary>
/// 后人属性界面
/// </summary>
public class Window_ChildInfo : WindowBase
{
    /// <summary>
    /// The tab values double as positions in TabBtnList. SelectTabBtn casts each list index to
    /// ChildTab, so the enum order and the order of adds in ViewObj must match.
    /// </summary>
    public enum ChildTab
    {
        BaseAttr,
        DetailAttr,
        Skill,
    }
    //====
    public class ViewObj
    {
        public Text TextName;
        public Text TextPoint;
        public GameObject PanelBaseAttr;
        public GameObject PanelDetailAttr;
        public GameObject PanelSpell;
        public TextButton BtnBaseAttr;
        public TextButton BtnDetailAttr;
        public TextButton BtnSkill;
        public Button BtnBack;
        public List<TextButton> TabBtnList;
        public ViewObj(UIViewBase view)
        {
            if (this.TextName != null)
                return;
            this.TextName = view.GetCommon<Text>("TextName");
            this.TextPoint = view.GetCommon<Text>("TextPoint");
            this.PanelBaseAttr = view.GetCommon<GameObject>("PanelBaseAttr");
            this.PanelDetailAttr = view.GetCommon<GameObject>("PanelDetailAttr");
            this.PanelSpell = view.GetCommon<GameObject>("PanelSpell");
            this.BtnBaseAttr = view.GetCommon<TextButton>("BtnBaseAttr");
            this.BtnDetailAttr = view.GetCommon<TextButton>("BtnDetailAttr");
            this.BtnSkill = view.GetCommon<TextButton>("BtnSkill");
            this.BtnBack = view.GetCommon<Button>("BtnBack");
            this.TabBtnList = new List<TextButton>();
            this.TabBtnList.Add(this.BtnBaseAttr);
            this.TabBtnList.Add(this.BtnDetailAttr);
            this.TabBtnList.Add(this.BtnSkill);
        }
        /// <summary>
        /// Marks the selected tab with Color_Tab_Select and disables its TextButton. Every other
        /// tab goes back to white and enabled. A null TabBtnList is skipped.
        /// </summary>
        public void SelectTabBtn(Window_ChildInfo.ChildTab child)
        {
            if (this.TabBtnList == null)
                return;
            for (int i = 0, count = TabBtnList.Count; i < count; i++)
            {
                if (child == (ChildTab)i)
                {
                    this.TabBtnList[i].TextBtn.color = TUtility.Color_Tab_Select;
                    this.TabBtnList[i].enabled = false;
                }
                else
                {
                    this.TabBtnList[i].TextBtn.color = Color.white;
                    this.TabBtnList[i].enabled = true;
                }
            }
        }
    }

    //====================
    ViewObj mViewObj;

    Panel_ChildBaseAttribute mPanelBaseAttr;
    Panel_ChildDetailAttribute mPanelDetailAttr;
    Panel_ChildSpell mPanelSpell;

    /// <summary>
    /// Index of the child being shown. The tab handlers read it when a tab opens, so Init sets it
    /// before any tab is opened.
    /// </summary>
    int mCurChildIdx;
    //=======
    public Window_ChildInfo()
        : base()
    {

    }
    /// <summary>
    /// Each of the three panel components is attached once, before OpenWin, so Init and
    /// OpenChildPanel call them without null checks.
    /// </summary>
    public void OpenWindow(int childIdx)
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }
        if (this.mPanelBaseAttr == null)
        {
            this.mPanelBaseAttr = this.mViewObj.PanelBaseAttr.CheckAddComponent<Panel_ChildBaseAttribute>();
        }
        if (this.mPanelDetailAttr == null)
        {
            this.mPanelDetailAttr = this.mViewObj.PanelDetailAttr.CheckAddComponent<Panel_ChildDetailAttribute>();
        }
        if (this.mPanelSpell == null)
        {
            this.mPanelSpell = this.mViewObj.PanelSpell.CheckAddComponent<Panel_ChildSpell>();
        }
        this.OpenWin();

        this.Init(childIdx);
    }
    /// <summary>
    /// Reads the child from ChildDic and returns before the header and tab handlers are set when
    /// the index is missing. Otherwise the header shows the name with the ChildLevelUp name and the
    /// battle value as the score, and the base tab opens by default.
    /// </summary>
    void Init(int childIdx)
    {
        this.mCurChildIdx = childIdx;
        var dic = PlayerPrefsBridge.Instance.ChildAccessor.ChildDic;
        if (!dic.ContainsKey(this.mCurChildIdx))
            return;
        var info = dic[this.mCurChildIdx];
        this.mViewObj.TextName.text = string.Format("{0}【{1}】", info != null ? info.Name : "未知",info.ChildLevelUp.Name );
        this.mViewObj.TextPoint.text = string.Format("评分：{0}", info.GetBattleValue());

        this.mViewObj.BtnBaseAttr.SetOnAduioClick(() =>
        {
            OpenChildPanel(ChildTab.BaseAttr);
        });
        this.mViewObj.BtnDetailAttr.SetOnAduioClick(() =>
        {
            OpenChildPanel(ChildTab.DetailAttr);
        });
        this.mViewObj.BtnSkill.SetOnAduioClick(() =>
        {
            OpenChildPanel(ChildTab.Skill);
        });
        // The method group binds to the parameterless CloseWindow below, which also returns to the
        // child list.
        this.mViewObj.BtnBack.SetOnAduioClick(this.CloseWindow);
        OpenChildPanel(ChildTab.BaseAttr);
    }

    /// <summary>
    /// Each case closes the other two panels before opening its own, so one panel is open at a
    /// time. The base tab passes the ChildData itself and reports a missing child in a message box.
    /// The other two tabs pass mCurChildIdx.
    /// </summary>
    public void OpenChildPanel(ChildTab child)
    {
        this.mViewObj.SelectTabBtn(child);
        switch (child)
        {
            case ChildTab.BaseAttr:
                this.mPanelDetailAttr.ClosePanel();
                this.mPanelSpell.ClosePanel();
                var dic = PlayerPrefsBridge.Instance.ChildAccessor.ChildDic;
                if (dic.ContainsKey(this.mCurChildIdx))
                    this.mPanelBaseAttr.OpenPanel(dic[this.mCurChildIdx]);
                else
                    UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("盟友信息获取异常，请稍后重试", Color.black);
                break;
            case ChildTab.DetailAttr:
                this.mPanelBaseAttr.ClosePanel();
                this.mPanelSpell.ClosePanel();
                this.mPanelDetailAttr.OpenPanel(this.mCurChildIdx);
                break;
            case ChildTab.Skill:
                this.mPanelBaseAttr.ClosePanel();
                this.mPanelDetailAttr.ClosePanel();
                this.mPanelSpell.OpenPanel(this.mCurChildIdx);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Closes with CloseActionType.None, then reopens the child list through WindowBig_Sect when
    /// that window is open.
    /// </summary>
    public void CloseWindow()
    {
        this.CloseWindow(CloseActionType.None);
        var main = UIRootMgr.Instance.GetOpenWindow<WindowBig_Sect>(WinName.WindowBig_Sect);
        if(main != null )
        {
            main.OpenChildWindow();
        }
    }
}
