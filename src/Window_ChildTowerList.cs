/*
 * Lists the player's children that are not already on the tower team, in a recycling scroller, so
 * one of them can be assigned to the slot index passed to OpenWindow. Clicking an entry sends a
 * set-team request with that slot and the child's Idx. The reply handler registered on open then
 * closes the window. Init filters the candidates, resets the scroll position and initialises the
 * scroller with FreshScrollItem as the per-row callback.
 */
using System.Collections.Generic;
using System.IO;
using NetPacket;
using UnityEngine;
using UnityEngine.UI;

public class Window_ChildTowerList : WindowBase
{
    private ViewObj mViewObj;
    /// <summary>
    /// Slot index received from Window_ChildTower and sent with every set-team request.
    /// </summary>
    private int mCurIndex;
    /// <summary>
    /// Row objects keyed by data index; an entry is replaced when the scroller refills that index.
    /// </summary>
    private Dictionary<int, ChidItemObj> mChildItemDic = new Dictionary<int, ChidItemObj>();
    private List<ChildData> mDataList = new List<ChildData>();

    public Window_ChildTowerList()
    {
    }

    /// <summary>
    /// Registers the set-team reply handler on the window before drawing.
    /// </summary>
    public void OpenWindow(int index)
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }

        OpenWin();
        RegisterNetCodeHandler(NetCode_S.ChildTowerSetTeam, S2C_ChildTowerSetTeam);
        mCurIndex = index;
        Init();
    }

    /// <summary>
    /// Rebuilds the candidate list on each open; if ChildDic is null, it logs and stops without
    /// touching the scroller.
    /// </summary>
    private void Init()
    {
        UIExtend.SetOnAduioClick(mViewObj.BtnBack, () => { CloseWin(); });
        mViewObj.ResetSiteScroll();
        Dictionary<int, ChildData> tempData = PlayerPrefsBridge.Instance.ChildAccessor.ChildDic;
        if (tempData == null)
        {
            TDebug.LogError("后人获取失败");
            return;
        }

        //筛去已上阵后人
        ChildTowerAccessor mChildTowerAccessor = PlayerPrefsBridge.Instance.ChildTowerAccessor;
        mDataList.Clear();
        foreach (var item in tempData)
        {
            // Filters by dictionary key; children that IsChildEquip reports as equipped are left
            // out.
            if (!mChildTowerAccessor.IsChildEquip(item.Key))
                mDataList.Add(item.Value);
        }
        Reset();
        // The scroller receives the row count and calls FreshScrollItem for each index it needs
        // drawn.
        mViewObj.Scroller.Init(n => { FreshScrollItem(n); },mDataList?.Count??0);
        // An empty candidate list hides the scroller and shows the empty text instead.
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
    }
    
    public void Reset()
    {
        mChildItemDic.Clear();
    }

    /// <summary>
    /// Logs and skips indexes outside mDataList. Otherwise it reuses a row from the scroller's
    /// unused queue, or instantiates one from Part_ItemChildTower under RootItemChild, then adds it
    /// to _itemList and rebinds it.
    /// </summary>
    public void FreshScrollItem(int index)
    {
        if (index >= mDataList.Count || mDataList[index] == null)
        {
            TDebug.LogError(string.Format("Item不存在；index:{0}", index));
            return;
        }

        ChidItemObj itemObj;
        if (mViewObj.Scroller._unUsedQueue.Count > 0)
        {
            itemObj = (ChidItemObj) mViewObj.Scroller._unUsedQueue.Dequeue();
        }
        else
        {
            itemObj = new ChidItemObj();
            itemObj.Init(mViewObj.Scroller.GetNewObj(mViewObj.RootItemChild, mViewObj.Part_ItemChildTower));
        }

        itemObj.Scroller = mViewObj.Scroller;
        itemObj.Index = index;
        mViewObj.Scroller._itemList.Add(itemObj);

        itemObj.InitItem(mDataList[index]);
        // Captured in a local so the click sends the child this row was bound with.
        int childIdx = mDataList[index].Idx;
        UIExtend.SetOnAduioClick(itemObj.BtnBattle, () => { BtnEvt_EquipChild(childIdx); });

        if (!mChildItemDic.ContainsKey(index))
        {
            mChildItemDic.Add(index, itemObj);
        }
        else
        {
            mChildItemDic[index] = itemObj;
        }
    }

    public void CloseWin()
    {
        CloseWindow();
    }

    /// <summary>
    /// The parameter is the child's Idx; the loading state lasts until the reply handler clears it.
    /// </summary>
    public void BtnEvt_EquipChild(int childId)
    {
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_ChildTowerSetTeam(mCurIndex, childId));
    }

    /// <summary>
    /// Clears loading, parses the reply and closes the picker.
    /// </summary>
    private void S2C_ChildTowerSetTeam(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        NetPacket.S2C_ChildTowerSetTeam msg = MessageBridge.Instance.S2C_ChildTowerSetTeam(ios);

        CloseWin();
    }

    public class ChidItemObj : ItemIndexObj
    {
        public Text TextName;
        public Text TextLevel;
        public TextButton BtnBattle;
        public Text TextScore;

        public override void Init(UIViewBase view)
        {
            if (View != null)
                return;
            base.Init(view);
            TextName = view.GetCommon<Text>("TextName");
            TextLevel = view.GetCommon<Text>("TextLevel");
            BtnBattle = view.GetCommon<TextButton>("BtnBattle");
            TextScore = view.GetCommon<Text>("TextScore");
        }

        public void InitItem(ChildData data)
        {
            TextName.text = data.Name;
            TextLevel.text = data.ChildLevelUp != null ? data.ChildLevelUp.Name : string.Empty;
            TextScore.text = data.GetBattleValue().ToString();
        }
    }

    public class ViewObj
    {
        public GameObject Part_ItemChildTower;
        public Text TextNull;
        public UIScroller Scroller;
        public Transform RootItemChild;
        public Button BtnBack;

        public ViewObj(UIViewBase view)
        {
            Part_ItemChildTower = view.GetCommon<GameObject>("Part_ItemChildTower");
            TextNull = view.GetCommon<Text>("TextNull");
            Scroller = view.GetCommon<UIScroller>("Scroller");
            RootItemChild = view.GetCommon<Transform>("RootItemChild");
            BtnBack = view.GetCommon<Button>("BtnBack");
        }

        /// <summary>
        /// Stops scroll inertia, moves the content back to y 0 and has the scroller recompute with
        /// a zero offset.
        /// </summary>
        public void ResetSiteScroll()
        {
            Scroller.ScrollView.StopMovement();
            Vector3 pos = RootItemChild.localPosition;
            RootItemChild.localPosition = new Vector3(pos.x, 0, pos.z);
            Scroller.OnValueChange(Vector2.zero);
        }
    }
}
