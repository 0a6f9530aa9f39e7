/*
 * Lists the players on the map from FairyMapPlayerList, one row per entry, showing name, realm,
 * sect and age. Tapping a row moves one shared pop-up button list (RootBtn) to that row's height.
 * It then binds the pop-up's two buttons to that row's player. One button asks the server for the
 * player's profile and opens Window_OtherRoleInfo. The other starts an auto battle against that
 * player. The pop-up is hidden on every Init, on a mask tap and before either action runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class Window_FairyMapPlayer: WindowBase {
    private ViewObj mViewObj;
    private List<SmallObj> mEnemyObjList = new List<SmallObj>();

    public void OpenWindow() {
        if (mViewObj == null) {
            mViewObj = new ViewObj(mViewBase);
        }

        OpenWin();
        Init(PlayerPrefsBridge.Instance.FairyMapPlayerList);
    }

    /// <summary>
    /// The view wrapper is built here too, from this object's own UIViewBase, for calls that arrive
    /// without OpenWindow.
    /// </summary>
    public void Init(List<NetRankBotting.RankItem> rankList) {
        if (mViewObj == null) {
            mViewObj = new ViewObj(gameObject.GetComponent<UIViewBase>());
        }

        mViewObj.RootBtn.gameObject.SetActive(false);
        // Rows are made from the Part_FairyMapPlayer template under Content. The loop below
        // indexes the returned list up to rankList.Count - 1, so it must hold a row for each
        // entry.
        mEnemyObjList = TAppUtility.Instance.AddViewInstantiate<SmallObj>(mEnemyObjList, mViewObj.Part_FairyMapPlayer,
            mViewObj.Content, rankList.Count, true);
        for (int i = 0; i < rankList.Count; i++) {
            // Realm falls back to level 1 when the default hero is not found.
            int level = 1;
            // A positive uid is a real player; the player's own entry gets the "[幻]" prefix. Rows
            // with uid 0 or less take name and level from the default hero config.
            if (rankList[i].playerUid > 0) {
                string name = rankList[i].playerName;
                if ((Eint) rankList[i].playerUid == PlayerPrefsBridge.Instance.PlayerData.PlayerUid) {
                    name = "[幻]" + name;
                }

                mEnemyObjList[i].TextName.text = name;
                level = rankList[i].level;
            } else {
                Hero hero = Hero.HeroFetcher.GetHeroByCopy(GameConstUtils.id_sect_race_default_hero);
                if (hero != null) {
                    level = hero.Level;
                    mEnemyObjList[i].TextName.text = hero.Name;
                }
            }

            mEnemyObjList[i].TextState.text = HeroLevelUp.GetStateName(level);
            mEnemyObjList[i].TextSect.text = Sect.GetSectName(rankList[i].sectType);
            // num is shown as the age.
            mEnemyObjList[i].TextAge.text = $"{rankList[i].num}岁";
            // Copies the loop values so each row's lambda keeps its own index and uid; capturing i
            // would give every row its final value.
            int index = i;
            int playerId = rankList[i].playerUid;
            UIExtend.SetOnAduioClick(mEnemyObjList[i].BgBtn, () => { BtnEvt_OpenBtnList(index, playerId); });
        }

        UIExtend.SetOnAduioClick(mViewObj.BtnEndOk, BtnEvt_Close);
        UIExtend.SetOnAduioClick(mViewObj.MaskBtn, BtnEvt_Close);
    }

    public void BtnEvt_Close() {
        CloseWindow();
    }

    /// <summary>
    /// Both action buttons are rebound on each tap, so they always act on the last tapped row.
    /// </summary>
    public void BtnEvt_OpenBtnList(int index, int playerId) {
        //注册取消关闭按钮列表
        //按钮列表跟随
        UIExtend.SetOnAduioClick(mViewObj.BtnRootMask, BtnEvt_CloseBtnList);
        mViewObj.RootBtn.gameObject.SetActive(true);
        // Only y changes: the pop-up keeps its x and z and moves to the tapped row's world height.
        // An out-of-range index leaves it where it was.
        Vector3 pos = mViewObj.RootBtn.transform.position;
        if (mEnemyObjList.Count > index) {
            pos.y = mEnemyObjList[index].BgBtn.transform.position.y;
        }

        mViewObj.RootBtn.transform.position = pos;
        UIExtend.SetOnAduioClick(mViewObj.BtnRoleInfo, () => { BtnEvt_PullOtherRoleInfo(index, playerId); });
        UIExtend.SetOnAduioClick(mViewObj.BtnPK, () => { BtnEvt_BattlePlayer(playerId); });
    }

    public void BtnEvt_BattlePlayer(int playerId) {
        mViewObj.RootBtn.gameObject.SetActive(false);
        // The row's uid is passed as the battle target, including 0 or negative uids from
        // default-hero rows.
        BattleMgr.Instance.EnterPVE(BattleType.My_Auto_Battle, playerId, PVESceneType.RankWithPlayer, 0, null);
    }

    public void BtnEvt_CloseBtnList() {
        mViewObj.RootBtn.gameObject.SetActive(false);
    }

    public void BtnEvt_PullOtherRoleInfo(int index, int playerID) {
        mViewObj.RootBtn.gameObject.SetActive(false);
        // Loading stays on until S2C_PullOtherRoleInfo clears it. The handler is registered before
        // the request is sent.
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullOtherRoleInfo, S2C_PullOtherRoleInfo);
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PullOtherRoleInfo(playerID));
    }

    public void S2C_PullOtherRoleInfo(BinaryReader ios) {
        BtnEvt_CloseBtnList();
        UIRootMgr.Instance.IsLoading = false;
        NetPacket.S2C_PullOtherRoleInfo res = MessageBridge.Instance.S2C_PullOtherRoleInfo(ios);

        // Opens the profile window and passes Window_DungeonMap and this window as the ones to
        // hide.
        Window_OtherRoleInfo win = UIRootMgr.Instance.OpenWindowWithHide<Window_OtherRoleInfo>(
            WinName.Window_OtherRoleInfo, WinName.Window_DungeonMap, WinName.Window_FairyMapPlayer);
        win.OpenWindow(res.OtherRole, true);
    }

    /// <summary>
    /// Widgets of the list window, including the pop-up root and its buttons.
    /// </summary>
    public class ViewObj {
        public Text TextTitle;
        public Button BtnEndOk;
        public Transform Content;
        public Text TextListDesc;
        public Transform RootBtn;
        public Button BtnRootMask;
        public GameObject Part_FairyMapPlayer;
        public Button BtnRoleInfo;
        public Button BtnPK;
        public Button MaskBtn;

        public ViewObj(UIViewBase view) {
            if (TextTitle != null) {
                return;
            }

            TextTitle = view.GetCommon<Text>("TextTitle");
            BtnEndOk = view.GetCommon<Button>("BtnEndOk");
            RootBtn = view.GetCommon<Transform>("RootBtn");
            Content = view.GetCommon<Transform>("Content");
            TextListDesc = view.GetCommon<Text>("TextListDesc");
            Part_FairyMapPlayer = view.GetCommon<GameObject>("Part_FairyMapPlayer");
            BtnRoleInfo = view.GetCommon<Button>("BtnRoleInfo");
            BtnPK = view.GetCommon<Button>("BtnPK");
            BtnRootMask = view.GetCommon<Button>("BtnRootMask");
            MaskBtn = view.GetCommon<Button>("MaskBtn");
        }
    }

    /// <summary>
    /// One list row; Init returns early when View is already set, so reused rows are not looked up
    /// again.
    /// </summary>
    public class SmallObj: SmallViewObj {
        public Button BgBtn;
        public Text TextName;
        public Text TextState;
        public Text TextAge;
        public Text TextSect;

        public override void Init(UIViewBase view) {
            if (View != null) {
                return;
            }

            base.Init(view);
            BgBtn = view.GetCommon<Button>("BgBtn");
            TextName = view.GetCommon<Text>("TextName");
            TextState = view.GetCommon<Text>("TextState");
            TextAge = view.GetCommon<Text>("TextAge");
            TextSect = view.GetCommon<Text>("TextSect");
        }
    }
}
