/*
 * Shows one location of a MindTreeMapCtrl map: its name, a description taken from a dialog
 * referenced by the setDesc child at that position, and one button per NPC the map allows to show
 * there. Init stores the map and position index. BtnEvt_ClickNpc uses them to find the clicked
 * NPC's node and pass it to a Window_NpcInteract that is opened once and then reused.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;



public class Window_SectArchit : WindowBase
{
    private ViewObj mViewObj;

    public class ViewObj
    {
        public Button ArchitMaskBtn;
        public Text ArchitNameText;
        public Text ArchitDescText;
        public Transform NpcRoot;
        public GameObject Part_MapNpcItem;
        public Button ExitBtn;

        public ViewObj(UIViewBase view)
        {
            ArchitMaskBtn = view.GetCommon<Button>("ArchitMaskBtn");
            ArchitNameText = view.GetCommon<Text>("ArchitNameText");
            ArchitDescText = view.GetCommon<Text>("ArchitDescText");
            NpcRoot = view.GetCommon<Transform>("NpcRoot");
            Part_MapNpcItem = view.GetCommon<GameObject>("Part_MapNpcItem");
            ExitBtn = view.GetCommon<Button>("ExitBtn");
        }
    }


    /// <summary>
    /// Init looks up each widget only while its field is null, so calling Init again on a reused
    /// item keeps the existing references.
    /// </summary>
    public class NpcItemObj : SmallViewObj
    {
        public Text NameText;
        public Button NpcBtn;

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

    /// <summary>
    /// Set by Init; BtnEvt_ClickNpc needs Init to have run first.
    /// </summary>
    private MindTreeMapCtrl mTreeMap;
    private int mArchitPosIndex;
    private List<NpcItemObj> mNpcItemList = new List<NpcItemObj>();

    private void Init(MindTreeMapCtrl treeMap, int tempIndex, string architName)
    {
        mTreeMap = treeMap;
        mArchitPosIndex = tempIndex;
        mViewObj.ArchitNameText.text = architName;

        // The description label is written only when a setDesc node exists; a missing dialog
        // writes an empty string.
        MindTreeNode descNode = mTreeMap.GetPosChild(tempIndex, MindTreeNodeType.setDesc);
        string desc = string.Empty;
        if (descNode != null)
        {
            var dialogId = descNode.TryGetInt(0);
            var dialog = Dialog.DialogFetcher.GetDialogByCopy(dialogId);
            if (dialog != null)
            {
                desc = dialog.Desc;
            }
            mViewObj.ArchitDescText.text = desc;
        }

        Dictionary<int, NpcStatus> canShowNpcList = mTreeMap.GetCanShowNpcs(tempIndex);
        // Keys are copied into a list so rows can be matched to NPC ids by index, in the
        // dictionary's enumeration order.
        List<int> keyList = new List<int>(canShowNpcList.Keys);

        // Gets row objects for keyList.Count entries from the Part_MapNpcItem template under
        // NpcRoot, passing the current list in for reuse.
        mNpcItemList = TAppUtility.Instance.AddViewInstantiate<NpcItemObj>(mNpcItemList, mViewObj.Part_MapNpcItem,
                mViewObj.NpcRoot, keyList.Count, true);
        for (int i = 0; i < keyList.Count; i++)
        {
            Hero hero = Hero.HeroFetcher.GetHeroByCopy((keyList[i]));
            // An NPC id with no hero data is skipped, and its row is not filled.
            if (hero == null)
            {
                continue;
            }
            mNpcItemList[i].NameText.text = hero.Name;
            // Copied into a local so each button's closure captures its own NPC id.
            int npc = keyList[i];
            mNpcItemList[i].NpcBtn.SetOnAduioClick(() => BtnEvt_ClickNpc(npc));
        }
    }

    private Window_NpcInteract mInteractWindow;
    public void BtnEvt_ClickNpc(int npcId)
    {
        MindTreeNode node = mTreeMap.GetNpcNode(mArchitPosIndex, npcId);
        if (node != null)
        {
            var child = node.GetChild(MindTreeNodeBaseType.InteractMod);
            // The interaction window is opened only on the first click, and later clicks reuse it.
            if (mInteractWindow == null)
            {
                mInteractWindow = UIRootMgr.Instance.OpenWindow<Window_NpcInteract>(WinName.Window_NpcInteract);
            }
            mInteractWindow.OpenWindow(node);
        }
        else
        {
            TDebug.LogError(string.Format("此npc不存在:[{0}]", npcId));
        }
    }

    public void SetDoor()
    {

    }
}
