/*
 * The bag: the role's name with its rename button, and the goods the role holds, one row each
 * with its count. FreshItemInventory shows them again, as after a rename.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Reads the name and bag from PlayerPrefsBridge on every refresh instead of keeping copies, so
/// FreshItemInventory can be called again at any time once OpenWindow has built the view.
/// </summary>
public class Window_ItemInventory : WindowBase
{
    private ViewObj mViewObj;
    /// <summary>
    /// Row views kept between refreshes and handed back to AddViewInstantiate; the fill loop
    /// indexes this list up to the bag's count, so the returned list must hold at least that many
    /// rows.
    /// </summary>
    private List<ItemObj> mItemList = new List<ItemObj>();

    public void OpenWindow()
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }
        OpenWin();
        mViewObj.BtnRename.SetOnAduioClick(() => UIRootMgr.Instance.OpenWindow<Window_CreatName>(WinName.Window_CreatName).OpenWindow(true));
        mViewObj.BtnClose.SetOnAduioClick(() => CloseWindow(CloseActionType.None));
        FreshItemInventory();
    }

    public void FreshItemInventory()
    {
        mViewObj.TextName.text = PlayerPrefsBridge.Instance.PlayerData.Name;
        List<Item> items = PlayerPrefsBridge.Instance.ItemList;
        mItemList = TAppUtility.Instance.AddViewInstantiate(mItemList, mViewObj.Part_ItemGoods, mViewObj.RootItem, items.Count);
        for (int i = 0; i < items.Count; i++)
        {
            // Each row is the goods' coloured name, then ×, then its count; goods with CurNum 5
            // read as that name followed by ×5.
            mItemList[i].TextName.text = string.Format("{0}×{1}", Item.GetColorName(items[i].Idx), items[i].CurNum);
        }
        // With an empty bag no row text is written and only the empty notice shows.
        mViewObj.TextNull.SetActive(items.Count == 0);
    }

    public class ViewObj
    {
        public Text TextName;
        public Button BtnRename;
        public Button BtnClose;
        public Transform RootItem;
        public GameObject Part_ItemGoods;
        public GameObject TextNull;

        public ViewObj(UIViewBase view)
        {
            TextName = view.GetCommon<Text>("TextName");
            BtnRename = view.GetCommon<Button>("BtnRename");
            BtnClose = view.GetCommon<Button>("BtnClose");
            RootItem = view.GetCommon<Transform>("RootItem");
            Part_ItemGoods = view.GetCommon<GameObject>("Part_ItemGoods");
            TextNull = view.GetCommon<GameObject>("TextNull");
        }
    }

    public class ItemObj : SmallViewObj
    {
        public Text TextName;

        public override void Init(UIViewBase view)
        {
            base.Init(view);
            TextName = view.GetCommon<Text>("TextName");
        }
    }
}
