/*
 * The role window's loadout page (配置): the companion carried in each of the three slots (a slot
 * opens the companions of its kind, Window_AssemPetMini), the formation's runes and allies
 * (Window_AssemRune, Window_AssemChild) and the presets of the whole loadout (Panel_AssemScheme).
 * The slots follow the role's companions as they change (a companion picked, a preset switched).
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Window_AssemInfo : WindowBase
{
    public class ViewObj
    {
        public List<Button> BtnPetList = new List<Button>();
        public List<Text> TextPetList = new List<Text>();
        public Button BtnAssemRune;
        public Button BtnAssemChild;
        public Panel_AssemScheme Panel_AssemScheme;

        public ViewObj(UIViewBase view)
        {
            // Slot i uses the objects BtnPet{i} and TextPet{i}, so with 3 slots the names run from
            // BtnPet0 to BtnPet2.
            for (int i = 0; i < GamePlayer.PetSlotNum; i++)
            {
                BtnPetList.Add(view.GetCommon<Button>("BtnPet" + i));
                TextPetList.Add(view.GetCommon<Text>("TextPet" + i));
            }
            BtnAssemRune = view.GetCommon<Button>("BtnAssemRune");
            BtnAssemChild = view.GetCommon<Button>("BtnAssemChild");
            Panel_AssemScheme = UIExtend.CheckAddComponent<Panel_AssemScheme>(view.GetCommon<GameObject>("Panel_AssemScheme"));
        }
    }

    private ViewObj mViewObj;

    public void OpenWindow()
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }
        OpenWin();
        for (int i = 0; i < mViewObj.BtnPetList.Count; i++)
        {
            // The slot index is the companion kind; it is copied to a local so each slot's click
            // closure keeps its own kind, not the loop counter's last value.
            Pet.PetTypeEnum type = (Pet.PetTypeEnum)i;
            mViewObj.BtnPetList[i].SetOnAduioClick(() => BtnEvt_Pet(type));
        }
        mViewObj.BtnAssemRune.SetOnAduioClick(BtnEvt_AssemRune);
        mViewObj.BtnAssemChild.SetOnAduioClick(BtnEvt_AssemChild);
        mViewObj.Panel_AssemScheme.InitPanel();
        FreshPetSlot();
    }

    private void OnEnable()
    {
        Update();
    }

    /// <summary>
    /// Runs every frame while the page is open, so the slot texts follow a companion picked or a
    /// preset switched without any message; OnEnable runs it at once when the page is shown again.
    /// </summary>
    private void Update()
    {
        if (mViewObj != null && IsOpened)
        {
            FreshPetSlot();
        }
    }

    private void FreshPetSlot()
    {
        PlayerPrefsBridge prefs = PlayerPrefsBridge.Instance;
        for (int i = 0; i < mViewObj.TextPetList.Count; i++)
        {
            // Slot i's entry in PlayerData.PetList is resolved to a Pet in the inventory; a null
            // result shows 未携带 (not carried), giving the kind's name, a full-width colon, then
            // 未携带.
            Pet pet = prefs.GetPetByPosInventory(prefs.PlayerData.PetList[i], true);
            mViewObj.TextPetList[i].text = string.Format("{0}：{1}", Pet.GetPetTypeStr(i), pet == null ? "未携带" : pet.Name);
        }
    }

    private void BtnEvt_Pet(Pet.PetTypeEnum type)
    {
        // Opens the picker for the slot's kind, passing the role window and this page as the
        // windows to hide.
        UIRootMgr.Instance.OpenWindowWithHide<Window_AssemPetMini>(WinName.Window_AssemPetMini, WinName.WindowBig_RoleInfo, WinName.Window_AssemInfo).OpenWindowMini(type);
    }

    private void BtnEvt_AssemChild()
    {
        UIRootMgr.Instance.OpenWindow<Window_AssemChild>(WinName.Window_AssemChild, CloseUIEvent.None).OpenWindow();
    }

    private void BtnEvt_AssemRune()
    {
        // 需要请求数据
        if (PlayerPrefsBridge.Instance.IsRuneInventoryInit)
        {
            UIRootMgr.Instance.OpenWindow<Window_AssemRune>(WinName.Window_AssemRune, CloseUIEvent.None).OpenWindow(Rune.RuneSubType.Red);
        }
        else
        {
            UIRootMgr.Instance.IsLoading = true;
            // The handler is registered before the request is sent, and loading stays on until the
            // reply arrives.
            RegisterNetCodeHandler(NetCode_S.PullInfo, S2C_PullInfo);
            GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PullInfo(PullInfoType.RuneInventory, 0));
        }
    }

    private void S2C_PullInfo(System.IO.BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        // The handler is cleared so that a later PullInfo reply does not reopen the rune window;
        // MessageBridge parses the reply before the window opens.
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, null);
        MessageBridge.Instance.S2C_PullInfo(ios);
        UIRootMgr.Instance.OpenWindow<Window_AssemRune>(WinName.Window_AssemRune, CloseUIEvent.None).OpenWindow(Rune.RuneSubType.Red);
    }
}
