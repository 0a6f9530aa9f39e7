/*
 * Drives the partner-visit screen. A row of group buttons, one per unlock level, selects a group
 * whose partners fill a recycled scroll list showing friendship progress and reward claims. A
 * visit button spends visit charges through a server request. Init builds the group buttons and
 * then either reopens a pending visit event or selects the first group. Btn_BtnStateClick is the
 * central refresh: it rebuilds mPartnerList and restarts the scroller, which calls FreshScrollItem
 * for each row. Server replies arrive through the handlers registered in OpenWindow, and the
 * per-frame countdown in FreshTime can itself trigger a group refresh.
 */
#define NET_TEST
#define ASSETBUNDLE
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class Window_Partner : WindowBase
{
    /// <summary>
    /// Holds the widgets looked up by name from the window's view; OpenWindow builds it only on the
    /// first open.
    /// </summary>
    public class ViewObj
    {
        public GameObject Part_ItemPartnerState;
        public GameObject Part_ItemPartner;
        public UIScroller Scroller;
        public Transform RootItemPartner;
        public Transform RootState;
        public Button BtnVisit;
        public Text TextBtnVisit;
        public GameObject PanelVisitEvent;
        public Text TextFreshTime;
        public GameObject RightPanel;
        public Button BtnDetial;
        public Button BtnQA;

        public ViewObj(UIViewBase view)
        {
            this.Part_ItemPartnerState = view.GetCommon<GameObject>("Part_ItemPartnerState");
            this.Part_ItemPartner = view.GetCommon<GameObject>("Part_ItemPartner");
            this.PanelVisitEvent = view.GetCommon<GameObject>("PanelVisitEvent");
            this.RootItemPartner = view.GetCommon<Transform>("RootItemPartner");
            this.RootState = view.GetCommon<Transform>("RootState");
            this.Scroller = view.GetCommon<UIScroller>("Scroller");
            this.BtnVisit = view.GetCommon<Button>("BtnVisit");
            this.TextBtnVisit = view.GetCommon<Text>("TextBtnVisit");
            this.TextFreshTime = view.GetCommon<Text>("TextFreshTime");
            this.RightPanel = view.GetCommon<GameObject>("RightPanel");
            this.BtnDetial = view.GetCommon<Button>("BtnDetial");
            this.BtnQA = view.GetCommon<Button>("BtnQA");
        }
    }

    private ViewObj mViewObj;

    /// <summary>
    /// One button per visible group, where button i stands for level GetLevel(i); Init rebuilds the
    /// list through AddViewInstantiate.
    /// </summary>
    List<StateObj> mStateItemList = new List<StateObj>();
    /// <summary>
    /// Maps a scroll row index to the row object currently bound to it, so FreshPartnerItem can
    /// redraw one row after an award; Reset clears it whenever the scroller restarts.
    /// </summary>
    Dictionary<int, PartnerItemObj> mItemDic = new Dictionary<int, PartnerItemObj>();
    /// <summary>
    /// Partners of the selected group in scroll order, with server friendliness and gift state
    /// copied in; scroll row n shows entry n.
    /// </summary>
    List<Partner> mPartnerList = new List<Partner>();

    /// <summary>
    /// Millisecond timestamp of the last visit-charge recovery, the base of the countdown in
    /// GetRecoverTime.
    /// </summary>
    long mLastFreshTime;
    Panel_VisitEvent mPanelEvent;
    // 当前选中组index
    int mCurGroupIndex;

    /// <summary>
    /// Level of the selected group, used for the group lookup, the visit request and the award
    /// refresh.
    /// </summary>
    int mCurGroupLevel;

    /// <summary>
    /// Whether the recovery countdown is shown and polled; it becomes false once charges reach
    /// max_recover_visit_num.
    /// </summary>
    bool mShowFreshTime;

    /// <summary>
    /// Charge count as last read from the accessor, before adding the rounds recovered since
    /// mLastFreshTime.
    /// </summary>
    int mRemainVisitNum;
    long mOffsetTime;
    /// <summary>
    /// Recovered-round count seen on the previous poll, so GetRecoverTime rebuilds the group only
    /// when that count changes instead of every frame.
    /// </summary>
    int mAppliedRecoverRound;

    public void OpenWindow()
    {
        if (mViewObj == null)
        {
            this.mViewObj = new ViewObj(this.mViewBase);
        }

        OpenWin();

        // Handlers are registered on every open, before Init reads any state.
        RegisterNetCodeHandler(NetCode_S.GetPartnerAward, S2C_GetPartnerAward);
        RegisterNetCodeHandler(NetCode_S.VisitPartner, S2C_VisitPartner);

        Init();
    }

    private void Init()
    {
        if (mPanelEvent == null)
        {
            // The event panel component is added once and reused on later opens.
            mPanelEvent = mViewObj.PanelVisitEvent.CheckAddComponent<Panel_VisitEvent>();
        }


        mViewObj.BtnQA.SetOnAduioClick(() =>
        {
            UIRootMgr.Instance.Introduce.ShowIntroduce("desc_partner_visit");
        });

        PartnerAccessor accessor = PlayerPrefsBridge.Instance.PartnerAccessor;

        mLastFreshTime = accessor.VisitLastFreshTime;

        mRemainVisitNum = accessor.VisitNum;
        // The label and the countdown check use GetVisitNum(), while mRemainVisitNum keeps the
        // stored VisitNum, to which GetRecoverTime later adds recovered rounds.
        int visitNum = accessor.GetVisitNum();
        mViewObj.TextBtnVisit.text = string.Format("寻访（{0}）", visitNum);

        mShowFreshTime = (visitNum < GameConstUtils.max_recover_visit_num);
        mViewObj.TextFreshTime.gameObject.SetActive(false);
        if (mShowFreshTime)
        {
            mViewObj.TextFreshTime.gameObject.SetActive(true);
            // GetRecoverTime also rewrites the visit label and can reselect the current group, so
            // it is not a pure query.
            long offsetTime = GetRecoverTime(accessor.VisitLastFreshTime);
            mViewObj.TextFreshTime.text = TUtility.TimeSecondsToDayStr_LCD(offsetTime.ToInt_1000());
        }


        // Counts the group buttons to show: every unlocked group plus the first locked one. At
        // player level 50, i=0 passes (31), i=1 stops (71 > 50), and the increment gives 2
        // buttons. At level 20 the loop stops at 0 and a single locked button shows; at level 311
        // or above the loop ends at 7 and all 8 show.
        int initNum = 0;
        for (int i = 0; i < 8; i++)
        {
            initNum = i;
            if (GetLevel(i) > PlayerPrefsBridge.Instance.PlayerData.Level)
            {
                break;
            }
        }

        initNum++;
        if (initNum > 8)
        {
            initNum = 8;
        }

        mStateItemList = TAppUtility.Instance.AddViewInstantiate(mStateItemList, mViewObj.Part_ItemPartnerState, mViewObj.RootState, initNum, true);
        for (int i = 0; i < mStateItemList.Count; i++)
        {
            // Copies the loop variable so each click handler keeps its own group index.
            int tempIdx = i;
            mStateItemList[i].TextBtnState.text = TUtility.TryGetStateName(i + 1);
            mStateItemList[i].BtnState.SetOnClick(() =>
            {
                Btn_BtnStateClick(tempIdx);
            });

            mStateItemList[i].isUnLock = true;

            HeroLevelUp heroUp = HeroLevelUp.LevelUpFetcher.GetLevelUpByCopy(GetLevel(i));
            // A group above the player's level becomes a disabled grey button labelled with that
            // level's name; isUnLock keeps it out of later enable and highlight changes.
            if (GetLevel(i) > PlayerPrefsBridge.Instance.PlayerData.Level)
            {
                mStateItemList[i].TextBtnState.text = string.Format("{0}开放", heroUp.Name);
                mStateItemList[i].BtnState.enabled = false;
                mStateItemList[i].isUnLock = false;
            }
            mStateItemList[i].BtnState.image.color = mStateItemList[i].isUnLock ? Color.white: new Color(163.0f / 255, 163.0f / 255, 163.0f / 255);
        }

        // A pending event reopens the screen on that partner's group and shows the event panel
        // instead of the list.
        bool haveEvent = accessor.CurVisitNpc > 0 && accessor.CurVisitEvent > 0;
        if (haveEvent)
        {
            Partner partner = Partner.PartnerFetcher.GetPartnerByCopy(accessor.CurVisitNpc);

            if (partner != null)
            {
                // partner.State is treated as a group level and mapped back to a button index by
                // GetState.
                int groupIndex = GetState(partner.State);
                if (mStateItemList.Count >= groupIndex + 1)
                {
                    Btn_BtnStateClick(groupIndex);
                }
            }

            // The argument is not read here, because haveEvent is true and InitCurEvent goes
            // straight to the event panel.
            InitCurEvent(0);
        }
        else
        {
            mViewObj.RightPanel.SetActive(true);
            mViewObj.PanelVisitEvent.SetActive(false);

            if (mStateItemList.Count > 0)
            {
                // 默认点击第一分组
                Btn_BtnStateClick(0);
            }
        }
    }


    /// <summary>
    /// Runs when the visit window finishes, and from Init. With no pending event the visit only
    /// raised friendliness, so it reports that for npcIdx and keeps the list; otherwise it locks
    /// all group buttons and hands the accessor to the event panel.
    /// </summary>
    private void InitCurEvent(int npcIdx)
    {
        PartnerAccessor accessor = PlayerPrefsBridge.Instance.PartnerAccessor;
        bool haveEvent = accessor.CurVisitNpc > 0 && accessor.CurVisitEvent > 0;
        if(!haveEvent)
        {
            Partner partner = Partner.PartnerFetcher.GetPartnerByCopy(npcIdx);
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk(string.Format("你寻访时遇到<color=#B86600FF>{0}</color>，礼貌性地打了个招呼，略微提升了友好度", partner.Name), Color.black);
            MainUIMgrContainer.LobbyUI.ShowSystemMsg(string.Format("你与{0}的友情度增加了{1}点", partner.Name, GameConstUtils.num_min_score_visit), LobbyUIMsgType.System);
            return;
        }

        // Group switching is blocked while an event is open; CloseEventPanel re-enables only the
        // unlocked buttons.
        for (int i = 0; i < mStateItemList.Count; i++)
        {
            mStateItemList[i].BtnState.enabled = false;
        }

        mPanelEvent.Init(this, accessor);
        mViewObj.RightPanel.SetActive(false);
        mViewObj.PanelVisitEvent.SetActive(true);
    }

    /// <summary>
    /// Restores the list view after an event: it re-enables unlocked groups, refreshes the charge
    /// label and reselects the current group so that scores changed by the event are redrawn.
    /// </summary>
    public void CloseEventPanel()
    {
        for (int i = 0; i < mStateItemList.Count; i++)
        {
            if (mStateItemList[i].isUnLock)
            {
                mStateItemList[i].BtnState.enabled = true;
            }
        }
        mViewObj.PanelVisitEvent.SetActive(false);
        mViewObj.RightPanel.SetActive(true);

        PartnerAccessor accessor = PlayerPrefsBridge.Instance.PartnerAccessor;
        mViewObj.TextBtnVisit.text = string.Format("寻访（{0}）", accessor.VisitNum);

        Btn_BtnStateClick(mCurGroupIndex);
    }

    /// <summary>
    /// Redraws the single row showing partnerIdx. The partner's position in mPartnerList is its
    /// scroll index, and the row comes from mItemDic; when the partner is absent, partner stays
    /// null and nothing is drawn.
    /// </summary>
    void FreshPartnerItem(int partnerIdx)
    {
        int index = 0;
        Partner partner = null;

        for(int i=0,count= mPartnerList.Count; i< count;i++)
        {
            if (mPartnerList[i].Idx == partnerIdx)
            {
                index = i;
                partner = mPartnerList[i];
                break;
            }
        }

        PartnerItemObj itemObj = TAppUtility.Instance.GetIndexItemByIndex(mItemDic, index);
        if (itemObj != null && partner != null)
        {
            itemObj.InitItem(partner);
        }
    }

    /// <summary>
    /// Row callback from the scroller. mPartnerList can be shorter than the row count given to the
    /// scroller when group entries had no partner data, so out-of-range rows are logged and
    /// skipped.
    /// </summary>
    public void FreshScrollItem(int index)
    {
        if (index >= mPartnerList.Count || mPartnerList[index] == null)
        {
            TDebug.LogError(string.Format("Item不存在；index:{0}", index));
            return;
        }

        PartnerItemObj itemObj;

        Partner partner = mPartnerList[index];

        // Recycles a pooled row when one is free, otherwise instantiates a new one from the row
        // template.
        if (mViewObj.Scroller._unUsedQueue.Count > 0)
        {
            itemObj = (PartnerItemObj)mViewObj.Scroller._unUsedQueue.Dequeue();
        }
        else
        {
            itemObj = new PartnerItemObj();
            itemObj.Init(mViewObj.Scroller.GetNewObj(mViewObj.RootItemPartner, mViewObj.Part_ItemPartner));
        }

        itemObj.Scroller = mViewObj.Scroller;
        itemObj.Index = index;

        mViewObj.Scroller._itemList.Add(itemObj);

        itemObj.InitItem(partner);

        int tempIndex = partner.Idx;

        // The claim handler is attached only while friendliness is at the maximum and the gift is
        // unclaimed, the same state in which InitItem enables the button.
        if (partner.CurFriendliness >= GameConstUtils.max_partner_score && !partner.GotGift)
        {
            itemObj.BtnGetAward.SetOnClick(() =>
            {
                Btn_GetAward(tempIndex);
            });
        }

        // Overwrites any earlier entry, so the dictionary tracks the row bound to this index now.
        if (!mItemDic.ContainsKey(index))
        {
            mItemDic.Add(index, itemObj);
        }
        else
        {
            mItemDic[index] = itemObj;
        }
    }

    /// <summary>
    /// Group button; isUnLock separates clickable groups from locked placeholders.
    /// </summary>
    public class StateObj : SmallViewObj
    {
        public Button BtnState;
        public Text TextBtnState;
        public bool isUnLock;

        /// <summary>
        /// Returns early when already initialised, so widget lookups run once per instance.
        /// </summary>
        public override void Init(UIViewBase view)
        {
            if (this.View != null)
                return;
            base.Init(view);
            this.BtnState = view.GetCommon<Button>("BtnState");
            this.TextBtnState = view.GetCommon<Text>("TextBtnState");
        }
    }

    public class PartnerItemObj : ItemIndexObj
    {
        public Text TextName;
        public ProgressScrollFilled ProScroll;
        public Button BtnGetAward;
        public Text TextDesc;

        public override void Init(UIViewBase view)
        {
            if (this.View != null)
                return;
            base.Init(view);
            this.TextName = view.GetCommon<Text>("TextName");
            this.ProScroll = view.GetCommon<ProgressScrollFilled>("ProScroll");
            this.BtnGetAward = view.GetCommon<Button>("BtnGetAward");
            this.TextDesc = view.GetCommon<Text>("TextDesc");
        }

        /// <summary>
        /// Has three display states. A locked partner shows its description with an empty bar. A
        /// partner at max_partner_score shows a full bar with a claim prompt, or the finished label
        /// once the gift is taken. Otherwise the bar shows score over maximum; for example, 30 of
        /// 100 fills 0.3 with the text 30/100. The score is read from the accessor, not from
        /// partner.CurFriendliness.
        /// </summary>
        public void InitItem(Partner partner)
        {
            TextName.text = partner.Name;

            if (PlayerPrefsBridge.Instance.PartnerAccessor.GetPartnerIsLock(partner.Idx))
            {
                BtnGetAward.enabled = false;
                ProScroll.Fresh(0, string.Empty, string.Empty);

                TextDesc.gameObject.SetActive(true);
                TextDesc.text = partner.Desc;
                return;
            }

            int curScore = PlayerPrefsBridge.Instance.PartnerAccessor.GetNpcScore(partner.Idx);

            if (curScore >= GameConstUtils.max_partner_score)
            {
                if (!partner.GotGift)
                {
                    BtnGetAward.enabled = true;
                    ProScroll.Fresh(1, string.Empty, string.Empty);
                    TextDesc.gameObject.SetActive(true);
                    TextDesc.text = "领取奖励";
                }
                else
                {
                    BtnGetAward.enabled = false;
                    ProScroll.Fresh(1, string.Empty, string.Empty);
                    TextDesc.gameObject.SetActive(true);
                    TextDesc.text = "生死之交";
                }
            }
            else
            {
                BtnGetAward.enabled = false;
                TextDesc.gameObject.SetActive(false);
                ProScroll.Fresh((float)curScore / GameConstUtils.max_partner_score, string.Format("{0}/{1}", curScore, GameConstUtils.max_partner_score), "友情: ");
            }
        }
    }

    /// <summary>
    /// Forgets the row mapping before the scroller restarts, so FreshPartnerItem cannot reach rows
    /// from the previous group.
    /// </summary>
    public void Reset()
    {
        mItemDic.Clear();
    }

    // 点击分组按钮
    void Btn_BtnStateClick(int index)
    {
        // Stores the index and level, rebinds the detail and visit buttons to this level,
        // highlights the choice and rebuilds the list. It is called from clicks, Init,
        // CloseEventPanel and GetRecoverTime.
        int level = GetLevel(index);
        mCurGroupIndex = index;
        mCurGroupLevel = level;

        mViewObj.BtnDetial.SetOnAduioClick(() =>
        {
            UIRootMgr.Instance.OpenWindow<Window_Relationship>(WinName.Window_Relationship).OpenWindow(level);
        });

        for (int i = 0; i < mStateItemList.Count; i++)
        {
            if(mStateItemList[i].isUnLock)
            {
                // The selected unlocked button turns yellow and disabled so it cannot be clicked
                // again; locked buttons keep their grey disabled look.
                mStateItemList[i].BtnState.enabled = (i != index);
                mStateItemList[i].BtnState.image.color = (i == index) ? new Color(1f, 1f, 0) : Color.white;
            }
        }

        InitStatePartners(mCurGroupLevel);

        mViewObj.BtnVisit.SetOnAduioClick(() =>
        {
            Btn_VisitPartner(level);
        });
    }

    /// <summary>
    /// Rebuilds mPartnerList for a group level; passing false for needRefresh keeps the scroller
    /// and its current rows, as done after an award.
    /// </summary>
    void InitStatePartners(int level, bool needRefresh = true)
    {
        PartnerGroup partnerGoup = PartnerGroup.PartnerGroupFetcher.GetPartnerGroupByCopy(level);
        // An unknown group leaves mPartnerList and the scroller as they were.
        if (partnerGoup == null)
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("暂未开放", Color.black);
            return;
        }

        bool canVisit = false;

        Dictionary<int, PartnerInfo> infoDic = PlayerPrefsBridge.Instance.PartnerAccessor.PartnerInfos;

        mPartnerList.Clear();
        for (int i = 0; i < partnerGoup.NpcList.Length; i++)
        {
            Partner partner = Partner.PartnerFetcher.GetPartnerByCopy(partnerGoup.NpcList[i]);
            if (partner == null)
            {
                continue;
            }

            // 记录服务端数据
            if (infoDic.ContainsKey(partner.Idx))
            {
                partner.GotGift = infoDic[partner.Idx].MPartnerState == PartnerInfo.PartnerState.Got;
                partner.CurFriendliness = infoDic[partner.Idx].Score;
            }

            mPartnerList.Add(partner);
            // Visiting is allowed while at least one partner is still below the maximum score and
            // at least one charge remains.
            if(!canVisit)
            {
                if(PlayerPrefsBridge.Instance.PartnerAccessor.GetNpcScore(partner.Idx) < GameConstUtils.max_partner_score)
                {
                    canVisit = true;
                }
            }
        }

        if(PlayerPrefsBridge.Instance.PartnerAccessor.GetVisitNum() <= 0)
        {
            canVisit = false;
        }

        if(!canVisit)
        {
            mViewObj.BtnVisit.enabled = false;
            mViewObj.TextBtnVisit.color = TUtility.Color_Btn_Disable;
        }
        else
        {
            mViewObj.BtnVisit.enabled = true;
            mViewObj.TextBtnVisit.color = Color.white;
        }

        if(needRefresh)
        {
            Reset();

            // The row count comes from the group's NpcList, which FreshScrollItem checks against
            // mPartnerList.
            mViewObj.Scroller.Init(
                (n) =>
                {
                    FreshScrollItem(n);
                },
                partnerGoup.NpcList.Length);
        }
    }

    // 领取奖励
    void Btn_GetAward(int npcIdx)
    {
        // The claim is sent only from the EnsureGetGoodsDrop callback for the partner's loot; a
        // missing partner sends nothing.
        Partner partner = Partner.PartnerFetcher.GetPartnerByCopy(npcIdx);
        if (partner != null)
        {
            Loot.EnsureGetGoodsDrop(() =>
            {
                CallBack_GetAward(npcIdx);
            }, new int[] { partner.Loot });
        }
    }

    void CallBack_GetAward(int npcIdx)
    {
        // IsLoading stays set until S2C_GetPartnerAward clears it.
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_GetPartnerAward(npcIdx));
    }

    void S2C_GetPartnerAward(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;

        NetPacket.S2C_GetPartnerAward msg = MessageBridge.Instance.S2C_GetPartnerAward(ios);

        // The refresh that follows passes false, so the scroll position and rows stay and only the
        // claimed partner's row is redrawn.
        LobbySceneMainUIMgr.Instance.ShowDropInfo(msg.GoodsList);

        // 刷新本组数据 
        InitStatePartners(mCurGroupLevel, false);

        //刷新当前显示项
        FreshPartnerItem(msg.PartnerIdx);
    }

    // 寻访
    private void Btn_VisitPartner(int level)
    {
        // The request carries the group level, and the reply arrives in S2C_VisitPartner.
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_VisitPartner(level));
    }

    void S2C_VisitPartner(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;

        NetPacket.S2C_VisitPartner msg = MessageBridge.Instance.S2C_VisitPartner(ios);

        // The visit window receives the partner met and the group; when it finishes, InitCurEvent
        // chooses between the greeting message and the event panel.
        UIRootMgr.Instance.OpenWindow<Window_VisitPartner>(WinName.Window_VisitPartner).OpenWindow(msg.NpcIdx, mCurGroupLevel, () =>
        {
            InitCurEvent(msg.NpcIdx);
        });

        // Charge state is reread from the accessor after the reply, and the countdown restarts
        // from the new fresh time.
        mRemainVisitNum = PlayerPrefsBridge.Instance.PartnerAccessor.VisitNum;
        mLastFreshTime = PlayerPrefsBridge.Instance.PartnerAccessor.VisitLastFreshTime;

        mShowFreshTime = (mRemainVisitNum < GameConstUtils.max_recover_visit_num);
        mViewObj.TextFreshTime.gameObject.SetActive(mShowFreshTime);

        mViewObj.TextBtnVisit.text = string.Format("寻访（{0}）", mRemainVisitNum);
        // With no charges left, the button is disabled even if partners could still be visited.
        if (mRemainVisitNum <= 0)
        {
            mViewObj.BtnVisit.enabled = false;
            mViewObj.TextBtnVisit.color = TUtility.Color_Btn_Disable;
        }
    }

    void Update()
    {
        FreshTime();
    }

    void FreshTime()
    {
        // Polling stops once charges are full, which also stops the refreshes made in
        // GetRecoverTime.
        if (!mShowFreshTime)
        {
            return;
        }

        mOffsetTime = GetRecoverTime(mLastFreshTime);
        mViewObj.TextFreshTime.text = TUtility.TimeSecondsToDayStr_LCD(mOffsetTime.ToInt_1000());
    }

    public override void CloseWindow(CloseActionType actionType = CloseActionType.None)
    {
        base.CloseWindow(actionType);
    }

    /// <summary>
    /// Maps a group button index to its unlock level, 31 + 40 × index for 0 to 7 (index 2 gives
    /// 111), and -1 for any other index.
    /// </summary>
    int GetLevel(int index)
    {
        switch (index)
        {
            case 0:
                return 31;
            case 1:
                return 71;
            case 2:
                return 111;
            case 3:
                return 151;
            case 4:
                return 191;
            case 5:
                return 231;
            case 6:
                return 271;
            case 7:
                return 311;
            default:
                return -1;
        }
    }

    /// <summary>
    /// Inverse of GetLevel: turns a group level back into its button index, or -1 for a level that
    /// does not start a group.
    /// </summary>
    int GetState(int level)
    {
        switch (level)
        {
            case 31:
                return 0;
            case 71:
                return 1;
            case 111:
                return 2;
            case 151:
                return 3;
            case 191:
                return 4;
            case 231:
                return 5;
            case 271:
                return 6;
            case 311:
                return 7;
            default:
                return -1;
        }
    }

    /// <summary>
    /// Returns the milliseconds until the next charge recovers. Recovered rounds are the elapsed
    /// time divided by num_visit_recover_time, truncated. With a 600000 ms interval and 1500000 ms
    /// elapsed, rounds = 2 and the result is last + 3 × 600000 − now = 300000.
    /// </summary>
    long GetRecoverTime(long lastFreshTime)
    {
        int revrecoverRound = (int)((AppTimer.CurTimeStampMsSecond - lastFreshTime) / GameConstUtils.num_visit_recover_time);
        if (revrecoverRound > 0)
        {
            // 觅劫符数量变化
            mViewObj.TextBtnVisit.text = string.Format("寻访（{0}）", mRemainVisitNum + revrecoverRound);

            // Rebuilds the group only on the poll where the round count changes, so visit
            // availability updates once per recovered charge.
            if (mRemainVisitNum + revrecoverRound > 0 && revrecoverRound != mAppliedRecoverRound)
            {
                Btn_BtnStateClick(mCurGroupIndex);
            }
        }
        mAppliedRecoverRound = revrecoverRound;
            
        // Measures to the end of the next round, hence rounds + 1; a negative result is clamped to
        // 0.
        long temp = lastFreshTime + (GameConstUtils.num_visit_recover_time * (revrecoverRound + 1)) - AppTimer.CurTimeStampMsSecond;

        if (temp < 0)
        {
            temp = 0;
        }

        // Once stored charges plus recovered rounds reach the cap, the countdown is hidden,
        // polling stops and the group is refreshed.
        if (mRemainVisitNum + revrecoverRound >= GameConstUtils.max_recover_visit_num)
        {
            mShowFreshTime = false;
            mViewObj.TextFreshTime.gameObject.SetActive(false);
            Btn_BtnStateClick(mCurGroupIndex);
        }

        return temp;
    }
}
