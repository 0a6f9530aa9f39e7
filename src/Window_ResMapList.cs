/*
 * Lists the resource maps of the player's sect and lets the player enter one. OpenWindow caches
 * the widgets once, opens the window and runs Init. Init shows the remaining daily entries, keeps
 * only ResMap entries whose TypeValue equals the player's sect, sorts them by Order and fills one
 * pooled row per map through FreshItem. FreshItem compares player level against OpenLevel to show
 * either the description and enter button or the required realm. BtnEvt_Enter checks level and the
 * daily count again at click time before opening Window_ResourceMap for that map.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class Window_ResMapList : WindowBase
{
    public class ViewObj
    {
        public GameObject Part_ResMapItem;

        public Transform ItemRoot;

        public Button BtnClose;

        public Text TextEnterNum;

        public ViewObj(UIViewBase view)
        {
            if (this.Part_ResMapItem != null)
            {
                return;
            }
            this.Part_ResMapItem = view.GetCommon<GameObject>("Part_ResMapItem");
            this.ItemRoot = view.GetCommon<Transform>("ItemRoot");
            this.BtnClose = view.GetCommon<Button>("BtnClose");
            this.TextEnterNum = view.GetCommon<Text>("TextEnterNum");
        }
    }

    /// <summary>
    /// Row widgets for one map; FreshItem sets MapId from the map's Idx.
    /// </summary>
    public class ResMapItemObj : ItemIndexObj
    {
        public Text TextOpenDemand;

        public Button BtnEnter;

        public Text TextSiteName;

        public Text TextDesc;

        public int MapId;

        public override void Init(UIViewBase view)
        {
            base.Init(view);
            // The name lookups run only the first time; later Init calls on the same row keep the
            // cached widgets, while base.Init runs every time.
            if (this.TextSiteName != null)
            {
                return;
            }
            this.TextSiteName = view.GetCommon<Text>("TextSiteName");
            this.TextDesc = view.GetCommon<Text>("TextDesc");
            this.TextOpenDemand = view.GetCommon<Text>("TextOpenDemand");
            this.BtnEnter = view.GetCommon<Button>("BtnEnter");
        }
    }

    private Window_ResMapList.ViewObj mViewObj;

    /// <summary>
    /// Pooled rows, passed into AddItemIndexInstantiate on each Init and replaced by what it
    /// returns; Reset empties it.
    /// </summary>
    private List<Window_ResMapList.ResMapItemObj> mMapItemList = new List<Window_ResMapList.ResMapItemObj>();

    public void OpenWindow()
    {
        if (this.mViewObj == null)
        {
            this.mViewObj = new Window_ResMapList.ViewObj(this.mViewBase);
        }
        this.OpenWin();
        this.Init();
    }

    /// <summary>
    /// Drops the cached rows so the next Init starts from an empty list.
    /// </summary>
    public void Reset()
    {
        this.mMapItemList.Clear();
    }

    private void FreshItem(Window_ResMapList.ResMapItemObj item, MapData data)
    {
        item.MapId = data.Idx;
        int length = data.Name.Length;
        item.TextSiteName.text = data.Name;
        int mapIdx = data.Idx;
        bool flag = false;
        // A map is unlocked when the level is at or above OpenLevel; for example, level 5 against
        // OpenLevel 5 unlocks it.
        if ((int)PlayerPrefsBridge.Instance.PlayerData.Level >= data.OpenLevel)
        {
            flag = true;
        }
        if (flag)
        {
            item.TextDesc.text = LobbyDialogue.RemoveN(data.Desc);
            item.TextDesc.gameObject.SetActive(true);
            item.TextOpenDemand.gameObject.SetActive(false);
            // mapIdx is a local captured by the click handler, so each row's button enters its own
            // map.
            UIExtend.SetOnAduioClick(item.BtnEnter, delegate
            {
                this.BtnEvt_Enter(mapIdx);
            });
            item.BtnEnter.gameObject.SetActive(true);
            item.TextSiteName.color = new Color(1f, 0.9490196f, 0.24313726f);
            // Returning here keeps the locked-state styling below from overriding an unlocked row.
            return;
        }
        item.TextOpenDemand.gameObject.SetActive(true);
        item.TextOpenDemand.text = string.Format("开放境界：{0}", HeroLevelUp.GetStateName(data.OpenLevel));
        item.BtnEnter.gameObject.SetActive(false);
        item.TextDesc.gameObject.SetActive(false);
        item.TextSiteName.color = TUtility.Color_Btn_Disable;
    }

    private void Init()
    {
        // Remaining entries are the daily cap minus entries used today; a cap of 3 with 1 used
        // shows 2.
        this.mViewObj.TextEnterNum.text = string.Format("今日可进入次数：{0}", GameConstUtils.num_res_map_enter - PlayerPrefsBridge.Instance.ActivityData.resMapNum);
        UIExtend.SetOnAduioClick(this.mViewObj.BtnClose, new UnityAction(this.CloseWin));
        List<MapData> list = new List<MapData>();
        List<MapData> mapDataListNoCopy = MapData.MapDataFetcher.GetMapDataListNoCopy(MapData.MapType.ResMap);
        // Without a sect the method stops here, after setting the count text and close button but
        // before any rows are built or refreshed.
        if (PlayerPrefsBridge.Instance.PlayerData.MySect == Sect.SectType.None)
        {
            return;
        }
        // Walks backwards so RemoveAt does not shift entries that are not yet checked.
        for (int i = mapDataListNoCopy.Count - 1; i >= 0; i--)
        {
            if (mapDataListNoCopy[i].TypeValue != (int)PlayerPrefsBridge.Instance.PlayerData.MySect)
            {
                mapDataListNoCopy.RemoveAt(i);
            }
        }
        // Ascending Order sets the top-to-bottom order of the rows.
        mapDataListNoCopy.Sort((MapData x, MapData y) => x.Order.CompareTo(y.Order));
        for (int j = 0; j < mapDataListNoCopy.Count; j++)
        {
            list.Add(mapDataListNoCopy[j]);
        }
        // Requests exactly as many rows as filtered maps; the loop below then pairs rows and maps
        // by matching index.
        this.mMapItemList = TAppUtility.Instance.AddItemIndexInstantiate<Window_ResMapList.ResMapItemObj>(this.mMapItemList, this.mViewObj.Part_ResMapItem, this.mViewObj.ItemRoot, mapDataListNoCopy.Count, true);
        for (int k = 0; k < list.Count; k++)
        {
            this.FreshItem(this.mMapItemList[k], list[k]);
        }
    }

    private void CloseWin()
    {
        base.CloseWindow(CloseActionType.None);
    }

    private void BtnEvt_Enter(int mapIdx)
    {
        MapData mapDataByCopy = MapData.MapDataFetcher.GetMapDataByCopy(mapIdx);
        if (mapDataByCopy == null)
        {
            return;
        }
        // The level check repeats FreshItem's test at click time. Each early return here happens
        // only when ShowStatus also returns true; otherwise execution moves on to the next check.
        if ((int)PlayerPrefsBridge.Instance.PlayerData.Level < mapDataByCopy.OpenLevel && UIRootMgr.Instance.MessageBox.ShowStatus("等级不足", null))
        {
            return;
        }
        if (PlayerPrefsBridge.Instance.ActivityData.resMapNum >= GameConstUtils.num_res_map_enter && UIRootMgr.Instance.MessageBox.ShowStatus("今日次数不足", null))
        {
            return;
        }
        // Opens the map window with CloseAll and hands it the chosen map index.
        Window_ResourceMap window_ResourceMap = UIRootMgr.Instance.OpenWindow<Window_ResourceMap>(WinName.Window_ResourceMap, CloseUIEvent.CloseAll);
        window_ResourceMap.OpenWindow(mapIdx);
    }
}
