/*
 * Builds the map screen for one sect: a button for each building on the map, the characters at the
 * chosen building, and the entry to the sect's activity notice. OpenWindow binds the notice button
 * and then calls Init. Init reads the sect and map data and creates one button per building. It
 * then opens the first building through BtnEvt_OpenArchit, which calls InitNPC. InitNPC either
 * switches to the other-sect visit window or lists the building's characters, and clicking a
 * character goes to BtnEvt_ClickNpc. The tutorial steps 26 and 27 only run while the player is
 * viewing their own sect. The notice request registers S2C_PullInfo just before sending and clears
 * it again once the reply arrives.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using System.Net.Sockets;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using NetPacket;
using UnityEngine.Events;

public class Window_SectMap : WindowBase
{
    private List<NpcItemObj> mNpcItemList = new List<NpcItemObj>();
    private List<ArchitItemObj> mArchitList = new List<ArchitItemObj>();

    /// <summary>
    /// Built once on the first OpenWindow and reused every time the window opens again.
    /// </summary>
    private ViewObj mViewObj;

    /// <summary>
    /// Built by Init from the map's tree data. The building and character handlers read it, so Init
    /// must run before any click can reach them.
    /// </summary>
    private MindTreeMapCtrl mTreeMap;
    private MindTreeNode mCurNpcNode;
    private Sect.SectType mCurSect;
    private Int32 mMapId;

    public class ViewObj
    {
        public GameObject Part_SectArchit;
        public Transform ItemRoot;
        public Text TextSectName;
        public Transform NpcRoot;
        public GameObject Part_MapNpcItem;
        public Button BtnQA;
        public Button BtnSectNotice;

        public ViewObj(UIViewBase view)
        {
            if (Part_SectArchit != null) return;
            Part_SectArchit = view.GetCommon<GameObject>("Part_SectArchit");
            if (ItemRoot == null)
            {
                ItemRoot = view.GetCommon<Transform>("ItemRoot");
            }
            if (TextSectName == null)
            {
                TextSectName = view.GetCommon<Text>("TextSectName");
            }
            if (NpcRoot == null)
            {
                NpcRoot = view.GetCommon<Transform>("NpcRoot");
            }
            if (Part_MapNpcItem == null)
            {
                Part_MapNpcItem = view.GetCommon<GameObject>("Part_MapNpcItem");
            }
            BtnSectNotice = view.GetCommon<Button>("BtnSectNotice");
            BtnQA = view.GetCommon<Button>("BtnQA");
        }
    }

    public class ArchitItemObj : SmallViewObj
    {
        public Text TextName;
        public Button BgBtn;
        public GameObject Selected;
        public ArchitItemObj() { }
        public override void Init(UIViewBase view)
        {
            base.Init(view);
            if(TextName == null)
            {
                TextName = view.GetCommon<Text>("TextName");
            }
            if (BgBtn == null)
            {
                BgBtn = view.GetCommon<Button>("BgBtn");
            }
            if (Selected == null)
            {
                Selected = view.GetCommon<GameObject>("Selected");
            }
        }
    }

    public class SectItemObj
    {
        public Text TextSectName;
        public Button BtnSect;
        public GameObject gameobject;
        public SectItemObj(UIViewBase view)
        {
            if (TextSectName == null)
            {
                TextSectName = view.GetCommon<Text>("TextSectName");
            }
            if (BtnSect == null)
            {
                BtnSect = view.GetCommon<Button>("BtnSect");
            }
            if (gameobject == null)
            {
                gameobject = view.gameObject;
            }
        }
    }
    public class NpcItemObj : SmallViewObj
    {
        public Text NameText;
        public Button NpcBtn;
        public NpcItemObj() { }
        public override void Init(UIViewBase view)
        {
            base.Init(view);
            if (NameText == null)
            {
                NameText = view.GetCommon<Text>("NameText");
            }
            if (NpcBtn == null)
            {
                NpcBtn = view.GetCommon<Button>("NpcBtn");
            }
        }
    }
    public Window_SectMap() 
    {

    }
    public void OpenWindow(Int32 mapId, Sect.SectType sect)
    {
        if(mViewObj == null)
        {
            // The view lookup runs only once, because later opens reuse the same ViewObj.
            mViewObj = new ViewObj(mViewBase);
        }

        UIExtend.SetOnAduioClick(mViewObj.BtnSectNotice, () => BtnEvt_GetSectNotice());

        // The notice button is shown only when the displayed sect is the player's own sect.
        mViewObj.BtnSectNotice.gameObject.SetActive(sect == PlayerPrefsBridge.Instance.PlayerData.MySect);

        // The window is opened before Init fills it. Init can itself open another window through
        // InitNPC, and that window then hides this one.
        this.OpenWin();
        Init(mapId, sect);
    }

    public override void CloseWindow(CloseActionType actionType = CloseActionType.None)
    {
        base.CloseWindow(actionType);
    }
    private void Init(Int32 mapId, Sect.SectType curSect)
    {
        mCurSect = curSect;
        mMapId = mapId;
        // If the sect or map record is missing, the method returns early and leaves the building
        // list exactly as it was.
        Sect sect = Sect.SectFetcher.GetSectByCopy(mCurSect);
        if (sect == null)
            return;
        mViewObj.TextSectName.text = sect.Name;
        MapData mapData = MapData.MapDataFetcher.GetMapDataByCopy(mMapId);
        if (mapData == null)
            return;
        MindTreeMap mindTreeData = MindTreeMap.MindTreeMapFetcher.GetMindTreeMapByCopy(mapData.MapId);
        mTreeMap = new MindTreeMapCtrl(mindTreeData, MapData.MapType.SectMap);

        // One building item is made for each TerrainType entry. The loop below stops at the
        // shorter of TerrainName and TerrainType, so any extra items keep their old labels.
        mArchitList = TAppUtility.Instance.AddViewInstantiate<ArchitItemObj>(mArchitList, mViewObj.Part_SectArchit,
            mViewObj.ItemRoot.transform, mapData.TerrainType.Length, true);

        for (int i = 0; (i < mapData.TerrainName.Length)&&( i<  mapData.TerrainType.Length); ++i)
        {
            mArchitList[i].TextName.text = mapData.TerrainName[i];
            mArchitList[i].BgBtn.image.sprite = GetAsset<Sprite>(SharedAsset.Instance.LoadSpritePart<Sprite>(mapData.TerrainType[i]));
            mArchitList[i].BgBtn.image.color = TUtility.Switch16ToColor(sect.Color);

            var architName = mapData.TerrainName[i];
            var picPath = mapData.TerrainType[i];
            // A for-loop shares one variable i across all iterations. Without this copy, every
            // button's closure would see the final value of i rather than its own index.
            var tempIndex = i;
            UIExtend.SetOnClick(mArchitList[i].BgBtn, () => { BtnEvt_OpenArchit(architName, tempIndex); });
        }
        if(mapData.TerrainName.Length > 0 )
        {
            // Opening building 0 at once means the character list is never empty when the map
            // first appears.
            BtnEvt_OpenArchit(mapData.TerrainName[0], 0);
        }
        if(!Window_Guide.IsStepFinished((Int32)GuideStepNum._26)&&(mCurSect == PlayerPrefsBridge.Instance.PlayerData.MySect))
        {
            // Parameter 0 of guide step 26 is the index of the building the tutorial points at.
            // The guide's callback opens that same building, just as clicking it would.
            var architPos = GuideStep.TryGetParam((Int32)GuideStepNum._26, 0);
            Window_Guide.CheckGuide((Int32)GuideStepNum._26, mArchitList[architPos].BgBtn.transform,
                mArchitList[architPos].BgBtn, () => BtnEvt_OpenArchit(mapData.TerrainName[architPos], architPos));
        }
        UIExtend.SetOnAduioClick(mViewObj.BtnQA, () =>
        {
            UIRootMgr.Instance.Introduce.ShowIntroduce("desc_sect_funcs");
        });
    }
    /// <summary>
    /// Called by building clicks, by Init and by the tutorial. It marks the chosen building as
    /// selected and disables its button so the same building can't be re-clicked, then rebuilds the
    /// character list.
    /// </summary>
    public void BtnEvt_OpenArchit(String architName, Int32 tempIndex)
    {
        for(Int32 i = 0 ,iMax = mArchitList.Count; i< iMax; ++i) 
        {
            if (tempIndex != iMax - 1)
            {
                mArchitList[i].Selected.gameObject.SetActive(i == tempIndex);
                mArchitList[i].BgBtn.enabled = (i == tempIndex) ? false : true;
            }
        }
        InitNPC(mTreeMap, tempIndex);
    }
    private void InitNPC(MindTreeMapCtrl treeMap, Int32 tempIndex)
    {
        // Looks for the entry node at this building's position. A visitOtherSect child marks it as
        // the gateway to other sects, so the method opens that window and skips the character
        // list.
        MindTreeNode node = treeMap.GetPosChild((Int32)tempIndex, MindTreeNodeType.modEnter);
        if (node != null && node.GetChild(MindTreeNodeType.visitOtherSect) != null)
        {
            UIRootMgr.Instance.OpenWindowWithHide<Window_VisitOtherSect>(WinName.Window_VisitOtherSect, WinName.Window_SectMap).OpenWindow(mCurSect);
            return;
        }
        var visibleNpc = treeMap.GetCanShowNpcs(tempIndex);
        // The order of the characters follows the key order of the dictionary returned by
        // GetCanShowNpcs. Item i always matches npcList[i].
        List<Int32> npcList = new List<Int32>(visibleNpc.Keys);
        mNpcItemList = TAppUtility.Instance.AddViewInstantiate<NpcItemObj>(mNpcItemList, mViewObj.Part_MapNpcItem,
            mViewObj.NpcRoot, npcList.Count, true);

        for(Int32 i = 0; i < npcList.Count; ++i)
        {
            Hero hero = Hero.HeroFetcher.GetHeroByCopy(npcList[i]);
            // If an id has no hero record, its item is left untouched here, so it gets no new name
            // and no new click handler.
            if (hero == null)
                continue;
            mNpcItemList[i].NameText.text = hero.Name;
            // Copied per loop pass so each button's closure keeps its own character id.
            Int32 npc = npcList[i];
            UIExtend.SetOnClick(mNpcItemList[i].NpcBtn, () => { BtnEvt_ClickNpc(npc, tempIndex); });
        }
        // If guide step 27 is running but the player picked a building other than the guided one,
        // the guide is closed. Otherwise the step starts only for the guided building of the
        // player's own sect, and it points at the first listed character.
        if (Window_Guide.IsGuiding && (Window_Guide.Instance.CurGuideStep == (Int32)GuideStepNum._27) &&
                (tempIndex != GuideStep.TryGetParam((Int32)GuideStepNum._27, 0)))
        {
            Window_Guide.Instance.CloseGuide(false);
        }
        else if(!Window_Guide.IsStepFinished((Int32)GuideStepNum._27)&&(PlayerPrefsBridge.Instance.PlayerData.MySect == mCurSect)&&
            (tempIndex== GuideStep.TryGetParam((Int32)GuideStepNum._27, 0)))
        {
            var architPos = GuideStep.TryGetParam((Int32)GuideStepNum._27, 0);
            Int32 tempNpcId = npcList[0];
            Window_Guide.CheckGuide((Int32)GuideStepNum._27, mNpcItemList[0].NpcBtn.transform,
                mNpcItemList[0].NpcBtn, () => BtnEvt_ClickNpc(tempNpcId, tempIndex));
        }

    }
    public void BtnEvt_ClickNpc(Int32 npcId, Int32 architPosIndex)
    {
        // The character node is found from both the building index and the character id. The same
        // id at another building resolves to a different node.
        MindTreeNode node = mTreeMap.GetNpcNode(architPosIndex, npcId);
        if(node!= null)
        {
            List<MindTreeNode> list = node.GetChild(MindTreeNodeBaseType.InteractMod);
            UIRootMgr.Instance.OpenWindowWithHide<Window_NpcInteract>(WinName.Window_NpcInteract, WinName.Window_SectMap).OpenWindow(node);
        }
        else
        {
            TDebug.LogError(String.Format("此npc不存在:[{0}]", npcId));
        }

    }
    public void BtnEvt_GetSectNotice()
    {
        var accessor = PlayerPrefsBridge.Instance.SectNoticeAccessor;
        // The server is only asked again once the current millisecond timestamp reaches
        // NextFreshTime. Before that, the activity window opens straight away with the data the
        // accessor already holds.
        if(AppTimer.CurTimeStampMsSecond >= accessor.NextFreshTime)
        {
            UIRootMgr.Instance.IsLoading = true;
            // The handler is registered before the request goes out, so the reply can't arrive
            // while nothing is listening for it.
            GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, this.S2C_PullInfo);
            GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PullInfo(PullInfoType.GetSectNotice, 0));           
        }
        else
        {
            UIRootMgr.Instance.OpenWindowWithHide<WindowBig_SectActivity>(WinName.WindowBig_SectActivity, WinName.Window_SectMap).OpenWindow();
        }
    }

    /// <summary>
    /// Clears the loading state, opens the activity window, and then sets the PullInfo handler to
    /// null. This stops a later PullInfo reply from opening the window a second time.
    /// </summary>
    private void S2C_PullInfo(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        S2C_PullInfo s2c = MessageBridge.Instance.S2C_PullInfo(ios);
        UIRootMgr.Instance.OpenWindowWithHide<WindowBig_SectActivity>(WinName.WindowBig_SectActivity, WinName.Window_SectMap).OpenWindow();
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, null);
    }
}
