/*
 * Lists the roles of the account on this server, as the login reply gives them. Choosing a row
 * marks it; Enter sends the chosen role's uid, and the reply takes the player into the lobby.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class Window_ChooseRole : WindowBase
{
    private ViewObj mViewObj;
    private List<RoleItemObj> mRoleList = new List<RoleItemObj>();
    /// <summary>
    /// mChosen is an index into this array, set by ChooseRole.
    /// </summary>
    private NetMiniPlayer[] mPlayers;
    private int mChosen;

    public void OpenWindow(NetMiniPlayer[] players)
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }
        OpenWin();
        mPlayers = players;
        // The EnterGame handler is registered at open, before Enter can send the request.
        RegisterNetCodeHandler(NetCode_S.EnterGame, S2C_EnterGame);
        mRoleList = TAppUtility.Instance.AddViewInstantiate(mRoleList, mViewObj.Part_ItemRole, mViewObj.RootRole, players.Length);
        for (int i = 0; i < players.Length; i++)
        {
            NetMiniPlayer p = players[i];
            mRoleList[i].TextName.text = p.Name;
            mRoleList[i].TextLevel.text = HeroLevelUp.GetStateName(p.Level);
            // Sect id 0 means no sect and shows 无门派; any other id is cast to Sect.SectType to get
            // its name.
            mRoleList[i].TextSect.text = p.SectId == 0 ? "无门派" : Sect.GetSectName((Sect.SectType)p.SectId);
            // The row index is copied so that each row's closure chooses its own role, not the
            // loop's final i.
            int index = i;
            mRoleList[i].BtnChoose.SetOnAduioClick(() => ChooseRole(index));
        }
        // The first role starts out chosen, so Enter has a choice even without a click.
        ChooseRole(0);
        mViewObj.BtnEnter.SetOnAduioClick(BtnEvt_Enter);
    }

    private void ChooseRole(int index)
    {
        mChosen = index;
        // Only the chosen row's Mark is shown; the loop stops at the shorter of the row list and
        // the player array.
        for (int i = 0; i < mRoleList.Count && i < mPlayers.Length; i++)
        {
            mRoleList[i].Mark.SetActive(i == index);
        }
    }

    private void BtnEvt_Enter()
    {
        UIRootMgr.Instance.IsLoading = true;
        // Sends the chosen player's Idx; loading stays on until S2C_EnterGame runs.
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_EnterGame(mPlayers[mChosen].Idx));
    }

    private void S2C_EnterGame(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        // The reply is parsed before the SDK is given PlayerPrefsBridge's PlayerData with the
        // EnterServer scene; the window then closes without a close action, and the start UI
        // enters the role.
        MessageBridge.Instance.S2C_EnterGame(ios);
        GameSDKBridge.Instance.SetPlayerData(PlayerPrefsBridge.Instance.PlayerData, SetPlayerDataScene.EnterServer);
        CloseWindow(CloseActionType.None);
        MainUIMgrContainer.StartUI.StartEnterRole();
    }

    public class ViewObj
    {
        public GameObject Part_ItemRole;
        public Transform RootRole;
        public Button BtnEnter;

        public ViewObj(UIViewBase view)
        {
            Part_ItemRole = view.GetCommon<GameObject>("Part_ItemRole");
            RootRole = view.GetCommon<Transform>("RootRole");
            BtnEnter = view.GetCommon<Button>("BtnEnter");
        }
    }

    public class RoleItemObj : SmallViewObj
    {
        public Text TextName;
        public Text TextLevel;
        public Text TextSect;
        public Button BtnChoose;
        public GameObject Mark;

        /// <summary>
        /// Looks up the row's widgets by name each time it is called.
        /// </summary>
        public override void Init(UIViewBase view)
        {
            base.Init(view);
            TextName = view.GetCommon<Text>("TextName");
            TextLevel = view.GetCommon<Text>("TextLevel");
            TextSect = view.GetCommon<Text>("TextSect");
            BtnChoose = view.GetCommon<Button>("BtnChoose");
            Mark = view.GetCommon<GameObject>("Mark");
        }
    }
}
