/*
 * Lists the player's descendants for the festival world boss and lets each one not yet marked dead
 * send a fight. Init builds mDataList from ChildAccessor.ChildDic and marks a child dead when its
 * Idx is in DeadChildList. It sets mIsEnemyDead from the boss's damage, then gives the count to
 * UIScroller. The scroller calls FreshScrollItem for each row it needs, reusing items from its
 * queue. Init reruns on the world boss snapshot event, registered in OpenWindow and removed in
 * CloseWindow, and after every battle through the PVE end callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Window_FestivityPartner: WindowBase {
    private ViewObj mViewObj;
    private bool mIsEnemyDead;
    public void OpenWindow() {
        if (mViewObj == null) {
            mViewObj = new ViewObj(mViewBase);
        }

        OpenWin();
        Init();
        // Registered after the first Init so the first draw is direct; CloseWindow removes this
        // same handler.
        PlayerPrefsBridge.Instance.RegisterSnapShotHandler(PrefsSnapShotEventType.SnapShotChildWorldBossInfo, Init);
    }

    /// <summary>
    /// Index-to-item map of rows built by FreshScrollItem; cleared by Reset on every Init.
    /// </summary>
    private Dictionary<int, ChidItemObj> mChildItemDic = new Dictionary<int, ChidItemObj>();
    private List<FestivityPartner> mDataList = new List<FestivityPartner>();

    private void Init() {
        // Back goes through CloseWin, not CloseWindow, so an open boss window is refreshed first.
        UIExtend.SetOnAduioClick(mViewObj.BtnBack, () => { CloseWin(); });
        // Stops any scroll motion and puts the list back at the top before the data is rebuilt.
        mViewObj.ResetSiteScroll();
        Dictionary<int, ChildData> childData = PlayerPrefsBridge.Instance.ChildAccessor.ChildDic;
        // On a null dictionary it logs and returns, so the list drawn before stays on screen.
        if (childData == null) {
            TDebug.LogError("后人获取失败");
            return;
        }

        FestivityAccessor instance = PlayerPrefsBridge.Instance.FestivityAccessor;
        // Must run before rows are drawn, because FreshScrollItem passes mIsEnemyDead to every
        // row.
        SetEnemyState(instance);
        mDataList.Clear();
        foreach (var item in childData) {
            bool isDead = instance.DeadChildList.Contains(item.Value.Idx);
            mDataList.Add(new FestivityPartner(item.Value, isDead));
        }

        // Empties the index map before the scroller asks for rows again.
        Reset();
        mViewObj.Scroller.Init(FreshScrollItem, mDataList?.Count ?? 0);
        // An empty list shows the TextNull text and hides the scroller.
        if (mDataList.Count == 0) {
            mViewObj.TextNull.gameObject.SetActive(true);
            mViewObj.Scroller.gameObject.SetActive(false);
        } else {
            mViewObj.TextNull.gameObject.SetActive(false);
            mViewObj.Scroller.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The boss counts as beaten once the stage reached by CurBossSufferDamage is at least
    /// Reward.Length. For example, with 3 rewards, stage 3 means beaten and stage 2 does not.
    /// </summary>
    private void SetEnemyState(FestivityAccessor accessor) {
        SubFestivity subFestivity =
            SubFestivity.SubFestivityFetcher.GetSubFestivityCopyByType(SubFestivity.SubFestivityType.ChildWorldBoss,
                accessor.FestivityId);
        mIsEnemyDead = subFestivity.GetWorldBossStage(accessor.CurBossSufferDamage) >= subFestivity.Reward.Length;
    }

    public void Reset() {
        mChildItemDic.Clear();
    }

    public void FreshScrollItem(int index) {
        // Out-of-range or null entries are logged and skipped.
        if (index >= mDataList.Count || mDataList[index] == null) {
            TDebug.LogError($"Item不存在；index:{index}");
            return;
        }

        ChidItemObj itemObj;
        // The cast needs every item in _unUsedQueue to be a ChidItemObj. New items are made from
        // the Part_FestivityPartner template under RootItemChild.
        if (mViewObj.Scroller._unUsedQueue.Count > 0) {
            itemObj = (ChidItemObj) mViewObj.Scroller._unUsedQueue.Dequeue();
        } else {
            itemObj = new ChidItemObj();
            itemObj.Init(mViewObj.Scroller.GetNewObj(mViewObj.RootItemChild, mViewObj.Part_FestivityPartner));
        }

        // The item takes its scroller and index and is added to the scroller's active list before
        // it is filled.
        itemObj.Scroller = mViewObj.Scroller;
        itemObj.Index = index;
        mViewObj.Scroller._itemList.Add(itemObj);
        itemObj.InitItem(mDataList[index], mIsEnemyDead);
        // The child's Idx is captured, not the row index, so the button targets the same child
        // whatever the list order.
        int childIdx = mDataList[index].ChildData.Idx;
        UIExtend.SetOnAduioClick(itemObj.BtnBattle, () => { BtnEvt_ChildBattle(childIdx); });
        // Keeps the newest item for each index, replacing a reused one.
        if (!mChildItemDic.ContainsKey(index)) {
            mChildItemDic.Add(index, itemObj);
        } else {
            mChildItemDic[index] = itemObj;
        }
    }

    /// <summary>
    /// Re-inits Window_ChildWorldBoss, if it is in the open list, before this window closes.
    /// </summary>
    public void CloseWin() {
        Window_ChildWorldBoss win = UIRootMgr.Instance.GetOpenListWindow<Window_ChildWorldBoss>(WinName.Window_ChildWorldBoss);
        if (win != null) {
            win.Init();
        }

        CloseWindow();
    }

    public void BtnEvt_ChildBattle(int childId) {
        // The child's Idx goes in as the battle argument after the scene type. The end callback is
        // set after EnterPVE and ignores the result, just rerunning Init.
        BattleMgr.Instance.EnterPVE(BattleType.My_Auto_Fight, 0, PVESceneType.ChildWorldBoss, childId, null);
        Action<int> callback = (result) => { Init(); };
        BattleMgr.Instance.SetPveEndCallback(callback);
    }

    public override void CloseWindow(CloseActionType actionType = CloseActionType.None) {
        base.CloseWindow(actionType);
        PlayerPrefsBridge.Instance.RemoveSnapShotHandler(PrefsSnapShotEventType.SnapShotChildWorldBossInfo, Init);
    }

    /// <summary>
    /// Widgets of the descendant list; ResetSiteScroll zeroes the content's local y and tells the
    /// scroller it is at the start.
    /// </summary>
    public class ViewObj {
        public GameObject Part_FestivityPartner;
        public Button BtnBack;
        public UIScroller Scroller;
        public Transform RootItemChild;
        public Text TextNull;

        public ViewObj(UIViewBase view) {
            if (Part_FestivityPartner != null) {
                return;
            }

            Part_FestivityPartner = view.GetCommon<GameObject>("Part_FestivityPartner");
            BtnBack = view.GetCommon<Button>("BtnBack");
            Scroller = view.GetCommon<UIScroller>("Scroller");
            RootItemChild = view.GetCommon<Transform>("RootItemChild");
            TextNull = view.GetCommon<Text>("TextNull");
        }

        public void ResetSiteScroll() {
            Scroller.ScrollView.StopMovement();
            Vector3 pos = RootItemChild.localPosition;
            RootItemChild.localPosition = new Vector3(pos.x, 0, pos.z);
            Scroller.OnValueChange(Vector2.zero);
        }
    }

    /// <summary>
    /// One descendant row. Init returns early once View is set, and InitItem redraws the row from a
    /// FestivityPartner.
    /// </summary>
    public class ChidItemObj: ItemIndexObj {
        public Text TextName;
        public Text TextLevel;
        public TextButton BtnBattle;
        public Text TextState;

        public override void Init(UIViewBase view) {
            if (View != null) {
                return;
            }

            base.Init(view);
            TextName = view.GetCommon<Text>("TextName");
            TextLevel = view.GetCommon<Text>("TextLevel");
            BtnBattle = view.GetCommon<TextButton>("BtnBattle");
            TextState = view.GetCommon<Text>("TextState");
        }

        /// <summary>
        /// A dead child shows the "今日已出战" status in place of the battle button. A missing
        /// ChildLevelUp shows "获取失败". When the boss is beaten the button is disabled and its text
        /// turned grey, whatever the child's state.
        /// </summary>
        public void InitItem(FestivityPartner data, bool isEnemyDead) {
            TextName.text = data.ChildData.Name;
            TextLevel.text = data.ChildData.ChildLevelUp != null ? data.ChildData.ChildLevelUp.Name :
                "获取失败";
            if (data.isDead) {
                BtnBattle.gameObject.SetActive(false);
                TextState.gameObject.SetActive(true);
                TextState.text = "今日已出战";
            } else {
                BtnBattle.gameObject.SetActive(true);
                TextState.gameObject.SetActive(false);
            }

            if (isEnemyDead) {
                BtnBattle.enabled = false;
                BtnBattle.TextBtn.color = new Color(0.6392157f, 0.6392157f, 0.6392157f);
            } else {
                BtnBattle.enabled = true;
                BtnBattle.TextBtn.color = Color.white;
            }
        }
    }

    /// <summary>
    /// Pairs one child with its dead-today flag for a single row.
    /// </summary>
    public class FestivityPartner {
        public ChildData ChildData;
        public bool isDead;

        public FestivityPartner(ChildData data, bool isDead) {
            this.ChildData = data;
            this.isDead = isDead;
        }
    }
}
