/*
 * One map of the world hub: its name, story and the terrains of its nodes, each a node row. On a
 * fairy realm map BtnPlayer pulls the players met there (PullInfoType.FairyMapPlayer, the map as
 * its parameter) and lists them in Window_FairyMapPlayer, over this window.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class Window_DungeonMap : WindowBase
{
    public class ViewObj
    {
        public Text TextMapName;
        public Text TextDesc;
        public Transform RootNode;
        public GameObject Part_MapNode;
        public Button BtnPlayer;
        public Button BtnExit;

        public ViewObj(UIViewBase view)
        {
            TextMapName = view.GetCommon<Text>("TextMapName");
            TextDesc = view.GetCommon<Text>("TextDesc");
            RootNode = view.GetCommon<Transform>("RootNode");
            Part_MapNode = view.GetCommon<GameObject>("Part_MapNode");
            BtnPlayer = view.GetCommon<Button>("BtnPlayer");
            BtnExit = view.GetCommon<Button>("BtnExit");
        }
    }

    /// <summary>A node of a map: the name of its terrain.</summary>
    public class NodeItemObj : SmallViewObj
    {
        public Text NameText;

        /// <summary>
        /// Returns early once View is set, so a reused node row is not looked up again.
        /// </summary>
        public override void Init(UIViewBase view)
        {
            if (View != null)
            {
                return;
            }
            base.Init(view);
            NameText = view.GetCommon<Text>("NameText");
        }
    }

    private ViewObj mViewObj;
    private List<NodeItemObj> mNodeItemList = new List<NodeItemObj>();
    /// <summary>
    /// Stored at open because BtnEvt_Player, a click handler, has no other way to know which map is
    /// shown.
    /// </summary>
    private int mMapIdx;

    public void OpenWindow(int mapIdx)
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }
        OpenWin();
        mMapIdx = mapIdx;
        // The map's data is fetched by copy; the length of its TerrainName sets the number of node
        // rows, so 4 terrains give 4 rows, each named through GetTerrainName(i).
        MapData map = MapData.MapDataFetcher.GetMapDataByCopy(mapIdx);
        mViewObj.TextMapName.text = map.Name;
        mViewObj.TextDesc.text = map.Desc;
        // The returned list replaces mNodeItemList and is passed back in on the next open.
        mNodeItemList = TAppUtility.Instance.AddViewInstantiate<NodeItemObj>(mNodeItemList, mViewObj.Part_MapNode, mViewObj.RootNode, map.TerrainName.Length, true);
        for (int i = 0; i < map.TerrainName.Length; i++)
        {
            mNodeItemList[i].NameText.text = map.GetTerrainName(i);
        }
        // BtnPlayer shows only on a fairy realm main map; its click handler is set even when the
        // button is hidden.
        mViewObj.BtnPlayer.gameObject.SetActive(map.Type == MapData.MapType.FairyMainMap);
        mViewObj.BtnPlayer.SetOnAduioClick(BtnEvt_Player);
        // Exit closes the window with CloseWindow's default close action.
        mViewObj.BtnExit.SetOnAduioClick(() => { CloseWindow(); });
    }

    private void BtnEvt_Player()
    {
        UIRootMgr.Instance.IsLoading = true;
        // The handler is registered before the request goes out, and loading stays on until the
        // reply arrives.
        RegisterNetCodeHandler(NetCode_S.PullInfo, S2C_PullInfo);
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PullInfo(PullInfoType.FairyMapPlayer, mMapIdx));
    }

    private void S2C_PullInfo(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        // Here the reply is parsed before the handler is cleared; Window_FairyMapPlayer opens
        // after both, with no arguments.
        MessageBridge.Instance.S2C_PullInfo(ios);
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, null);
        UIRootMgr.Instance.OpenWindow<Window_FairyMapPlayer>(WinName.Window_FairyMapPlayer).OpenWindow();
    }
}
