/*
 * Shows a three-slot team screen for the child tower mode and switches between a preparation panel
 * and an in-battle panel, depending on whether a challenge has started. Each slot is filled from
 * the tower team dictionary and the player's child data. OpenWindow builds the view once,
 * registers Init as the handler for the tower equip snapshot event, wires the buttons and draws.
 * CloseWindow removes that same handler, so every open is paired with a removal. Starting a
 * challenge sends a request and redraws when the server replies, while entering battle runs an
 * auto PVE battle whose callback either redraws or pulls tower info and opens the rank window.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using NetPacket;
using UnityEngine;
using UnityEngine.UI;

public class Window_ChildTower : WindowBase
{
    /// <summary>
    /// View references are looked up on the first open and reused on every later open.
    /// </summary>
    private ViewObj mViewObj;
    /// <summary>
    /// Slot rows, one per team position; Init asks AddViewInstantiate for three of them and
    /// reassigns the list it returns.
    /// </summary>
    private List<StateItem> mItemList;

    public Window_ChildTower()
    {

    }

    /// <summary>
    /// Init is registered as the handler for the tower equip snapshot event, so the slots redraw
    /// whenever that event fires; CloseWindow removes the same delegate.
    /// </summary>
    public void OpenWindow()
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }

        OpenWin();
        PlayerPrefsBridge.Instance.RegisterSnapShotHandler(PrefsSnapShotEventType.SnapshotChildTowerEquip, Init);
        UIExtend.SetOnAduioClick(mViewObj.BtnBattle, BtnEvt_EnterBattle);
        UIExtend.SetOnAduioClick(mViewObj.BtnExit, CloseWin);
        UIExtend.SetOnAduioClick(mViewObj.BtnQA, () => { UIRootMgr.Instance.Introduce.ShowIntroduce("desc_child_tower_pve"); });
        Init();
    }

    /// <summary>
    /// Redraws everything from the current accessor state. It runs on open, from the snapshot
    /// handler, after the start reply and after a battle that leaves waves remaining, and it
    /// rebinds the click handlers on each call.
    /// </summary>
    private void Init()
    {
        mViewObj.BtnTab.TextBtn.text = "出征灵界";
        ChildTowerAccessor mChildTowerAccessor = PlayerPrefsBridge.Instance.ChildTowerAccessor;
        if (mItemList == null)
        {
            mItemList = new List<StateItem>();
        }

        mItemList = TAppUtility.Instance.AddViewInstantiate(mItemList, mViewObj.Part_ChildTowerState,
            mViewObj.RootItem, 3);

        Dictionary<int, ChildData> mAllData = PlayerPrefsBridge.Instance.ChildAccessor.ChildDic;
        Dictionary<int, ChildTowerData> tempData = mChildTowerAccessor.ChildTeamDic;
        // Counts slots with Hp above zero, but only while a challenge is running; before a
        // challenge it stays 0, which leaves the battle button disabled.
        int liveNum = 0;
        for (int i = 0, max = mItemList.Count; i < max; i++)
        {
            StateItem tempItem = mItemList[i];
            // The slot index i is also the key into ChildTeamDic, so rows 0, 1 and 2 show team
            // positions 0, 1 and 2.
            tempItem.TextTitle.text = ChildTowerAccessor.TitleDesc(i);
            if (!tempData.ContainsKey(i))
            {
                tempItem.ChildIfo.SetActive(false);
                tempItem.TextNull.gameObject.SetActive(true);
                tempItem.BtnSet.TextBtn.text = "上阵";
            }
            else
            {
                tempItem.ChildIfo.SetActive(true);
                tempItem.TextNull.gameObject.SetActive(false);
                // A team entry stores a child Id; if the player's child dictionary lacks that Id,
                // placeholder text replaces the name and level.
                if (mAllData.ContainsKey(tempData[i].Id))
                {
                    tempItem.TextName.text = mAllData[tempData[i].Id].Name;
                    tempItem.TextLevel.text = mAllData[tempData[i].Id].ChildLevelUp.Name;
                }
                else
                {
                    tempItem.TextName.text = "获取失败";
                    tempItem.TextLevel.text = "获取失败";
                }

                // Hp and Mp go through ToFloat_100 before being shown with a percent sign.
                tempItem.TextHP.text = string.Format("生命：{0}%", tempData[i].Hp.ToFloat_100());
                tempItem.TextMP.text = string.Format("灵力：{0}%", tempData[i].Mp.ToFloat_100());
                tempItem.BtnSet.TextBtn.text = "更换";
            }

            // Once a challenge has started the lineup is locked: the set button is hidden and a
            // state label shows whether the child has fallen or is fighting.
            if (mChildTowerAccessor.IsStartChallenge)
            {
                tempItem.BtnSet.gameObject.SetActive(false);
                tempItem.TextState.gameObject.SetActive(true);
                if (tempData[i].Hp <= 0)
                {
                    tempItem.TextState.text = "已阵亡";
                    tempItem.TextState.color = new Color(0.36078432f, 0.36078432f, 0.36078432f);
                }
                else
                {
                    liveNum++;
                    tempItem.TextState.text = "出战中";
                    tempItem.TextState.color = new Color(0.15686275f, 0.49411765f, 0.22745098f);
                }
            }
            else
            {
                tempItem.BtnSet.gameObject.SetActive(true);
                tempItem.TextState.gameObject.SetActive(false);
                // Copies the loop variable so each click closure opens the list for its own slot,
                // not the last value of i.
                var tempIndex = i;
                UIExtend.SetOnAduioClick(tempItem.BtnSet, () => { BtnEvt_OpenChildList(tempIndex); });
            }
        }

        // The battle button is enabled only when at least one slot survives; for example, Hp
        // values of 0, 0 and 0 give liveNum 0 and the button stays disabled.
        if (liveNum <= 0)
        {
            mViewObj.BtnBattle.TextBtn.color = TUtility.Color_Btn_Disable;
            mViewObj.BtnBattle.enabled = false;
        }
        else
        {
            mViewObj.BtnBattle.TextBtn.color = Color.white;
            mViewObj.BtnBattle.enabled = true;
        }

        if (mChildTowerAccessor.IsStartChallenge)
        {
            mViewObj.Panel_Start.SetActive(false);
            mViewObj.Panel_Battle.SetActive(true);
            int curIndex = mChildTowerAccessor.CurTowerIndex;
            // The wave number is clamped to max_child_tower_index and shown one-based; with a
            // maximum of 9 and CurTowerIndex 10, the title shows wave 10.
            mViewObj.TextTitle.text = string.Format("第{0}波",(Mathf.Min(GameConstUtils.max_child_tower_index,curIndex)+1).GetRankNumStrLower());
            // An index past the maximum means every wave is cleared, so no tower lookup is made
            // and the reward line shows the cleared text instead.
            if (curIndex <= GameConstUtils.max_child_tower_index)
            {
                var tower = ChildTower.ChildTowerFetcher.GetChildTowerByCopy(curIndex);
                mViewObj.TextReward.text = tower != null ? GetTowerRewardStr(tower.Reward) : "获取失败";
            }
            else
            {
                mViewObj.TextReward.text = "已通关";
            }
        }
        else
        {
            mViewObj.Panel_Start.SetActive(true);
            mViewObj.Panel_Battle.SetActive(false);
            mViewObj.TextTitle.text = "出征准备";
            // Starting requires every slot to be filled: with two of three positions set, Count 2
            // < 3 disables the button.
            if (tempData.Count < mItemList.Count)
            {
                mViewObj.BtnStart.enabled = false;
                mViewObj.BtnStart.TextBtn.color = TUtility.Color_Btn_Disable;
            }
            else
            {
                mViewObj.BtnStart.enabled = true;
                mViewObj.BtnStart.TextBtn.color = Color.white;
                UIExtend.SetOnAduioClick(mViewObj.BtnStart, BtnEvt_StartChallenge);
            }
        }
    }

    /// <summary>
    /// Returns to the activity window on its daily tab, then closes this window.
    /// </summary>
    public void CloseWin()
    {
        UIRootMgr.Instance.OpenWindow<WindowBig_Activity>(WinName.WindowBig_Activity, CloseUIEvent.None)
           .OpenWindow(WindowBig_Activity.ChildTab.DailyActivity);
        CloseWindow();
    }

    /// <summary>
    /// Removes the snapshot handler registered in OpenWindow before the base close, so Init stops
    /// running for this window once it is closed.
    /// </summary>
    public override void CloseWindow(CloseActionType actionType = CloseActionType.None)
    {
        PlayerPrefsBridge.Instance.RemoveSnapShotHandler(PrefsSnapShotEventType.SnapshotChildTowerEquip, Init);
        base.CloseWindow(actionType);
    }

    /// <summary>
    /// Opens the child picker for one slot; the picker sends the set-team request itself.
    /// </summary>
    public void BtnEvt_OpenChildList(int index)
    {
        UIRootMgr.Instance.OpenWindow<Window_ChildTowerList>(WinName.Window_ChildTowerList, CloseUIEvent.None)
            .OpenWindow(index);
    }

    /// <summary>
    /// When IsCanChallenge is false, only a notice is shown. Otherwise the player is asked to
    /// confirm, because the lineup cannot change after starting.
    /// </summary>
    public void BtnEvt_StartChallenge()
    {
        if (!PlayerPrefsBridge.Instance.ChildTowerAccessor.IsCanChallenge)
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk(LobbyDialogue.GetDescStr("warn_child_tower_time_out"));
            return;
        }

        UIRootMgr.Instance.MessageBox.ShowInfo_HaveCancel("出征后不能更换阵容，是否出征？", CallBack_StartChallenge);
    }

    /// <summary>
    /// The reply handler is registered before the send, so it is in place when the reply arrives;
    /// the loading state stays on until then.
    /// </summary>
    private void CallBack_StartChallenge()
    {
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.ChildTowerStartChallenge, S2C_ChildTowerStartChallenge);
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_ChildTowerStartChallenge());
    }

    /// <summary>
    /// Clears loading, unregisters itself by passing null and redraws; the message body is not
    /// read.
    /// </summary>
    public void S2C_ChildTowerStartChallenge(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.ChildTowerStartChallenge, null);
        Init();
    }

    /// <summary>
    /// Expands one loot id into display lines and joins them with newlines, with no trailing
    /// newline: lines A, B and C give "A\nB\nC", and an empty list gives an empty string.
    /// </summary>
    private string GetTowerRewardStr(int lootIds)
    {
        var listString = Loot.GetGoodsListString(new[] { lootIds });
        var sb = new StringBuilder(256);
        for (int i = 0; i < listString.Count; i++)
        {
            if (i == listString.Count - 1)
                sb.Append(string.Format("{0}", listString[i]));
            else
                sb.Append(string.Format("{0}\n", listString[i]));
        }

        return sb.ToString();
    }

    /// <summary>
    /// Performs the same time check as starting, then enters an auto PVE battle in the child tower
    /// scene with BattleOver as the result callback.
    /// </summary>
    public void BtnEvt_EnterBattle()
    {
        if (!PlayerPrefsBridge.Instance.ChildTowerAccessor.IsCanChallenge)
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk(LobbyDialogue.GetDescStr("warn_child_tower_time_out"));
            return;
        }

        UIRootMgr.Instance.IsLoading = true;
        BattleMgr.Instance.EnterPVE(BattleType.My_Auto_Battle, 0, PVESceneType.ChildTowerPVE, 0, BattleOver);
    }

    /// <summary>
    /// The result value is not used; the branch depends only on CurTowerIndex after the battle.
    /// </summary>
    private void BattleOver(int result)
    {
        ChildTowerAccessor mChildTowerAccessor = PlayerPrefsBridge.Instance.ChildTowerAccessor;
        // While waves remain, the list is simply redrawn; past the last wave, fresh tower info is
        // pulled and the rank window opens.
        if (mChildTowerAccessor.CurTowerIndex <= GameConstUtils.max_child_tower_index)
        {
            //重刷列表
            Init();
        }
        else
        {
            UIRootMgr.Instance.IsLoading = true;
            RegisterNetCodeHandler(NetCode_S.PullInfo, S2C_PullChildTowerInfo);
            GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PullInfo(PullInfoType.ChildTowerInfo));
        }
    }

    /// <summary>
    /// Clears loading and unregisters itself, then opens the rank window with CloseAll.
    /// </summary>
    public void S2C_PullChildTowerInfo(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, null);
        UIRootMgr.Instance.OpenWindow<Window_ChildTowerRank>(WinName.Window_ChildTowerRank, CloseUIEvent.CloseAll)
            .OpenWindow();
    }

    /// <summary>
    /// Named lookups into the window prefab; each field is fetched by its name through GetCommon.
    /// </summary>
    public class ViewObj
    {
        public GameObject Part_ChildTowerState;
        public Transform RootItem;
        public Button BtnQA;
        public TextButton BtnTab;
        public Text TextTitle;
        public GameObject Panel_Start;
        public TextButton BtnStart;
        public GameObject Panel_Battle;
        public TextButton BtnBattle;
        public Text TextReward;
        public Button BtnExit;

        public ViewObj(UIViewBase view)
        {
            Part_ChildTowerState = view.GetCommon<GameObject>("Part_ChildTowerState");
            RootItem = view.GetCommon<Transform>("RootItem");
            BtnQA = view.GetCommon<Button>("BtnQA");
            BtnTab = view.GetCommon<TextButton>("BtnTab");
            TextTitle = view.GetCommon<Text>("TextTitle");
            Panel_Start = view.GetCommon<GameObject>("Panel_Start");
            BtnStart = view.GetCommon<TextButton>("BtnStart");
            Panel_Battle = view.GetCommon<GameObject>("Panel_Battle");
            BtnBattle = view.GetCommon<TextButton>("BtnBattle");
            TextReward = view.GetCommon<Text>("TextReward");
            BtnExit = view.GetCommon<Button>("BtnExit");
        }
    }

    /// <summary>
    /// One team slot row; Init returns early once View is set, so a reused instance is not bound
    /// twice.
    /// </summary>
    public class StateItem : SmallViewObj
    {
        public Text TextTitle;
        public GameObject ChildIfo;
        public Text TextName;
        public Text TextLevel;
        public Text TextHP;
        public Text TextMP;
        public Text TextNull;
        public TextButton BtnSet;
        public Text TextState;

        public override void Init(UIViewBase view)
        {
            if (View != null)
                return;
            base.Init(view);
            TextTitle = view.GetCommon<Text>("TextTitle");
            ChildIfo = view.GetCommon<GameObject>("ChildIfo");
            TextName = view.GetCommon<Text>("TextName");
            TextLevel = view.GetCommon<Text>("TextLevel");
            TextHP = view.GetCommon<Text>("TextHP");
            TextMP = view.GetCommon<Text>("TextMP");
            TextNull = view.GetCommon<Text>("TextNull");
            BtnSet = view.GetCommon<TextButton>("BtnSet");
            TextState = view.GetCommon<Text>("TextState");
        }
    }
}
