/*
 * Keeps three loadout schemes of spells, equipment and pets for each player uid in AssemScheme,
 * and lets the player save, rename and switch between them. Init reads the active slot and seeds
 * it if it is empty. BtnEvt_OpenPanel fills a popup of three rows, each with switch and rename
 * buttons. Renaming goes through OnEndEdit, which checks the length and stores the name. Switching
 * sends the stored arrays in one batch request. S2C_BatchAssem reports any category that failed,
 * then makes the slot active, saves the index, updates the label and closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.IO;
using NetPacket;
using UnityEngine.Events;

public class Panel_AssemScheme : MonoBehaviour
{
    ViewObj mViewObj;

    /// <summary>
    /// The index of the active scheme slot, as stored by AssemScheme.
    /// </summary>
    int mCurIndex;
    /// <summary>
    /// The slot whose name field is being edited. OnEndEdit reads it because the edit callback
    /// carries no index.
    /// </summary>
    int mCurChangeIndex;
    /// <summary>
    /// The slot a switch request is waiting on, or -1 when none is pending. It is reset after each
    /// reply.
    /// </summary>
    int mCurToScheme = -1;

    /// <summary>
    /// Row views, indexed by slot. The list is passed into AddViewInstantiate with a count of 3 and
    /// replaced by the list it returns.
    /// </summary>
    List<SchemeObj> mSchemeObjList = new List<SchemeObj>();
        
    /// <summary>
    /// Builds the view once and then reruns Init on every call.
    /// </summary>
    public void InitPanel()
    {
        if (mViewObj == null)
            mViewObj = new ViewObj(gameObject.GetComponent<UIViewBase>());
        Init();
    }

    void Init()
    {
        var playerData = PlayerPrefsBridge.Instance.PlayerData;
        mViewObj.BtnCurScheme.SetOnAduioClick(BtnEvt_OpenPanel);
        
        // Reads the saved active slot and clears both pending indexes.
        mCurIndex = AssemScheme.GetSchemeIndex((int)playerData.PlayerUid);
        mCurChangeIndex = 0;
        mCurToScheme = -1;
        mViewObj.BtnCurScheme.TextBtn.text = AssemScheme.GetSchemeName((int)playerData.PlayerUid, mCurIndex);
        // The first time, the active slot is seeded with the player's current loadout, so it has
        // stored arrays before any switch reads it.
        if(!AssemScheme.IsSchemeSaved((int)playerData.PlayerUid, mCurIndex))
        {
            AssemScheme.SaveScheme((int)playerData.PlayerUid, mCurIndex, playerData.SpellList, playerData.EquipList, playerData.PetList);
        }
        //遮罩按钮 关闭界面
        mViewObj.BtnMask.SetOnClick(()=> { mViewObj.Panel.gameObject.SetActive(false); });
        mViewObj.BtnSaveScheme.SetOnAduioClick(BtnEvt_SaveScheme);
    }

    public void BtnEvt_OpenPanel()
    {
        //装备信息界面在最顶层
        UIRootMgr.Instance.SetRootInTopLobby(WinName.Window_AssemInfo, mViewObj.Panel);
        mViewObj.Panel.gameObject.SetActive(true);

        // Asks AddViewInstantiate for three rows under RootScheme, one for each slot index.
        mSchemeObjList =TAppUtility.Instance.AddViewInstantiate(mSchemeObjList, mViewObj.Part_ItemScheme, mViewObj.RootScheme, 3);
        var player = PlayerPrefsBridge.Instance.PlayerData;
        for (int i = 0; i < mSchemeObjList.Count; i++)
        {
            SchemeObj schemeObj = mSchemeObjList[i];
            // The active slot cannot be switched to again.
            schemeObj.BtnSwitch.enabled = mCurIndex != i;
            schemeObj.NameInput.text = AssemScheme.GetSchemeName((int)player.PlayerUid, i);
            // Keeps the last accepted name, so an invalid edit can be rolled back.
            schemeObj.OriginName = schemeObj.NameInput.text;
            schemeObj.BtnChangeName.TextBtn.text = "更名";

            // A for loop shares one variable across all iterations. Without this copy, every
            // closure would see the final value 3 and would index past the rows.
            int tempIndex = i;
            schemeObj.BtnSwitch.SetOnAduioClick(() => { BtnEvt_SwitchScheme(tempIndex); });
            schemeObj.BtnChangeName.SetOnAduioClick(() => { BtEvt_ChangeSchemeName(tempIndex); });
        }
    }

    public void BtnEvt_SaveScheme()
    {
        var player = PlayerPrefsBridge.Instance.PlayerData;
        AssemScheme.SaveScheme((int)player.PlayerUid, mCurIndex, player.SpellList, player.EquipList, player.PetList);
        UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("保存成功", Color.black);
    }

    /// <summary>
    /// Focuses the name field and remembers which slot is being renamed. The name is committed only
    /// when editing ends.
    /// </summary>
    public void BtEvt_ChangeSchemeName(int index)
    {
        SchemeObj schemeObj = mSchemeObjList[index];
        schemeObj.NameInput.ActivateInputField();
        // The listener is removed before it is added, so repeated rename clicks attach only one
        // listener.
        schemeObj.NameInput.onEndEdit.RemoveListener(OnEndEdit);
        schemeObj.NameInput.onEndEdit.AddListener(OnEndEdit);

        mCurChangeIndex = index;
    }

    void OnEndEdit(string currentInputString)
    {
        var schemeObj = mSchemeObjList[mCurChangeIndex];
        // Reads the text from the row chosen by mCurChangeIndex, not from the callback argument.
        string str = mSchemeObjList[mCurChangeIndex].NameInput.text;
        // Names must be 1 to 4 characters long. An empty name or a 5-character name puts back
        // OriginName and shows a hint.
        if(str.Length < 1 || str.Length > 4)
        {
            mSchemeObjList[mCurChangeIndex].NameInput.text = mSchemeObjList[mCurChangeIndex].OriginName;
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("命名范围1-4个字", Color.black);
            return;
        }
        AssemScheme.SetSchemeName((int)PlayerPrefsBridge.Instance.PlayerData.PlayerUid, mCurChangeIndex, str);
        schemeObj.OriginName = str;

        // If the renamed slot is the active one, the current-scheme button label is kept in step.
        if(mCurChangeIndex == mCurIndex)
        {
            mViewObj.BtnCurScheme.TextBtn.text = str;
        }
    }

    public void BtnEvt_SwitchScheme(int index)
    {
        UIRootMgr.Instance.IsLoading = true;
        // Stored before sending, because the reply handler reads it to learn which slot was
        // applied.
        mCurToScheme = index;
        var dict = AssemScheme.GetScheme((int)PlayerPrefsBridge.Instance.PlayerData.PlayerUid, index);
        var spellArray = dict[AssemScheme.SubType.Spell];
        var equipArray = dict[AssemScheme.SubType.Equip];
        var petArray = dict[AssemScheme.SubType.Pet];
        // The handler is registered for this request only, and S2C_BatchAssem unregisters it.
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.BatchAssem, S2C_BatchAssem);
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_BatchAssem(spellArray, equipArray, petArray));
    }

    private void S2C_BatchAssem(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        var msg = MessageBridge.Instance.S2C_BatchAssem(ios);
        var playerData = PlayerPrefsBridge.Instance.PlayerData;
        LobbySceneMainUIMgr.Instance.ShowSystemMsg("切换方案成功", LobbyUIMsgType.System);
        // The success message is always shown. Each category flag that is false adds its own
        // warning.
        if (!msg.EquipEquipResult)
        {
            LobbySceneMainUIMgr.Instance.ShowSystemMsg(string.Format("装备切换失败，请重新配置该方案装备"), LobbyUIMsgType.System);
        }
        if (!msg.EquipSpellResult)
        {
            LobbySceneMainUIMgr.Instance.ShowSystemMsg(string.Format("功法切换失败，请重新配置该方案功法"), LobbyUIMsgType.System);
        }
        if (!msg.EquipPetResult)
        {
            LobbySceneMainUIMgr.Instance.ShowSystemMsg(string.Format("伙伴切换失败，请重新配置该方案伙伴"), LobbyUIMsgType.System);
        }

        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.BatchAssem, null);

        // The slot becomes active and its index is saved even when some categories failed.
        mCurIndex = mCurToScheme;
        AssemScheme.SaveSchemeIndex((int)playerData.PlayerUid, mCurIndex);
        mViewObj.BtnCurScheme.TextBtn.text = AssemScheme.GetSchemeName((int)playerData.PlayerUid, mCurIndex);
        mCurToScheme = -1;
        mViewObj.Panel.gameObject.SetActive(false);
    }

    public class ViewObj
    {
        public GameObject Part_ItemScheme;
        public TextButton BtnCurScheme;
        public Button BtnSaveScheme;
        public Button BtnMask;
        public Transform RootScheme;
        public Transform Panel;

        public ViewObj(UIViewBase view)
        {
            if (Part_ItemScheme != null)
                return;
            Part_ItemScheme = view.GetCommon<GameObject>("Part_ItemScheme");
            BtnCurScheme = view.GetCommon<TextButton>("BtnCurScheme");
            BtnSaveScheme = view.GetCommon<Button>("BtnSaveScheme");
            BtnMask = view.GetCommon<Button>("BtnMask");
            RootScheme = view.GetCommon<Transform>("RootScheme");
            Panel = view.GetCommon<Transform>("Panel");
        }
    }

    public class SchemeObj : SmallViewObj
    {        
        public Button BtnSwitch;
        public InputField NameInput;
        public TextButton BtnChangeName;
        public string OriginName;

        /// <summary>
        /// Returns early once View is set, so calling Init again on a reused row does nothing.
        /// </summary>
        public override void Init(UIViewBase view)
        {
            if (View != null)
                return;
            base.Init(view);
            BtnSwitch = view.GetCommon<Button>("BtnSwitch");
            NameInput = view.GetCommon<InputField>("NameInput");
            BtnChangeName = view.GetCommon<TextButton>("BtnChangeName");
        }
    }
}
