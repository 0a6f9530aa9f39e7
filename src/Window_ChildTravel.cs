/*
 * Drives a two-tab window for allied children: a level-up list and a travel panel, switched by
 * OpenChildPanel. OpenWindow builds the ViewObj, registers the start and finish server handlers,
 * then calls Init, which opens the level-up tab. FreshItem copies the current level-up child and
 * its finish time from ChildAccessor into fields, rebuilds the row list and lets the scroller call
 * FreshScrollItem for each visible row. The shared fields mCurItemIndex, mLevelUpItemDic and
 * mRemainTime then feed FreshTime's countdown and FreshBadge's red dots. Button clicks send
 * requests with IsLoading set; the S2C handlers clear it and call FreshItem again.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;


public class Window_ChildTravel : WindowBase
{
    /// <summary>
    /// The numeric values double as positions in ViewObj.TabBtnList, so LevelUp (0) maps to
    /// BtnLevel and ChildTravel (1) maps to BtnTavel.
    /// </summary>
    public enum ChildTab
    {
        LevelUp = 0,
        ChildTravel
    }

    public class ViewObj
    {
        public GameObject Part_ItemChildLevelUp;
        public UIScroller Scroller;
        public Transform RootLevelUpItem;
        public GameObject PanelLevelUp;
        public GameObject PanelTravel;

        public TextButton BtnLevel;
        public TextButton BtnTavel;
        public List<TextButton> TabBtnList;
        public Button BtnQA;

        public Text TextNull;

        public ViewObj(UIViewBase view)
        {
            if (Part_ItemChildLevelUp != null)
                return;


            Part_ItemChildLevelUp = view.GetCommon<GameObject>("Part_ItemChildLevelUp");
            Scroller = view.GetCommon<UIScroller>("Scroller");

            RootLevelUpItem = view.GetCommon<Transform>("RootLevelUpItem");
            PanelLevelUp = view.GetCommon<GameObject>("PanelLevelUp");

            PanelTravel = view.GetCommon<GameObject>("PanelTravel");

            BtnLevel = view.GetCommon<TextButton>("BtnLevel");
            BtnTavel = view.GetCommon<TextButton>("BtnTavel");
            BtnQA = view.GetCommon<Button>("BtnQA");

            TextNull = view.GetCommon<Text>("TextNull");

            TabBtnList = new List<TextButton>
            {
                BtnLevel,
                BtnTavel
            };
        }

        /// <summary>
        /// Scrolls the level-up list back to the top: it stops any inertia, sets the content root's
        /// y to 0, then raises a zero value change so the scroller recomputes which rows are
        /// visible.
        /// </summary>
        public void ResetSiteScroll()
        {
            Scroller.ScrollView.StopMovement();
            Vector3 localPosition = RootLevelUpItem.localPosition;
            RootLevelUpItem.localPosition = new Vector3(localPosition.x, 0, localPosition.z);
            Scroller.OnValueChange(Vector2.zero);
        }

        /// <summary>
        /// Highlights the tab whose enum value equals its list index and disables only that button,
        /// so the open tab cannot be clicked again. Every other tab is reset to white and enabled.
        /// </summary>
        public void SelectTabBtn(ChildTab child)
        {
            if (TabBtnList == null)
                return;
            for (int i = 0, cnt = TabBtnList.Count; i < cnt; ++i)
            {
                if ((int) child == i)
                {
                    TabBtnList[i].TextBtn.color = TUtility.Color_Tab_Select;
                    TabBtnList[i].enabled = false;
                }
                else
                {
                    TabBtnList[i].TextBtn.color = Color.white;
                    TabBtnList[i].enabled = true;
                }
            }
        }
    }

    public class ChildLevelUpItem : ItemIndexObj
    {
        public Image BgHead;
        public Text TextName;
        public TextButton BtnLevelUp;
        public TextButton BtnFinish;
        public Text TextTime;
        public Text TextCost;
        public Image IconHead;
        public Image IconHeadFrame;


        /// <summary>
        /// Returns early when View is already set, so a pooled row reused by the scroller is never
        /// bound to its widgets twice.
        /// </summary>
        public override void Init(UIViewBase view)
        {
            if (View != null)
                return;

            base.Init(view);

            BgHead = view.GetCommon<Image>("BgHead");
            TextName = view.GetCommon<Text>("TextName");
            BtnLevelUp = view.GetCommon<TextButton>("BtnLevelUp");
            BtnFinish = view.GetCommon<TextButton>("BtnFinish");
            TextTime = view.GetCommon<Text>("TextTime");
            TextCost = view.GetCommon<Text>("TextCost");
            IconHead = view.GetCommon<Image>("IconHead");
            IconHeadFrame = view.GetCommon<Image>("IconHeadFrame");
        }

        /// <summary>
        /// 设置界面数据
        /// </summary>
        /// <param name="data"></param>
        /// <param name="sprite"></param>
        /// <param name="isVip"></param>
        /// <param name="isLevelUp"></param>
        public void InitItem(ChildData data, SpritePrefab sprite, bool isVip, bool isLevelUp)
        {
            IconHead.sprite = sprite.GetSprite(data.Head);
            BgHead.sprite = sprite.GetSprite(isVip ? "Bg_txdi_2" : "Bg_txdi_1");
            IconHeadFrame.sprite = sprite.GetSprite(isVip ? "Bg_txkuang_2" : "Bg_txkuang_1");
            ChildLevelUp childLevelUp = data.ChildLevelUp;
            TextName.text = $"{data.Name}\n{(childLevelUp != null ? childLevelUp.Name : "获取失败")}";
            if (!isLevelUp)
            {
                // The stored Time is divided by 1000 with integer division before formatting, so
                // 90500 becomes 90.
                TextTime.text = $"升级耗时：{(childLevelUp != null ? TUtility.TimeSecondsToDayStr_LCD(childLevelUp.Time / 1000) : "获取失败")}";
            }
            string ss = string.Empty;
            if (childLevelUp != null)
            {
                // CostType, CostID and CostNum are read in parallel, so the latter two must be at
                // least as long as CostType. Entries are joined with newlines, for example two
                // costs give "NameA×5\nNameB×3".
                for (int i = 0; i < childLevelUp.CostType.Length; i++)
                {
                    if (i == 0)
                    {
                        ss += $"{TUtility.TryGetLootGoodsName(childLevelUp.CostType[i],childLevelUp.CostID[i])}×{childLevelUp.CostNum[i]}";
                    }
                    else
                    {
                        ss += $"\n{TUtility.TryGetLootGoodsName(childLevelUp.CostType[i], childLevelUp.CostID[i])}×{childLevelUp.CostNum[i]}";
                    }
                }
            }
            else
            {
                ss = "获取失败";
            }
            TextCost.text = ss;

            BtnFinish.gameObject.SetActive(false);
            BtnLevelUp.gameObject.SetActive(true);
            BtnLevelUp.TextBtn.text = "升级";
        }
    }

    private ViewObj mViewObj;

    private SpritePrefab mHeadIconAtlas;

    public Window_ChildTravel()
    {
    }

    public void OpenWindow()
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }
        if (mPanelChildTravel == null)
        {
            // The travel panel component is added to PanelTravel only once and re-enabled on each
            // open. CloseWindow disables it again.
            mPanelChildTravel = mViewObj.PanelTravel.CheckAddComponent<Panel_ChildTravel>();
        }
        mPanelChildTravel.enabled = true;
        OpenWin();
        // Both handlers are registered on every open, before Init, so the replies to level-up
        // requests reach this window.
        RegisterNetCodeHandler(NetCode_S.StartChildLevelUp, S2C_StartChildLevelUp);
        RegisterNetCodeHandler(NetCode_S.FinishChildLevelUp, S2C_FinishChildLevelUp);
        Init();
    }

    private void Init()
    {
        mViewObj.BtnLevel.SetOnAduioClick(delegate {
            OpenChildPanel(ChildTab.LevelUp);
        });
        mViewObj.BtnTavel.SetOnAduioClick(delegate {
            OpenChildPanel(ChildTab.ChildTravel);
        });

        // Opening on the level-up tab loads the atlas and fills the list. The QA binding below
        // does not depend on it.
        OpenChildPanel(ChildTab.LevelUp);


        mViewObj.BtnQA.SetOnAduioClick(delegate
        {
            UIRootMgr.Instance.Introduce.ShowIntroduce("desc_child_levelup_travel");
        });

      
    }

    #region 子界面管理

    private Panel_ChildTravel mPanelChildTravel;

    /// <summary>
    /// Each switch to the level-up tab rebuilds the list from ChildAccessor, and the travel panel
    /// is closed after the level-up panel is shown.
    /// </summary>
    private void OpenChildPanel(ChildTab childTab)
    {
        mViewObj.SelectTabBtn(childTab);
        switch (childTab)
        {
            case ChildTab.LevelUp:
                mViewObj.PanelLevelUp.SetActive(true);
            
                InitChildDevelop();
                
                mPanelChildTravel.ClosePanel();
                break;

            case ChildTab.ChildTravel:
                mViewObj.PanelLevelUp.SetActive(false);
                mPanelChildTravel.OpenPanel();
                break;

        }
    }

    #endregion

    #region 升级

    private void InitChildDevelop()
    {
        // The atlas object is loaded on every call, but its SpritePrefab component is cached only
        // the first time.
        GameObject spritePrefabObj = (GameObject)SharedAsset.Instance.LoadSpritePrefabObj("HeadIconAtlas");
       

        if (mHeadIconAtlas == null)
        {
            mHeadIconAtlas = spritePrefabObj.GetComponent<SpritePrefab>();
        }

        FreshItem();
    }

    private Dictionary<int, ChildLevelUpItem> mLevelUpItemDic = new Dictionary<int, ChildLevelUpItem>();
    private List<ChildData> mDataList = new List<ChildData>();

    /// <summary>
    /// A value of 0 means no child is levelling up, and BtnEvt_LevelUp relies on this.
    /// </summary>
    private int mCurLevelUpChild;//当前正在升级子女
    private long mLevelUpFinishTime;//完成时刻
    private long mRemainTime;

    /// <summary>
    /// Position of the levelling child in mDataList, or -1 when none is found. It is also the key
    /// into mLevelUpItemDic.
    /// </summary>
    private int mCurItemIndex = -1; //正在展示升级子女
    private ChildLevelUpItem mCurItem;

    /// <summary>
    /// 刷新数据
    /// </summary>
    /// <param name="needResetSiteScroll"></param>
    private void FreshItem(bool needResetSiteScroll =true)
    {
        ChildAccessor accessor = PlayerPrefsBridge.Instance.ChildAccessor;
        mCurLevelUpChild = accessor.CurLevelUpChild;
        mLevelUpFinishTime = accessor.LevelUpFinishTime;
        //索引置为未选中
        mCurItemIndex = -1;
        //刷新子女列表
        Dictionary<int, ChildData> childDic = PlayerPrefsBridge.Instance.ChildAccessor.ChildDic;
        // Row order follows the order of the dictionary's values, and the index search below must
        // use this same list.
        mDataList = new List<ChildData>(childDic.Values);
        //刷新当前子女索引
        for (int i = 0, cnt = mDataList.Count; i < cnt; ++i)
        {
            if (mDataList[i].Idx == mCurLevelUpChild)
            {
                mCurItemIndex = i;
                break;
            }
        }
        //重置列表集合
        Reset();
        ///刷新显示
        mViewObj.Scroller.Init(n => FreshScrollItem(n), mDataList?.Count ?? 0);

        if (mDataList.Count == 0)
        {
            mViewObj.TextNull.gameObject.SetActive(true);
            mViewObj.Scroller.gameObject.SetActive(false);
        }
        else
        {
            mViewObj.TextNull.gameObject.SetActive(false);
            mViewObj.Scroller.gameObject.SetActive(true);
        }
		
        if (needResetSiteScroll)
        {
            //如果有子女正在升级，则将子女视为界面中的第2名，避免在最下方时位置不正确
            if (mCurItemIndex > 0)
            {
                // For example, if the levelling child is at index 5, the list turns to index 4.
                // Index 0 and -1 both scroll back to the top.
                mViewObj.Scroller.TurnIndexItem(mCurItemIndex - 1);
            }
            else
            {
                mViewObj.ResetSiteScroll();
            }
        }
        // Run last, because it reads mLevelUpItemDic, mCurItemIndex and mLevelUpFinishTime, which
        // this method has just refreshed.
        FreshBadge();
    }

    public override void FreshBadge()
    {
        base.FreshBadge();

        //完成升级的提示
        mCurItem = TAppUtility.Instance.GetIndexItemByIndex<ChildLevelUpItem>(mLevelUpItemDic, mCurItemIndex);
        if (mCurItem != null && mCurItem.BtnFinish!=null)
        {
            BadgeTips.SetBadgeViewFalse(mCurItem.BtnFinish.transform);
            // The old badge is removed first, and a badge is shown again only once the finish time
            // is now or in the past.
            if (mLevelUpFinishTime - AppTimer.CurTimeStampMsSecond <= 0)
            {
                BadgeTips.SetBadgeView(mCurItem.BtnFinish.transform, -15, -25);
            }
        }

        //出征的提示
        if (mViewObj.BtnTavel != null)
        {
            BadgeTips.SetBadgeViewFalse(mViewObj.BtnTavel.transform);
            long travelFinishTime = PlayerPrefsBridge.Instance.ChildAccessor.getChildTravelStartTime();
            if (travelFinishTime > 0)
            {
                // The travel start time plus the fixed travel duration gives the finish time. A
                // start time of 0 or less means there is no travel, so no badge is shown.
                if (travelFinishTime + GameConstUtils.num_time_child_travel_cost - AppTimer.CurTimeStampMsSecond <= 0)
                {
                    BadgeTips.SetBadgeView(mViewObj.BtnTavel.transform,-15,-25);
                }
            }

        }

        if(mPanelChildTravel!=null)
        {
            mPanelChildTravel.FreshBadge();
        }
    }


    public void Reset()
    {
        mLevelUpItemDic.Clear();
    }

    /// <summary>
    /// 刷新子项界面
    /// </summary>
    /// <param name="index"></param>
    public void FreshScrollItem(int index)
    {
        // This guards against the scroller asking for an index beyond the current list after the
        // data has shrunk.
        if (index >= mDataList.Count || mDataList[index] == null)
        {
            TDebug.LogError($"Item不存在；index:{index}");
            return;
        }

        ChildLevelUpItem ret;
        //复用
        if (mViewObj.Scroller._unUsedQueue.Count > 0)
        {
            ret = (ChildLevelUpItem)mViewObj.Scroller._unUsedQueue.Dequeue();
        }
        else
        {
            ret = new ChildLevelUpItem();
            ret.Init(mViewObj.Scroller.GetNewObj(mViewObj.RootLevelUpItem, mViewObj.Part_ItemChildLevelUp));
        }
        ret.Scroller = mViewObj.Scroller;
        ret.Index = index;
        mViewObj.Scroller._itemList.Add(ret);

        ChildData childData = mDataList[index];
        ret.InitItem(childData, mHeadIconAtlas, PlayerPrefsBridge.Instance.PlayerData.IsVip(), mCurItemIndex == index);
        mLevelUpItemDic[index] = ret;
        //如果是升级界面
        if (childData.Idx == mCurLevelUpChild)
        {
            // If the time is already up, the row shows zero and "完成" and refreshes the badge.
            // Otherwise FreshTime writes the live countdown using the mRemainTime just stored.
            mRemainTime = mLevelUpFinishTime - AppTimer.CurTimeStampMsSecond;
            if (mRemainTime <= 0)
            {
                ret.TextTime.text = $"剩余时间：00:00:00";
                ret.BtnFinish.TextBtn.text = "完成";
                //刷新红点
                FreshBadge();
            }
            else
            {
                FreshTime();
            }
            ret.BtnFinish.gameObject.SetActive(true);
            ret.BtnLevelUp.gameObject.SetActive(false);
        }

        // The id is copied into a local before the lambda, so each row's button sends its own
        // child's id. The Finish button needs no id, because only one child can level up at a
        // time.
        int childIdx = childData.Idx;
        ret.BtnLevelUp.SetOnAduioClick(delegate { BtnEvt_LevelUp(childIdx); });
        ret.BtnFinish.SetOnAduioClick(delegate { BtnEvt_FinishLevelUp(); });

        if (!mLevelUpItemDic.ContainsKey(index))
        {
            mLevelUpItemDic.Add(index, ret);
        }
        else
        {
            mLevelUpItemDic[index] = ret;
        }

    }

    /// <summary>
    /// 获取子女数据
    /// </summary>
    /// <param name="childIdx"></param>
    /// <returns></returns>
    private ChildData GetChildData(int childIdx)
    {
        for (int i = 0, cnt = mDataList.Count; i < cnt; ++i)
        {
            if (mDataList[i].Idx == childIdx)
            {
                return mDataList[i];
            }
        }
        return null;
    }



    /// <summary>
    /// 请求开始升级
    /// </summary>
    /// <param name="childIdx"></param>
    public void BtnEvt_LevelUp(int childIdx)
    {
        // A non-zero current child means a level-up is already running. The request is refused and
        // that child's name is shown.
        if (mCurLevelUpChild != 0)
        {
            Child childCopyByType = Child.ChildFetcher.GetChildByCopy(mCurLevelUpChild);
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk($"盟友：<color=#B86600FF>{(childCopyByType != null ? childCopyByType.Name : "获取失败")}</color>正在升级", Color.black);
            return;
        }
        ChildData childData = GetChildData(childIdx);
        ChildLevelUp childLevelUp = childData != null && childData.ChildLevelUp != null ? childData.ChildLevelUp : null;
        if(childLevelUp != null)
        {
            // The request is blocked when the player's level is below the next level-up's Level
            // plus 10, but only if ShowStatus returns true.
            if(PlayerPrefsBridge.Instance.PlayerData.Level < childLevelUp.Level + 10)
            {
                if(UIRootMgr.Instance.MessageBox.ShowStatus("盟友境界不能超过玩家境界"))
                {
                    return;
                }
            }
            // The first unmet cost ends the request. CheckConsume gives the feedback to the
            // player.
            for (int i = 0; i < childLevelUp.CostType.Length; i++)
            {
                if (!PlayerPrefsBridge.Instance.CheckConsume(childLevelUp.CostType[i], childLevelUp.CostID[i], childLevelUp.CostNum[i]))
                {
                    return;
                }
            }
        }


        // The loading flag stays set until S2C_StartChildLevelUp clears it.
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_StartChildLevelUp(childIdx));
    }



    /// <summary>
    /// 快速完成按钮回调
    /// </summary>
    public void BtnEvt_FinishLevelUp()
    {
        // If time remains, the diamond price for that remainder is shown for confirmation, and a
        // yes sends useDiamond = true. If no time remains, the request to finish for free is sent
        // at once.
        mRemainTime = mLevelUpFinishTime - AppTimer.CurTimeStampMsSecond;
        if (mRemainTime > 0)
        {
            //所需钻石
            int cost = GameUtils.GetAccelerateCost(mRemainTime);
            if (PlayerPrefsBridge.Instance.PlayerData.Diamond < cost)
            {
                // Not enough diamonds stops the flow only if ShowStatus returns true. Otherwise
                // the confirmation dialog still appears.
                if (UIRootMgr.Instance.MessageBox.ShowStatus("仙玉不足"))
                {
                    return;
                }
            }
            UIRootMgr.Instance.MessageBox.ShowInfo_HaveCancel($"是否花费{cost}仙玉加速完成盟友升级？", () => CallBack_FinishLevelUp(true));
        }
        else
        {
            CallBack_FinishLevelUp(false);
        }
    }

    /// <summary>
    /// 请求完成升级
    /// </summary>
    /// <param name="useDiamond"></param>
    private void CallBack_FinishLevelUp(bool useDiamond)
    {
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_FinishChildLevelUp(useDiamond));
    }



    /// <summary>
    /// 接收开始升级消息
    /// </summary>
    /// <param name="ios"></param>
    private void S2C_StartChildLevelUp(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        NetPacket.S2C_StartChildLevelUp ret = MessageBridge.Instance.S2C_StartChildLevelUp(ios);

        // Passing false keeps the current scroll position. FreshTime then starts the countdown on
        // the row that now matches mCurLevelUpChild.
        FreshItem(false);
        FreshTime();
    }



    /// <summary>
    /// 更新倒计时
    /// </summary>
    private void Update()
    {
        // Refreshes the countdown on every 30th frame instead of every frame.
        if (Time.frameCount % 30 == 0)
        {
            FreshTime();
        }
    }

    /// <summary>
    /// 刷新倒计时
    /// </summary>
    private void FreshTime()
    {
        // Runs only while a levelling child has a row and the last computed remainder was
        // positive. Once the time reaches zero, this stops and the row keeps showing "完成" until
        // the data is refreshed.
        if (mCurItemIndex != -1)
        {
            if (mRemainTime > 0)
            {
                mCurItem = TAppUtility.Instance.GetIndexItemByIndex<ChildLevelUpItem>(mLevelUpItemDic, mCurItemIndex);
                if (mCurItem != null)
                {
                    mRemainTime = mLevelUpFinishTime - AppTimer.CurTimeStampMsSecond;
                    if (mRemainTime > 0)
                    {
                        mCurItem.TextTime.text = $"剩余时间：{TUtility.TimeSecondsToDayStr_LCD((int)mRemainTime.ToInt_1000())}";
                        mCurItem.BtnFinish.TextBtn.text = "加速";
                    }
                    else
                    {
                        mCurItem.TextTime.text = $"剩余时间：00:00:00";
                        mCurItem.BtnFinish.TextBtn.text = "完成";
                    }
                }
            }
        }
    }

    /// <summary>
    /// 接收快捷完成升级消息
    /// </summary>
    /// <param name="ios"></param>
    private void S2C_FinishChildLevelUp(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        NetPacket.S2C_FinishChildLevelUp ret = MessageBridge.Instance.S2C_FinishChildLevelUp(ios);
        // Badges are refreshed across open windows before this list is rebuilt, because the
        // finished level-up changes both.
        UIRootMgr.Instance.FreshBadgeInOpenWindow();

        FreshItem(false);
        // Reads from the mDataList that FreshItem has just rebuilt, so ChildLevelUp is the child's
        // new level, which is reported in the lobby text.
        ChildData childData = GetChildData(ret.ChilIdx);
        if (childData != null && childData.ChildLevelUp != null)
        {
            LobbySceneMainUIMgr.Instance.AppendTextNewLine($"{childData.Name}境界提升至{childData.ChildLevelUp.Name}");
        }
    }
    #endregion

    public override void CloseWindow(CloseActionType actionType = CloseActionType.None)
    {
        if(mPanelChildTravel != null)
            mPanelChildTravel.enabled = false;
        base.CloseWindow(actionType);
    }
}
