/*
 * The panel of one NPC on a map (a sect building's people): its name, what it says (the dialog of
 * its setDesc node) and a button for each interaction it offers (its mod nodes, captioned by kind).
 * Opened over the map, which it hides; BtnClose brings the map back. A master's teaching (modObtain)
 * opens the techniques of its SpellObtain row over the panel; 仙法领悟 (modSpellLearn) the spell
 * comprehension; 潜入 (modPVPResMap) the sacred-land contest, from its level and in its hours.
 */
using System.Collections.Generic;
using UnityEngine.UI;

public class Window_NpcInteract : WindowBase
{
    public class ViewObj
    {
        public Text TextName;
        public Text TextDesc;
        public UnityEngine.GameObject Part_NpcInteractItem;
        public UnityEngine.Transform InteractRoot;
        public Button BtnClose;

        public ViewObj(UIViewBase view)
        {
            TextName = view.GetCommon<Text>("TextName");
            TextDesc = view.GetCommon<Text>("TextDesc");
            Part_NpcInteractItem = view.GetCommon<UnityEngine.GameObject>("Part_NpcInteractItem");
            InteractRoot = view.GetCommon<UnityEngine.Transform>("InteractRoot");
            BtnClose = view.GetCommon<Button>("BtnClose");
        }
    }

    public class InteractItemObj : SmallViewObj
    {
        public Button BtnInteract;
        public Text TextInteract;

        public override void Init(UIViewBase view)
        {
            base.Init(view);
            BtnInteract = view.GetCommon<Button>("BtnInteract");
            TextInteract = view.GetCommon<Text>("TextInteract");
        }
    }

    public enum TabType
    {
        Interact,
    }

    private ViewObj mViewObj;
    private List<InteractItemObj> mItemList = new List<InteractItemObj>();
    private MindTreeNode mNode;

    public void OpenWindow(MindTreeNode node)
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }
        mNode = node;
        OpenWin();
        UIExtend.SetOnAduioClick(mViewObj.BtnClose, () => { CloseWindow(CloseActionType.OpenHide); });
        Init();
    }

    private void Init()
    {
        Hero hero = Hero.HeroFetcher.GetHeroByCopy(mNode.TryGetInt(0));
        mViewObj.TextName.text = hero != null ? hero.Name : string.Empty;

        string desc = string.Empty;
        MindTreeNode descNode = mNode.GetChild(MindTreeNodeType.setDesc);
        if (descNode != null)
        {
            Dialog dialog = Dialog.DialogFetcher.GetDialogByCopy(descNode.TryGetInt(0));
            if (dialog != null)
            {
                desc = dialog.Desc;
            }
        }
        mViewObj.TextDesc.text = desc;

        List<MindTreeNode> mods = mNode.GetChild(MindTreeNodeBaseType.InteractMod);
        mItemList = TAppUtility.Instance.AddViewInstantiate<InteractItemObj>(mItemList, mViewObj.Part_NpcInteractItem,
            mViewObj.InteractRoot, mods.Count, true);
        for (int i = 0; i < mods.Count; i++)
        {
            MindTreeNode mod = mods[i];
            mItemList[i].TextInteract.text = mod.Type.GetDesc();
            mItemList[i].BtnInteract.SetOnAduioClick(() => BtnEvt_Interact(mod));
        }
    }

    private void BtnEvt_Interact(MindTreeNode mod)
    {
        switch (mod.Type)
        {
            case MindTreeNodeType.modObtain:
                // 上古功法传授: the mod's parameter is the SpellObtain row
                UIRootMgr.Instance.OpenWindowWithHide<Window_ObtainSpell>(WinName.Window_ObtainSpell, WinName.Window_NpcInteract).OpenWindow(mod.TryGetInt(0));
                break;
            case MindTreeNodeType.modResMap:
                UIRootMgr.Instance.OpenWindow<Window_ResMapList>(WinName.Window_ResMapList).OpenWindow();
                break;
            case MindTreeNodeType.modPVPResMap:
                if (PlayerPrefsBridge.Instance.PlayerData.Level < GameConstUtils.module_pvp_res_map
                    && UIRootMgr.Instance.MessageBox.ShowStatus(string.Format("{0}开放", HeroLevelUp.GetStateName(GameConstUtils.module_pvp_res_map))))
                {
                    break;
                }
                if (!Window_PVPResMapInfo.IsInActivityTime() && UIRootMgr.Instance.MessageBox.ShowStatus("活动尚未开启"))
                {
                    break;
                }
                UIRootMgr.Instance.OpenWindow<Window_PVPResourceMap>(WinName.Window_PVPResourceMap, CloseUIEvent.CloseAll).OpenWindow(false, mod.TryGetInt(0));
                break;
            case MindTreeNodeType.modSpellLearn:
                UIRootMgr.Instance.OpenWindow<Window_SpellLearn>(WinName.Window_SpellLearn).OpenWindow();
                break;
            default:
                TDebug.Log(string.Format("交互未开放:[{0}]", mod.Type));
                break;
        }
    }

    /// <summary>Shows the panel's tab again (its interactions, when a window it opened closes).</summary>
    public void SwitchTab(TabType tab)
    {
        gameObject.SetActive(true);
        if (tab == TabType.Interact)
        {
            Init();
        }
    }
}
