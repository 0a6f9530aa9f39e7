/*
 * Lets the player browse sects and join one. Init filters the configured sects, sorts them by
 * type, and fills GameConstUtils.num_sect buttons; a sect whose LimitMap open level exceeds the
 * player's level is greyed and gets no click handler. It may also start guide step 25. Clicking an
 * unlocked sect opens a detail panel with join, cancel and NPC-battle buttons. Joining first
 * collects the sect's join gift drop through Loot.EnsureGetGoodsDrop, then sends SetSect; the
 * reply shows the result and opens WindowBig_Sect.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;



public class Window_SectList : WindowBase
{
    /// <summary>
    /// Row objects, created on the first Init and reused on later calls.
    /// </summary>
    private List<SectHangItemObj> mSectHangList;

    public class ViewObj
    {
        public GameObject Part_ItemSectHang;
        public Transform SectItemRoot;
        public Transform SectDetailRoot;
        public Text SectNameText;
        public Text SectDescText;
        public Button SetSectBtn;
        public Button CancelBtn;
        public Material GreyImageMat;
        public Button NpcToNpcBtn;
        public Transform RootPanel;

        public ViewObj(UIViewBase view)
        {
            if (Part_ItemSectHang != null)
            {
                return;
            }
            Part_ItemSectHang = view.GetCommon<GameObject>("Part_ItemSectHang");
            SectItemRoot = view.GetCommon<Transform>("SectItemRoot");
            SectDetailRoot = view.GetCommon<Transform>("SectDetailRoot");
            SectNameText = view.GetCommon<Text>("SectNameText");
            SectDescText = view.GetCommon<Text>("SectDescText");
            SetSectBtn = view.GetCommon<Button>("SetSectBtn");
            CancelBtn = view.GetCommon<Button>("CancelBtn");
            GreyImageMat = view.GetCommon<Material>("GreyImageMat");
            RootPanel = view.GetCommon<Transform>("RootPanel");
            NpcToNpcBtn = view.GetCommon<Button>("NpcToNpcBtn");
        }
    }

    public class SectHangItemObj : SmallViewObj
    {
        public Button BtnSect;
        public Text TextSectName;
        public Text TextOpenDemand;

        /// <summary>
        /// Each widget is looked up only while its field is null, so reused rows keep their
        /// references.
        /// </summary>
        public override void Init(UIViewBase view)
        {
            base.Init(view);
            if (BtnSect == null)
            {
                BtnSect = view.GetCommon<Button>("BtnSect");
            }
            if (TextSectName == null)
            {
                TextSectName = view.GetCommon<Text>("TextSectName");
            }

            if (TextOpenDemand == null)
            {
                TextOpenDemand = view.GetCommon<Text>("TextOpenDemand");
            }
        }
    }

    private ViewObj mViewObj;

    /// <summary>
    /// The SetSect reply handler is registered after Init has built the list.
    /// </summary>
    public void OpenWindow()
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }
        OpenWin();
        Init();
        RegisterNetCodeHandler(NetCode_S.SetSect, S2C_SetSect);
    }

    public override void CloseWindow(CloseActionType actionType = CloseActionType.None)
    {

        base.CloseWindow(actionType);
    }

    public void Init()
    {
        mViewObj.SectDetailRoot.gameObject.SetActive(false);
        //宗门
        var list = Sect.SectFetcher.GetAllSect();
        // After a RemoveAt, index is stepped back by one so the element that shifted into that
        // slot is checked next. For example, removing A from [A, B, C] at index 0 sets index to
        // -1, and the loop increment brings it back to 0, which is now B.
        for (var index = 0; index < list.Count; index++)
        {
            // Sects with LimitMap 0 are dropped for every player.
            if (list[index].LimitMap == 0)
            {
                list.RemoveAt(index);
                index = index - 1;
                continue;
            }
            // With no sect joined (MySect 0), the sect whose Type equals 0 is dropped. Otherwise
            // the player's own sect and any sect with FreeMap 0 are dropped.
            if (PlayerPrefsBridge.Instance.PlayerData.MySect == 0)
            {
                if (list[index].Type == PlayerPrefsBridge.Instance.PlayerData.MySect || list[index].LimitMap == 0)
                {
                    list.RemoveAt(index);
                    index = index - 1;
                }
            }
            else
            {
                if (list[index].Type == PlayerPrefsBridge.Instance.PlayerData.MySect || list[index].FreeMap == 0)
                {
                    list.RemoveAt(index);
                    index = index - 1;
                }
            }
        }
        if (mSectHangList == null)
        {
            mSectHangList = new List<SectHangItemObj>();
        }
        mSectHangList = TAppUtility.Instance.AddViewInstantiate<SectHangItemObj>(mSectHangList, mViewObj.Part_ItemSectHang,
            mViewObj.SectItemRoot, GameConstUtils.num_sect, true);
        // Sorted ascending by the integer value of Type, so button order follows sect type.
        list.Sort((x, y) => ((int)x.Type).CompareTo((int)y.Type));
        // Fills exactly num_sect rows, which expects the filtered list to hold at least that many
        // sects.
        for (int i = 0; i < GameConstUtils.num_sect; i++)
        {
            // Copied into a local so each button's closure captures its own sect type.
            var type = list[i].Type;
            mSectHangList[i].TextSectName.text = list[i].Name;
            // The icon sprite is loaded through SharedAsset and registered with this window
            // through GetAsset.
            var sprite = this.GetAsset<Sprite>(SharedAsset.Instance.LoadSpritePart<Sprite>(list[i].Icon));
            mSectHangList[i].BtnSect.image.sprite = sprite;
            if (list[i].LimitMap > 0)
            {
                MapData openLevel = MapData.MapDataFetcher.GetMapDataByCopy(list[i].LimitMap);
                if (openLevel != null)
                {
                    // Unlocked: the demand text is hidden, the grey material is removed, the
                    // button is tinted with the sect's hex Color and given a click handler.
                    // Locked: the level name for OpenLevel is shown, with the grey material and a
                    // white tint.
                    if ((int)PlayerPrefsBridge.Instance.PlayerData.Level >= openLevel.OpenLevel)
                    {
                        mSectHangList[i].TextOpenDemand.gameObject.SetActive(false);
                        mSectHangList[i].BtnSect.image.material = null;
                        mSectHangList[i].BtnSect.image.color = TUtility.Switch16ToColor(list[i].Color);
                        mSectHangList[i].BtnSect.SetOnAduioClick(() => BtnEvt_SetSect(type));
                    }
                    else
                    {
                        mSectHangList[i].TextOpenDemand.gameObject.SetActive(true);
                        HeroLevelUp HeroLevelUpData = HeroLevelUp.LevelUpFetcher.GetLevelUpByCopy(openLevel.OpenLevel);
                        mSectHangList[i].TextOpenDemand.text = string.Format("{0}开启", HeroLevelUpData.Name);
                        mSectHangList[i].BtnSect.image.material = mViewObj.GreyImageMat;
                        mSectHangList[i].BtnSect.image.color = Color.white;
                    }
                }
            }
        }

        //新手引导
        if (!Window_Guide.IsStepFinished(GuideStepNum._25.ToInt()) && (int)PlayerPrefsBridge.Instance.PlayerData.Level >= GameConstUtils.module_sect)
        {
            // Guide step 25 starts only when it is unfinished and the player has reached
            // module_sect.
            Window_Guide.CheckGuide(GuideStepNum._25.ToInt(), mViewObj.RootPanel, null, () => { }, 0.1f);
        }
    }

    /// <summary>
    /// Clicking a sect ends guide step 25 if it is still open. The detail panel is moved to the top
    /// lobby layer and shown. Its three buttons are rebound on every click, so they act on the sect
    /// clicked last.
    /// </summary>
    public void BtnEvt_SetSect(Sect.SectType sectType)
    {
        //新手引导
        if (!Window_Guide.IsStepFinished(GuideStepNum._25.ToInt()))
        {
            Window_Guide.FinishGuideByOut(GuideStepNum._25.ToInt());
        }

        UIRootMgr.Instance.SetRootInTopLobby(WinName.Window_SectList, mViewObj.SectDetailRoot, false);
        mViewObj.SectDetailRoot.gameObject.SetActive(true);
        Sect sect = Sect.SectFetcher.GetSectByCopy(sectType);
        if (sect != null)
        {
            mViewObj.SectNameText.text = sect.Name;
            // Two ideographic spaces indent the first line of the description.
            mViewObj.SectDescText.text = string.Format("\u3000\u3000{0}", sect.Desc);
        }
        mViewObj.CancelBtn.SetOnAduioClick(() => { mViewObj.SectDetailRoot.gameObject.SetActive(false); });
        mViewObj.SetSectBtn.SetOnAduioClick(() => SetSect(sectType));
        mViewObj.NpcToNpcBtn.SetOnAduioClick(() => BtnEvt_EnterNpcToNpc(sectType));
    }

    /// <summary>
    /// Loot.EnsureGetGoodsDrop receives the sect's JoinGift, and the SetSect request is sent from
    /// its callback.
    /// </summary>
    private void SetSect(Sect.SectType sectType)
    {
        Sect sec = Sect.SectFetcher.GetSectByCopy(sectType);
        Loot.EnsureGetGoodsDrop(() => { CallBack_SetSect(sectType); }, sec.JoinGift);
    }

    private void CallBack_SetSect(Sect.SectType sectType)
    {
        // The loading overlay stays up until S2C_SetSect clears it.
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_SetSect(sectType));
    }

    private void S2C_SetSect(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        NetPacket.S2C_SetSect data = MessageBridge.Instance.S2C_SetSect(ios);
        // The joined sect is read from player data, not from the type that was clicked.
        Sect.SectType sectType = PlayerPrefsBridge.Instance.PlayerData.MySect;
        Sect sect = Sect.SectFetcher.GetSectByCopy(sectType);
        if (sect != null)
        {
            LobbySceneMainUIMgr.Instance.ShowSystemMsg(string.Format("你加入了{0}", sect.Name), LobbyUIMsgType.System);
            LobbySceneMainUIMgr.Instance.ShowDropInfo(data.GoodsList, string.Empty);
            // Opens WindowBig_Sect and closes all other UI.
            UIRootMgr.Instance.OpenWindow<WindowBig_Sect>(WinName.WindowBig_Sect, CloseUIEvent.CloseAll).OpenWindow();
        }
    }

    //NpcToNpc
    public void BtnEvt_EnterNpcToNpc(Sect.SectType sectType)
    {
        Sect sec = Sect.SectFetcher.GetSectByCopy(sectType);
        if (sec != null)
        {
            // Starts an auto-fight PVE of type NpcToNpc using the first two BattleNPC entries of
            // the sect.
            BattleMgr.Instance.EnterPVE(BattleType.My_Auto_Fight, sec.BattleNPC[0], PVESceneType.NpcToNpc, sec.BattleNPC[1]);
        }
    }
}
