/*
 * The world hub's map list: the plot dungeons (剧情副本), or with isFairy the fairy realm's maps
 * (仙界秘境), in their order. A map opens at its level; an open map's entry opens it in
 * Window_DungeonMap, a closed one shows the realm it opens at.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Window_ChoosePlotDungeon : WindowBase
{
    public class ViewObj
    {
        public Text TextTitle;
        public Transform RootMap;
        public GameObject Part_ItemDungeon;
        public Text TextNull;

        public ViewObj(UIViewBase view)
        {
            TextTitle = view.GetCommon<Text>("TextTitle");
            RootMap = view.GetCommon<Transform>("RootMap");
            Part_ItemDungeon = view.GetCommon<GameObject>("Part_ItemDungeon");
            TextNull = view.GetCommon<Text>("TextNull");
        }
    }

    /// <summary>
    /// One map row; Init returns early when View is already set, so a row reused on a later open
    /// keeps the widgets it looked up.
    /// </summary>
    public class MapItemObj : SmallViewObj
    {
        public Text TextName;
        public Text TextDesc;
        public Text TextOpenDemand;
        public Button BtnEnter;

        public override void Init(UIViewBase view)
        {
            if (View != null)
            {
                return;
            }
            base.Init(view);
            TextName = view.GetCommon<Text>("TextName");
            TextDesc = view.GetCommon<Text>("TextDesc");
            TextOpenDemand = view.GetCommon<Text>("TextOpenDemand");
            BtnEnter = view.GetCommon<Button>("BtnEnter");
        }
    }

    private ViewObj mViewObj;
    private List<MapItemObj> mItemList = new List<MapItemObj>();

    /// <summary>
    /// With no argument, the list shows the plot dungeons, not the fairy realm.
    /// </summary>
    public void OpenWindow()
    {
        OpenWindow(false);
    }

    public void OpenWindow(bool isFairy)
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }
        OpenWin();
        mViewObj.TextTitle.text = isFairy ? "仙界秘境" : "仙缘秘境";
        // The fetcher's list is copied before sorting, so the in-place Sort by Order changes only
        // this copy; maps with equal Order have no fixed order, because List.Sort is not stable.
        List<MapData> maps = new List<MapData>(MapData.MapDataFetcher.GetMapDataListNoCopy(isFairy ? MapData.MapType.FairyMainMap : MapData.MapType.SingleMap));
        maps.Sort((x, y) => x.Order.CompareTo(y.Order));
        // The returned row list is indexed from 0 to maps.Count - 1 below, one row per map.
        mItemList = TAppUtility.Instance.AddViewInstantiate<MapItemObj>(mItemList, mViewObj.Part_ItemDungeon, mViewObj.RootMap, maps.Count, true);
        for (int i = 0; i < maps.Count; i++)
        {
            MapData map = maps[i];
            MapItemObj item = mItemList[i];
            // A map is open when the role's level reaches its OpenLevel: at level 5, a map with
            // OpenLevel 5 is open, and one with OpenLevel 6 is closed, which hides its enter
            // button and shows 开放境界 with the realm name of level 6.
            bool isOpen = (int)PlayerPrefsBridge.Instance.PlayerData.Level >= map.OpenLevel;
            item.TextName.text = map.Name;
            item.TextDesc.text = map.Desc;
            item.TextOpenDemand.gameObject.SetActive(!isOpen);
            item.TextOpenDemand.text = isOpen ? string.Empty : string.Format("开放境界：{0}", HeroLevelUp.GetStateName(map.OpenLevel));
            item.BtnEnter.gameObject.SetActive(isOpen);
            // The index is copied for each map so that each button's closure enters its own map.
            int mapIdx = map.Idx;
            item.BtnEnter.SetOnAduioClick(() => { BtnEvt_Enter(mapIdx); });
        }
        // TextNull shows only when the chosen map type has no maps.
        mViewObj.TextNull.gameObject.SetActive(maps.Count == 0);
    }

    private void BtnEvt_Enter(int mapIdx)
    {
        UIRootMgr.Instance.OpenWindow<Window_DungeonMap>(WinName.Window_DungeonMap).OpenWindow(mapIdx);
    }
}
