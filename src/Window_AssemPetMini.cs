/*
 * Drives a pet selection window for one pet type, opened either for the main character or for one
 * child slot (mCurChildIdx). Opening loads the icon atlas and calls FreshPetItem, which takes a
 * copy of all pets, moves the equipped one into the CurEquipPet slot and hands the rest, sorted by
 * level, to a recycling UIScroller that calls FreshScrollItem for each row it shows. Clicking a
 * row or the slot goes through BtnEvt_PetItemClick to FreshPetInfo, which fills the detail panel
 * and rebinds the level-up and equip buttons. Those buttons send requests with IsLoading set, and
 * the server reply handlers clear it, then refresh the list or close the window. A level-up reply
 * also plays an attribute-gain animation that compares tempPet with newPet.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Linq;

using NetPacket;

public class Window_AssemPetMini : WindowBase
{
    /// <summary>
    /// Pet type the window lists; only pets whose Type equals it enter mCurTypePetList. Both open
    /// methods set it before FreshPetItem reads it.
    /// </summary>
    Pet.PetTypeEnum curPetType;
    /// <summary>
    /// Created on the first open and reused on later opens.
    /// </summary>
    private ViewObj mViewObj;
    /// <summary>
    /// Inventory position of the pet shown in the detail panel. FreshPetInfo sets it only after the
    /// pet lookup succeeds, and it is used to highlight rows and to find the pet again after a
    /// level-up reply.
    /// </summary>
    private int mInventoryPos;
    /// <summary>
    /// List index of the last clicked row, or -1 when the equipped slot was clicked; it is replayed
    /// after an evolve reply.
    /// </summary>
    private int mCurChooseIndex;
    /// <summary>
    /// Switches list filtering, row icons, the equip button's label rule and which equip request is
    /// sent.
    /// </summary>
    private bool mIsChildEquip = false;             // 是否子帮助界面进入
    /// <summary>
    /// Key into ChildAccessor.ChildDic and the child index sent with child equip requests; it only
    /// matters while mIsChildEquip is true.
    /// </summary>
    private int mCurChildIdx;                       // 子帮助索引
    /// <summary>
    /// Loaded on the first open and shared by every row for icon lookups.
    /// </summary>
    private SpritePrefab mIconAtlas = null;            // 图集

    /// <summary>
    /// Rows handed out by FreshScrollItem, keyed by list index; a later fill for the same index
    /// replaces the entry. Cleared on every list rebuild.
    /// </summary>
    private Dictionary<int, ItemObj> mPetItemList = new Dictionary<int, ItemObj>();
    /// <summary>
    /// Pets of curPetType shown in the scroller, without the equipped one and sorted by descending
    /// Level + CurLevel.
    /// </summary>
    private List<Pet> mCurTypePetList = new List<Pet>();

    public Window_AssemPetMini()
    {
    }

    /// <summary>
    /// Opens the window for the main character's slot of the given type. curPetType and
    /// mIsChildEquip are set before FreshPetItem because it reads both, and the main-character
    /// equip reply handler is registered.
    /// </summary>
    public void OpenWindowMini(Pet.PetTypeEnum type)
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }
        OpenWin();

        this.curPetType = type;
        mIsChildEquip = false;

        if (mIconAtlas == null)
        {
            GameObject go = SharedAsset.Instance.LoadSpritePrefabObj("IconAtlas") as GameObject;
            mIconAtlas = go.GetComponent<SpritePrefab>();
        }

        FreshPetItem(mIsChildEquip, true);

        // Clicking the mask closes the window with OpenHide.
        UIExtend.SetOnClick(mViewObj.BtnMask, () =>
        {
            CloseWindow(CloseActionType.OpenHide);
        });
        // 注册伙伴升级请求回复监听
        RegisterNetCodeHandler(NetCode_S.PetLevelUp, S2C_PetLvUp);
        RegisterNetCodeHandler(NetCode_S.EquipPet, S2C_EquipPet);
    }

    /// <summary>
    /// Same flow as OpenWindowMini but for child slot childIdx. mCurChildIdx must be set before
    /// FreshPetItem, which filters by it, and the child variant of the equip reply handler is
    /// registered.
    /// </summary>
    public void OpenWindowChildEquip(Pet.PetTypeEnum type, int childIdx)
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }
        OpenWin();

        this.mCurChildIdx = childIdx;
        this.curPetType = type;
        this.mIsChildEquip = true;
        if (mIconAtlas == null)
        {
            GameObject go = SharedAsset.Instance.LoadSpritePrefabObj("IconAtlas") as GameObject;
            mIconAtlas = go.GetComponent<SpritePrefab>();
        }
        FreshPetItem(mIsChildEquip, true);
        UIExtend.SetOnClick(mViewObj.BtnMask, () =>
        {
            CloseWindow(CloseActionType.OpenHide);
        });
        // 注册伙伴升级请求回复监听
        RegisterNetCodeHandler(NetCode_S.PetLevelUp, S2C_PetLvUp);
        RegisterNetCodeHandler(NetCode_S.ChildEquipPet, S2C_ChildEquipPet);
    }
    // 按钮事件
    public void BtnEvt_PetItemClick(int inventoryPos,int index)
    {
        mCurChooseIndex = index;
        mViewObj.CurEquipPet.SelectItem(index == -1);
        // Only rows already filled by FreshScrollItem are in the map; rows filled later take their
        // highlight from mInventoryPos, which FreshPetInfo sets below.
        foreach (KeyValuePair<int, ItemObj> var in mPetItemList)
        {
            if (var.Value != null)
            {
                var.Value.SelectItem(var.Value.InventoryPos == inventoryPos);
            }
        }

        FreshPetInfo(inventoryPos);
    }
    /// <summary>
    /// Scroller callback that fills the row for list index index. It takes a recycled ItemObj from
    /// the scroller's unused queue when one exists, otherwise it builds one from the row prefab
    /// under ItemRoot, then registers the row in the scroller's item list and in mPetItemList.
    /// </summary>
    public void FreshScrollItem(int index)
    {
        // Fill requests that arrive while the window is closed are ignored.
        if (!this.IsOpened)
            return;
        // An index past the end of the list, or a null entry, logs an error and creates no row.
        if (index >= mCurTypePetList.Count || mCurTypePetList[index] == null)
        {
            TDebug.LogError(string.Format("Item不存在；index:{0}", index));
            return;
        }

        ItemObj newItem = null;
		// A recycled row keeps its old view; InitItem below overwrites its name, icons and
		// InventoryPos.
		if (mViewObj.Scroller._unUsedQueue.Count > 0)
		{
			newItem = (ItemObj)mViewObj.Scroller._unUsedQueue.Dequeue();
		}
        else
        {
            newItem = new ItemObj();
            newItem.Init(mViewObj.Scroller.GetNewObj(mViewObj.ItemRoot, mViewObj.Part_SelectableItemBtnt));
        }
        newItem.Scroller = mViewObj.Scroller;
        newItem.Index = index;
        mViewObj.Scroller._itemList.Add(newItem);
        newItem.InitItem(mCurTypePetList[index], mIsChildEquip, mIconAtlas);

        // Highlights the row if it holds the pet shown in the detail panel, so rows scrolled back
        // into view keep the selection.
        newItem.SelectItem(newItem.InventoryPos == mInventoryPos);
        // Copied into locals so the click closure uses this fill's position and index rather than
        // reading the row's fields at click time.
        int tempPos = newItem.InventoryPos;
        int tempIndex = newItem.Index;
        UIExtend.SetOnClick(newItem.BgBtn, () =>
        {
            BtnEvt_PetItemClick(tempPos,tempIndex);
        });
        
		// An existing entry for the same index is replaced, so the map always points at the latest
		// row for that index.
		if (!mPetItemList.ContainsKey(index))
		{
			mPetItemList.Add(index, newItem);
		}
		else
		{
			mPetItemList[index] = newItem;
		}

    }
    /// <summary>
    /// Clears only the row map; the scroller's own item list is not touched here.
    /// </summary>
    public void Reset()
	{
		mPetItemList.Clear();
    }
   
    // 刷新灵兽列表
    public void FreshPetItem(bool IsPetEquip, bool reset = true)
    {
        // Rebuilds the window from a fresh copy of all pets: both lists are cleared, the equipped
        // pet is found, the rest are sorted and given to the scroller, and with reset true a pet
        // is also picked for the detail panel.
        List<Pet> petList = PlayerPrefsBridge.Instance.GetPetAllListCopy();

        Pet curEquipPet = null;
        mCurTypePetList.Clear();
        mPetItemList.Clear();

        // 子卡洲的情况下
        if (IsPetEquip)
        {
            // Child mode: a same-type pet equipped on another child is skipped, one equipped on
            // this child becomes curEquipPet, and unequipped ones are listed. If several match
            // this child, the last one in petList wins.
            ChildAccessor childAccessor = PlayerPrefsBridge.Instance.ChildAccessor;
            for (int j = 0; j < petList.Count; j++)
            {
                // 如果和类型相同
                if (petList[j].Type == curPetType)
                {
                    int childIdx = 0;
                    if (childAccessor.IsPetEquip(petList[j].Idx, out childIdx))
                    {
                        if (childIdx == mCurChildIdx)
                        {
                            curEquipPet = petList[j];
                            mCurTypePetList.Add(petList[j]);
                        }
                    }
                    else
                    {
                        mCurTypePetList.Add(petList[j]);
                    }
                }

            }

            // When nothing of this type is left for the child, the window closes and a message is
            // shown; the method still continues below with the empty list.
            if (mCurTypePetList.Count <= 0)
            {
                CloseWindow(CloseActionType.OpenHide);
                UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("当前无可上阵伙伴", Color.red);
            }

        }
        else
        {


            // Main mode: every same-type pet is listed, and an IsEquiped pet becomes curEquipPet,
            // the last one winning if there are several.
            for (int i = 0; i < petList.Count; i++)
            {
                // 如果和类型相同
                if (petList[i].Type == curPetType)
                {
                    mCurTypePetList.Add(petList[i]);
                    // 判断是否是已经穿戴上的伙伴
                    if (petList[i].IsEquiped)
                    {
                        curEquipPet = petList[i];
                    }
                }
            }
        }

        // -1 marks the slot as empty. FreshPetInfo compares this value with inventoryPos to choose
        // rest or fight in child mode, so it is reset before InitItem may set a real position.
        mViewObj.CurEquipPet.InventoryPos = -1;
        if (curEquipPet != null)
        {
            mViewObj.CurEquipPet.InitItem(curEquipPet, mIsChildEquip, mIconAtlas);
            // InitItem leaves the mark untouched in child mode, so it is switched on here for both
            // modes.
            mViewObj.CurEquipPet.IconEquipMark.gameObject.SetActive(true);
            int inventoryPos = PlayerPrefsBridge.Instance.GetPetIndexOf(curEquipPet.Idx);
            // A slot click passes index -1 so BtnEvt_PetItemClick highlights the slot itself.
            UIExtend.SetOnClick(mViewObj.CurEquipPet.BgBtn, () =>
            {
                BtnEvt_PetItemClick(inventoryPos,-1);
            });

            // The equipped pet appears only in the slot, so it is taken out of the scroll list.
            mCurTypePetList.Remove(curEquipPet);
        }
        else
        {
            // Hidden when nothing is equipped; InitItem makes it visible again on a later rebuild
            // that finds an equipped pet.
            mViewObj.CurEquipPet.gameobject.SetActive(false);
        }

        // Sorts by descending Level + CurLevel. For example, x with 10 + 2 = 12 and y with 5 + 3 =
        // 8 gives 8.CompareTo(12) < 0, so x comes first.
        mCurTypePetList.Sort((Pet x, Pet y) => {
            int a = x.Level + x.CurLevel;
            int b = y.Level + y.CurLevel;
            return b.CompareTo(a);
        });
        // Clears the row map again just before the scroller starts requesting rows.
        Reset();
        // The scroller is told how many rows exist and calls FreshScrollItem for each row it needs
        // to show.
        mViewObj.Scroller.Init((n) => FreshScrollItem(n), mCurTypePetList.Count);

        // Selection order is the equipped pet first, otherwise the top sorted pet at index 0,
        // otherwise the detail panel is hidden. The evolve reply passes false and restores its own
        // selection.
        if (reset)
        {
            if (curEquipPet != null)
            {
                mViewObj.RightBg.SetActive(true);
                int inventoryPos = PlayerPrefsBridge.Instance.GetPetIndexOf(curEquipPet.Idx);
                BtnEvt_PetItemClick(inventoryPos, -1);
            }
            else if (mCurTypePetList.Count > 0)
            {
                mViewObj.RightBg.SetActive(true);
                int inventoryPos = PlayerPrefsBridge.Instance.GetPetIndexOf(mCurTypePetList[0].Idx);
                BtnEvt_PetItemClick(inventoryPos, 0);
            }
            else
            {
                mViewObj.RightBg.SetActive(false);
            }
           
        }


    }
    // 刷新灵兽信息
    public void FreshPetInfo(int inventoryPos)
    {
        // 背包位置转化为宠物
        Pet pet = PlayerPrefsBridge.Instance.GetPetByPosInventory(inventoryPos, true);
        // Fills the right-hand panel for the pet at inventoryPos and rebinds BtnLearn and BtnEquip
        // for it. An unknown position shows an error and returns before mInventoryPos changes, so
        // the previous selection stays recorded.
        if (pet == null)
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("获取伙伴失败，请重新登录后重试", Color.black);
            return;
        }
        mInventoryPos = inventoryPos;

        mViewObj.TextName.text = pet.ColorName;

        // 获取伙伴升级信息
        PetLevelUp levelUpData = PetLevelUp.petLevelUpFetcher.GetPetLevelUpByCopy(pet.CurLevel + pet.Level);
        // The level-up row is keyed by Level + CurLevel. If it is missing, the method shows an
        // error and returns after only the name has been updated.
        if (levelUpData == null)
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("伙伴等级获取失败，请稍后重试", Color.black);
            return;

        }
        mViewObj.TextLevel.text = levelUpData.Name;
        mViewObj.TextDesc.text = pet.Desc;

        // 获取伙伴属性
        int[] petArr = new int[pet.BaseVal.Length];
        // 获取属性
        for (int i = 0, length = pet.ChangeVal.Length; i < length; i++)
        {
            // Attribute i shows ChangeVal[i] once CurLevel >= i, otherwise BaseVal[i]. For
            // example, CurLevel 1 uses ChangeVal for slots 0 and 1 and BaseVal for slots 2 and 3;
            // slots beyond ChangeVal.Length stay 0.
            if (pet.CurLevel >= i)
            {
                petArr[i] = pet.ChangeVal[i];
            }
            else
            {
                petArr[i] = pet.BaseVal[i];
            }
        }

        // Writes one text per BaseType entry into the matching slot of TextAttrList, which holds
        // four texts.
        for (int i = 0; i < pet.BaseType.Length; i++)
        {
            PromType type = pet.BaseType[i];
            mViewObj.TextAttrList[i].text = string.Format("{0}: {1}", TUtility.TryGetAttrTypeStr(type), TUtility.TryGetValOfAttr(type,petArr[i]));
        }


        // A player below TakeLevel gets a disabled equip button, a greyed label and the
        // requirement wrapped in a color tag.
        if (PlayerPrefsBridge.Instance.PlayerData.Level < pet.TakeLevel)
        {
            mViewObj.BtnEquip.enabled = false;
            mViewObj.TextBtnEquip.color = TUtility.Color_Btn_Disable;
            mViewObj.TextEquipLevel.text = string.Format("<color=#F81414FF>{0}级可携带</color>", pet.TakeLevel);
        }
        else
        {
            mViewObj.BtnEquip.enabled = true;
            mViewObj.TextBtnEquip.color = Color.white;
            mViewObj.TextEquipLevel.text = string.Format("{0}级可携带", pet.TakeLevel);
        }

        // 获取伙伴技能等级数值
        string over = string.Empty;
        // Each skill id is looked up and written as name and description, one skill per line.
        for (int i = 0; i < pet.Skill.Length; i++)
        {
            Spell spell = Spell.SpellFetcher.GetSpellByCopy(pet.Skill[i]);
            // The line break goes only before the second and later entries, so the text has no
            // leading break.
            if (over != string.Empty)
            {
                over += "\r\n";
            }
            over += string.Format("{0}：{1}", spell.Name, spell.Desc);
        }

        mViewObj.TextSkill.text = over;

        // 进化所需道具
        int curCostItem = 0;
        int curCostItemNum = 0;
        int curCostJinBi = 0;
        // Hidden by default and shown again only in the max-level branch.
        mViewObj.TextStateLimit.gameObject.SetActive(false);
        // At LevelMax the button reads evolve and the costs come from the pet itself; below
        // LevelMax it reads feed and the costs come from the level-up row. BtnLearn's visibility
        // is decided again further down.
        if (pet.CurLevel == pet.LevelMax)
        {
            curCostItem = pet.Science;
            curCostItemNum = pet.ScienceNum;
            curCostJinBi = pet.CostGold;
            mViewObj.TextBtnLvUp.text = "进化";
            // A nonzero NextState shows the evolve requirement, wrapped in a color tag when
            // NextState is above the player's Level.
            if (pet.NextState != 0)
            {
                mViewObj.TextStateLimit.text = string.Format(pet.NextState > PlayerPrefsBridge.Instance.PlayerData.Level ? "<color=#FF0000FF>进化条件: {0}</color>" : "进化条件: {0}", HeroLevelUp.GetStateName(pet.NextState));
                mViewObj.TextStateLimit.gameObject.SetActive(true);

                mViewObj.BtnLearn.gameObject.SetActive(true);
            }
            else
            {
                // No next state and already at LevelMax, so the panel shows the max-level text.
                mViewObj.TextStateLimit.text = "已达到最大等级";
                mViewObj.TextStateLimit.gameObject.SetActive(true);
                
            }
        }
        else
        {
            curCostItem = levelUpData.Scinece;
            curCostItemNum = levelUpData.Number;
            curCostJinBi = levelUpData.CostGold;
            mViewObj.TextBtnLvUp.text = "喂养";
            mViewObj.BtnLearn.gameObject.SetActive(true);
        }


        // 灵石价格为显示
        if (curCostJinBi > 0)
        {
            mViewObj.TextCostMa0.gameObject.SetActive(true);
            mViewObj.TextCostMa0.text = string.Format("灵石: {0}", curCostJinBi);

        }
        else
        {
            mViewObj.TextCostMa0.gameObject.SetActive(false);

        }
        // 进化道具为0
        if (curCostItem == 0)
        {
            mViewObj.TextTitleCost.gameObject.SetActive(false);

            mViewObj.TextCostMa1.gameObject.SetActive(false);
        }
        else
        {
            Item item = Item.ItemFetcher.GetItemByCopy(curCostItem);
            mViewObj.TextCostMa1.gameObject.SetActive(true);
            // Shows owned count over required count, for example "name: 3/5" with 3 owned and 5
            // needed.
            mViewObj.TextCostMa1.text = string.Format("{0}: {1}/{2}", item.Name, PlayerPrefsBridge.Instance.GetItemNum(item.Idx), curCostItemNum);
            mViewObj.TextTitleCost.gameObject.SetActive(true);
        }

        // 按钮事件绑定
        int tempIndex = PlayerPrefsBridge.Instance.GetPetIndexOf(pet.Idx);
        int tempPos = (int)pet.Type;
        // A pet at LevelMax with no next state cannot advance, so the button is hidden; otherwise
        // it is rebound to this pet.
        if (pet.NextState == 0 && pet.CurLevel == pet.LevelMax)
        {
            mViewObj.BtnLearn.gameObject.SetActive(false);

        }
        else
        {
            UIExtend.SetOnAduioClick(mViewObj.BtnLearn, () =>
            {
                BtnEvt_PetLvUp(tempIndex);
            });
            mViewObj.BtnLearn.gameObject.SetActive(true);

        }

        // 穿戴相关
        if (mIsChildEquip)
        {
            // In child mode the button shows rest when the shown pet is the one in the slot
            // (matching inventory positions), and fight otherwise.
            if (inventoryPos == mViewObj.CurEquipPet.InventoryPos)
            {
                mViewObj.TextBtnEquip.text = "休息";
                UIExtend.SetOnAduioClick(mViewObj.BtnEquip, () =>
                {
                    BtnEvt_ChildPetUnLoad(tempPos);
                });
            }
            else
            {
                mViewObj.TextBtnEquip.text = "参战";
                UIExtend.SetOnAduioClick(mViewObj.BtnEquip, () =>
                {
                    BtnEvt_ChildPetEquip(tempIndex,tempPos);
                });
            }
        }
        else
        {
            // In main mode the button label and action follow the pet's IsEquiped flag.
            if (pet.IsEquiped)
            {
                mViewObj.TextBtnEquip.text = "休息";
                UIExtend.SetOnAduioClick(mViewObj.BtnEquip, () =>
                {
                    BtnEvt_PetUnLoad(tempPos);
                });
            }
            else
            {
                mViewObj.TextBtnEquip.text = "参战";
                UIExtend.SetOnAduioClick(mViewObj.BtnEquip, () =>
                {
                    BtnEvt_PetEquip(tempIndex, tempPos);
                });
                
            }
        }
        
    }
	// 伙伴升级按钮事件
	public void BtnEvt_PetLvUp(int inventoryPos)
    {
        // 背包位置转化为宠物
        Pet pet = PlayerPrefsBridge.Instance.GetPetByPosInventory(inventoryPos, true);


        // 获取伙伴升级信息
        PetLevelUp levelUpData = PetLevelUp.petLevelUpFetcher.GetPetLevelUpByCopy(pet.CurLevel + pet.Level);
        // 所需道具
        int curCostItem = 0;
        // Computes the same costs FreshPetInfo showed (the pet's own at LevelMax, the level-up row
        // otherwise) and checks them against gold and item count before sending.
        int curCostItemNum = 0;
        int curCostJinBi = 0;
        // 满级且有突破界限
        if (pet.CurLevel == pet.LevelMax)
        {
            curCostItem = pet.Science;
            curCostItemNum = pet.ScienceNum;
            curCostJinBi = pet.CostGold;
        }
        else
        {
            curCostItem = levelUpData.Scinece;
            curCostItemNum = levelUpData.Number;
            curCostJinBi = levelUpData.CostGold;
        }
        // 货币不足
        if (PlayerPrefsBridge.Instance.PlayerData.Gold < curCostJinBi)
        {
            // Returns only when ShowStatus returns true; otherwise the request is still sent.
            if (UIRootMgr.Instance.MessageBox.ShowStatus(ServerStatusCode.GLOBAL_WARN_CODE_JIN_BI_BU_ZU))
            {
                return;
            }

        }

        // Compares the owned count of item curCostItem with the required number.
        if (PlayerPrefsBridge.Instance.GetItemNum(curCostItem) < curCostItemNum)
        {
            if (UIRootMgr.Instance.MessageBox.ShowStatus(ServerStatusCode.GLOBAL_WARN_CODE_DAO_JU_BU_ZU))
            {
                return;
            }
        }

        // 记录当前升级的伙伴的信息
        tempPet = pet;
        // tempPet keeps the pre-upgrade pet for InitAni and Window_PetLevelUp. IsLoading stays set
        // until S2C_PetLvUp clears it.
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PetLevelUp(inventoryPos));

    }
    // 灵兽穿戴（主角）
    public void BtnEvt_PetEquip(int inventoryPos, int equipPos)
    {
        // 背包位置转化为宠物
        Pet pet = PlayerPrefsBridge.Instance.GetPetByPosInventory(inventoryPos, true);
        // Same pattern as the cost checks: the request is abandoned only when ShowStatus returns
        // true.
        if (pet.TakeLevel > PlayerPrefsBridge.Instance.PlayerData.Level)
        {
            if (UIRootMgr.Instance.MessageBox.ShowStatus("等级不足，伙伴无法参战"))
                return;
        }
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_EquipPet(inventoryPos, equipPos));

    }
    // 灵兽休息（主角）
    public void BtnEvt_PetUnLoad(int equipPos)
    {
        // Sends -1 as the inventory position for slot equipPos, the same -1 that marks an empty
        // slot elsewhere in this window.
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_EquipPet(-1, equipPos));
    }
    // 子卡洲伙伴穿戴
    public void BtnEvt_ChildPetEquip(int inventoryPos, int equipPos)
    {

        // 需要装备类型，子卡洲索引， 背包内索引
        int childIdx = mCurChildIdx;
        // Argument order is slot, child index, inventory position.
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_ChildEquipPet(equipPos, childIdx, inventoryPos));

    }
    // 子卡洲伙伴休息
    public void BtnEvt_ChildPetUnLoad(int equipPos)
    {
        int childIdx = mCurChildIdx;
        UIRootMgr.Instance.IsLoading = true;
        // -1 as the inventory position asks for slot equipPos of this child to be emptied.
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_ChildEquipPet(equipPos, childIdx, -1));
    }

    #region 服务器消息接收

    // 灵兽升级
    public void S2C_PetLvUp(System.IO.BinaryReader ios)
    {
        // Clears loading first. newPet is read back from mInventoryPos, so it is the pet shown in
        // the panel, and the animation compares it with tempPet.
        UIRootMgr.Instance.IsLoading = false;

        S2C_PetLevelUp reader = MessageBridge.Instance.S2C_PetLevelUp(ios);
        // 获取新的宠物
        Pet pet = Pet.PetFetcher.GetPetByCopy(reader.NewPetIdx);

        newPet = PlayerPrefsBridge.Instance.GetPetByPosInventory(mInventoryPos, true);


        // AdditionAni runs InitAni on its first step and then waits two seconds; nothing runs
        // after the wait.
        StartCoroutine(AdditionAni());

        // 如果是升级
        if (reader.OldPetIdx == reader.NewPetIdx)
        {
            // Cost messages come from the level-up row for reader.Level.
            PetLevelUp levelUp = PetLevelUp.petLevelUpFetcher.GetPetLevelUpByCopy(reader.Level);
            Item item = Item.ItemFetcher.GetItemByCopy(levelUp.Scinece);
            MainUIMgrContainer.LobbyUI.ShowSystemMsg(string.Format("{0}升级成功", pet.Name), LobbyUIMsgType.System,false);
            MainUIMgrContainer.LobbyUI.ShowSystemMsg(string.Format("消耗{0}×{1}", item.Name, levelUp.Number), LobbyUIMsgType.System,false);
            MainUIMgrContainer.LobbyUI.ShowSystemMsg(string.Format("消耗灵石×{0}", levelUp.CostGold), LobbyUIMsgType.System,false);

            // The panel is refreshed by looking up the pet's position from the new id.
            int inventoryPos = PlayerPrefsBridge.Instance.GetPetIndexOf(reader.NewPetIdx);
            FreshPetInfo(inventoryPos);

        }
        // 解锁
        else
        {
            // Evolve cost messages use the old pet's Science and ScienceNum.
            Pet oldPet = Pet.PetFetcher.GetPetByCopy(reader.OldPetIdx);
            // 使用的道具
            Item item = Item.ItemFetcher.GetItemByCopy(oldPet.Science);
            // 消息提示
            MainUIMgrContainer.LobbyUI.ShowSystemMsg(string.Format("{0}成功进化为{1}！", oldPet.Name, pet.Name), LobbyUIMsgType.System,false);
            MainUIMgrContainer.LobbyUI.ShowSystemMsg(string.Format("消耗{0}×{1}", item.Name, oldPet.ScienceNum), LobbyUIMsgType.System,false);

            // 刷新数据,默认数据重置，防止数据为空
            FreshPetItem(mIsChildEquip,false);
            // After rebuilding with reset false, the earlier selection is replayed; highlighting
            // follows mInventoryPos, not the stored index.
            BtnEvt_PetItemClick(mInventoryPos, mCurChooseIndex);

            // 数值变化面板
            Window_PetLevelUp window =  UIRootMgr.Instance.OpenWindow<Window_PetLevelUp>(WinName.Window_PetLevelUp, CloseUIEvent.None);
            window.OpenWindow(tempPet, newPet);
        }



    }
    // 灵兽穿戴（主角）
    public void S2C_EquipPet(System.IO.BinaryReader ios)
    {
        // Reads slot EquipPos from PlayerData.PetList: a value other than -1 means a pet sits
        // there and the window closes; -1 means the slot is empty and the list is rebuilt with a
        // fresh selection.
        UIRootMgr.Instance.IsLoading = false;

        NetPacket.S2C_EquipPet reader = MessageBridge.Instance.S2C_EquipPet(ios);

        // 卸载伙伴
        int pet = PlayerPrefsBridge.Instance.PlayerData.PetList[reader.EquipPos];
        if (pet != -1)
        {
            CloseWindow(CloseActionType.OpenHide);
            return;
        }

        // 刷新
        FreshPetItem(mIsChildEquip, true);

    }
    // 子卡洲伙伴穿戴
    public void S2C_ChildEquipPet(System.IO.BinaryReader ios)
    {
        // Same rule as S2C_EquipPet, but it reads the slot from this child's PetList in ChildDic.
        UIRootMgr.Instance.IsLoading = false;

        NetPacket.S2C_ChildEquipPet reader = MessageBridge.Instance.S2C_ChildEquipPet(ios);
        ChildData childData = PlayerPrefsBridge.Instance.ChildAccessor.ChildDic[mCurChildIdx];
        int petIdx = childData.PetList[reader.EquipPos];
        if (petIdx != -1)
        {
            CloseWindow(CloseActionType.OpenHide);
        }
        else
        {
            // 刷新数据
            FreshPetItem(mIsChildEquip,true);
        }
    }
    #endregion
    #region 界面动画相关
    /// <summary>
    /// Pet before the upgrade, set by BtnEvt_PetLvUp.
    /// </summary>
    Pet tempPet;
    /// <summary>
    /// Pet after the upgrade, set by S2C_PetLvUp from mInventoryPos.
    /// </summary>
    Pet newPet;
    // 动画初始化
    private void InitAni()
    {

        // 获取属性
        int[] newArr = new int[newPet.BaseVal.Length];
        // 获取属性
        for (int i = 0, length = newPet.ChangeVal.Length; i < length; i++)
        {
            // New values use the same CurLevel >= i rule as FreshPetInfo.
            if (newPet.CurLevel >= i)
            {
                newArr[i] = newPet.ChangeVal[i];
            }
            else
            {
                newArr[i] = newPet.BaseVal[i];
            }
        }
        // 获取升级前属性
        int[] tempArr = new int[tempPet.BaseVal.Length];
        // 获取属性
        for (int i = 0, length = tempPet.ChangeVal.Length; i < length; i++)
        {
            // Old values use the same rule; the gain for each slot is worked out in this same
            // loop.
            if (tempPet.CurLevel >= i)
            {
                tempArr[i] = tempPet.ChangeVal[i];
            }
            else
            {
                tempArr[i] = tempPet.BaseVal[i];
            }

            // 获取差值
            int cutLen = newArr[i] - tempArr[i];
            // Only gains are shown. For example, old 120 and new 150 gives "+30" beside the
            // attribute, while zero or negative hides the label.
            if (cutLen > 0)
            {
                // 基础属性还有转化属性值界面做调整
                PromType type = tempPet.BaseType[i];
                Text attrText = mViewObj.TextAttrList[i];
                Vector3 tempPos = mViewObj.ListTextAttrAdd[i].rectTransform.anchoredPosition;
                // Places the gain label 6 units past the rendered end of the attribute text,
                // keeping its own y and z.
                mViewObj.ListTextAttrAdd[i].rectTransform.anchoredPosition = new Vector3(attrText.rectTransform.anchoredPosition.x + attrText.preferredWidth + 6, tempPos.y, tempPos.z);
                // The gain is formatted through the attribute type, like the main attribute text.
                mViewObj.ListTextAttrAdd[i].text = string.Format("+{0}", TUtility.TryGetValOfAttr(type, cutLen));
                mViewObj.ListTextAttrAdd[i].gameObject.SetActive(true);
            }
            else
            {
                mViewObj.ListTextAttrAdd[i].gameObject.SetActive(false);
            }

        }

        // 动画执行
        mViewObj.AddAnimation.DoSelfAnimation();
    }

    /// <summary>
    /// Coroutine started by S2C_PetLvUp.
    /// </summary>
    IEnumerator AdditionAni()
    {
        InitAni();
        yield return new WaitForSeconds(2.0f);
    }
    #endregion


	/// <summary>
	/// Named UI parts looked up once from the view. TextAttrList and ListTextAttrAdd list the four
	/// attribute texts and their gain texts in the same A to D order, so slot i of one matches slot
	/// i of the other.
	/// </summary>
	public class ViewObj
    {
        // 滚动列表相关
        public GameObject Part_SelectableItemBtnt;
        public Transform ItemRoot;
        public UIScroller Scroller;

		public GameObject RightBg;

        public Text TextName;
        public Text TextLevel;
        public Text TextDesc;
        public Text TextAttributeA;
        public Text TextAttributeB;
        public Text TextAttributeC;
        public Text TextAttributeD;
        public Text TextSkill;
        public Text TextCostMa0;
        public Text TextCostMa1;
        public Text TextStateLimit;
        public Button BtnLearn;

        public Button BtnEquip;
        public Text TextBtnLvUp;
        public Text TextBtnEquip;
        public Text TextTitleCost;
        public Text TextEquipLevel;

        // 关闭按钮
        public Button BtnMask;

        // 当前激活宠物
        public ItemObj CurEquipPet;

        // 动画相关
        public UIAnimationBaseCtrl AddAnimation;
		public Text TextAdditionA;
		public Text TextAdditionB;
		public Text TextAdditionC;
		public Text TextAdditionD;
             

        public List<Text> TextAttrList;
        public List<Text> ListTextAttrAdd;

		public ViewObj(UIViewBase view)
		{
            #region 灵兽选择相关
            // 灵兽图标
            Part_SelectableItemBtnt = view.GetCommon<GameObject>("Part_SelectableItemBtnt");
			ItemRoot = view.GetCommon<Transform>("ItemRoot");

			RightBg = view.GetCommon<GameObject>("RightBg");


			TextName = view.GetCommon<Text>("TextName");
			TextLevel = view.GetCommon<Text>("TextLevel");
			TextDesc = view.GetCommon<Text>("TextDesc");
			TextAttributeA = view.GetCommon<Text>("TextAttributeA");
			TextAttributeB = view.GetCommon<Text>("TextAttributeB");
			TextAttributeC = view.GetCommon<Text>("TextAttributeC");
			TextAttributeD = view.GetCommon<Text>("TextAttributeD");
			TextSkill = view.GetCommon<Text>("TextSkill");
			TextCostMa0 = view.GetCommon<Text>("TextCostMa0");
			TextCostMa1 = view.GetCommon<Text>("TextCostMa1");
            TextStateLimit = view.GetCommon<Text>("TextStateLimit");
			BtnLearn = view.GetCommon<Button>("BtnLearn");

			BtnEquip = view.GetCommon<Button>("BtnEquip");
			TextBtnLvUp = view.GetCommon<Text>("TextBtnLvUp");
			TextBtnEquip = view.GetCommon<Text>("TextBtnEquip");


			Scroller = view.GetCommon<UIScroller>("Scroller");
			TextTitleCost = view.GetCommon<Text>("TextTitleCost");
            BtnMask = view.GetCommon<Button>("BtnMask");

			TextEquipLevel = view.GetCommon<Text>("TextEquipLevel");

            // 动画相关
            TextAdditionA = view.GetCommon<Text>("TextAdditionA");
			TextAdditionB = view.GetCommon<Text>("TextAdditionB");
			TextAdditionC = view.GetCommon<Text>("TextAdditionC");
			TextAdditionD = view.GetCommon<Text>("TextAdditionD");

			AddAnimation = view.GetCommon<UIAnimationBaseCtrl>("AddAnimation");

			#endregion

			// The equipped slot wraps a nested view as an ItemObj, so it shares the row's fill and
			// highlight code.
			CurEquipPet = new ItemObj ();
			CurEquipPet.Init (view.GetCommon<UIViewBase>("CurEquipPet"));
			if (TextAttrList == null) 
			{
				TextAttrList = new List<Text> ();
				TextAttrList.Add (TextAttributeA);
				TextAttrList.Add (TextAttributeB);
				TextAttrList.Add (TextAttributeC);
				TextAttrList.Add (TextAttributeD);
			}

            ListTextAttrAdd = new List<Text>();
            ListTextAttrAdd.Add(TextAdditionA);
            ListTextAttrAdd.Add(TextAdditionB);
            ListTextAttrAdd.Add(TextAdditionC);
            ListTextAttrAdd.Add(TextAdditionD);
        }

        /// <summary>
        /// Stops scroll movement and moves ItemRoot back to y 0, keeping x and z.
        /// </summary>
        public void ResetPetScroll()
        {
            Scroller.ScrollView.StopMovement();
            Vector3 tempPos = ItemRoot.transform.localPosition;
            ItemRoot.transform.localPosition = new Vector3(tempPos.x, 0, tempPos.z);
        }
    }

    /// <summary>
    /// One pet entry, used both for list rows and for the equipped slot: name, icon, equip mark and
    /// background button, plus the inventory position that selection is matched on.
    /// </summary>
    public class ItemObj : ItemIndexObj
    {
        //@interface_Var
        public Text NameText;
        public Button BgBtn;
        public Image IconEquipMark;
        public GameObject gameobject;

        // 索引， 伙伴类型，子帮助挂靠索引需要记录
        public int InventoryPos;
        public Image IconItem;
        public Pet.PetTypeEnum Type;
        //@interfaceEnd

        public override void Init(UIViewBase view)
        {
            // A row that already has a View returns early, so recycled rows are not looked up
            // again.
            if (View != null)
                return;
            base.Init(view);
            //@interfaceParseInit
            NameText = view.GetCommon<Text>("NameText");
            BgBtn = view.GetCommon<Button>("BgBtn");
            IconEquipMark = view.GetCommon<Image>("IconEquipMark");
            gameobject = view.gameObject;
            //@interfaceEnd

            if(IconItem == null)
                IconItem = view.GetCommon<Image>("IconItem");
        }

        /// <summary>
        /// A selected entry gets a fixed highlight tint and a disabled button so it cannot be
        /// clicked again; an unselected entry is white and clickable.
        /// </summary>
        public void SelectItem(bool select)
        {
            BgBtn.image.color = select ? new Color(0.8901961F, 0.85490197F, 0.20392157F) : Color.white;
            BgBtn.enabled = !select;
        }

        /// <summary>
        /// Makes the entry visible and fills it from pet, clearing selection; callers reapply
        /// selection afterwards. InventoryPos comes from GetPetIndexOf, the value the click and
        /// panel code compare against.
        /// </summary>
        public void InitItem(Pet pet, bool isChildEquip, SpritePrefab commonSprite)
        {
            gameobject.SetActive(true);
            // icon显示
            NameText.text = pet.ColorName;
            SelectItem(false);

            IconItem.sprite = commonSprite.GetSprite(TUtility.TryGetPetIcon(pet.Type));

            // The mark sprite name is the icon name with "1" appended.
            IconEquipMark.sprite = commonSprite.GetSprite(TUtility.TryGetPetIcon(pet.Type) + "1");
            // 子卡洲装备单不存在装备标识
            if (isChildEquip)
            {
                // Child mode always shows the icon and leaves the mark as it was.
                IconItem.gameObject.SetActive(true);
            }
            else
            {
                // Main mode shows either the icon or the mark, depending on IsEquiped.
                IconItem.gameObject.SetActive(!pet.IsEquiped);
                IconEquipMark.gameObject.SetActive(pet.IsEquiped);
            }
            this.Type = pet.Type;
            int index = PlayerPrefsBridge.Instance.GetPetIndexOf(pet.Idx);
            this.InventoryPos = index;
        }
    }
}
