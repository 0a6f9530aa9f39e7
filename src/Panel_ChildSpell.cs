/*
 * Drives a Unity panel that shows one child's equipped spell slots and pet slots, and lets the
 * player obtain or forget spells through server requests. OpenPanel shows the object, builds the
 * cached view references once, fills both slot lists from the child data in PlayerPrefsBridge, and
 * registers handlers for the obtain and discard replies plus a snapshot event that redraws only
 * the pet slots. Button clicks pass through confirmation boxes to callbacks that set the loading
 * flag and send a request. The reply handlers clear that flag and redraw the spell slots from the
 * child data. ClosePanel hides the object and unregisters all three handlers. mCurChildIdx and
 * mIconAtlas are shared by every redraw.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Panel_ChildSpell : MonoBehaviour {

    /// <summary>
    /// Built on the first OpenPanel and reused afterwards; every other method reads it without a
    /// null check, so OpenPanel must run first.
    /// </summary>
    private ViewObj mViewObj;
    /// <summary>
    /// Slot views reused across redraws; each redraw passes the list to AddViewInstantiate and
    /// keeps the list it returns.
    /// </summary>
    private List<ChildAssemItem> mSpellAssemItemList;
    private List<ChildAssemItem> mPetAssemItemList;
    /// <summary>
    /// Key into ChildDic for the child on display; set by Init and used by every request, reply and
    /// redraw.
    /// </summary>
    private int mCurChildIdx;
    /// <summary>
    /// Loaded lazily, but only once Init has found the child, because Init returns before this
    /// point when the key is missing.
    /// </summary>
    private SpritePrefab mIconAtlas;

    //外部调用
    public void OpenPanel(int childIdx) {
        gameObject.SetActive(true);
        if (mViewObj == null) {
            mViewObj = new ViewObj(gameObject.GetComponent<UIViewBase>());
        }
        // Init runs on every open, so the button listeners are rebound to the new child index each
        // time.
        Init(childIdx);

        //网络事件
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.ObtainChildSpell, S2C_ObtainChildSpell);
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.DiscardChildSpell, S2C_DiscardChildSpell);

        // Pet equipment chosen in the mini pet window comes back through this snapshot event and
        // redraws only the pet slots.
        PlayerPrefsBridge.Instance.RegisterSnapShotHandler(PrefsSnapShotEventType.SnapShotChildPetEquip, FreshAssemPet);
    }

    private void Init(int childIdx) {
        mCurChildIdx = childIdx;
        // Discard-all sends slot 0 together with the discardAll flag.
        mViewObj.BtnDiscardAll.SetOnAduioClick(() => {
            BtnEvt_DiscardSpell(0, true);
        });
        Dictionary<int, ChildData> dataDic = PlayerPrefsBridge.Instance.ChildAccessor.ChildDic;
        // For an unknown child the slots keep their previous content and the obtain button is not
        // rebound.
        if(!dataDic.ContainsKey(childIdx)) {
            return;
        }
        ChildData data = dataDic[childIdx];

        if(mIconAtlas == null) {
            GameObject go = (GameObject)SharedAsset.Instance.LoadSpritePrefabObj("IconAtlas");
            mIconAtlas = go.GetComponent<SpritePrefab>();
        }
        InitAssemSpell(data, mIconAtlas);
        InitAssemPet(data, mIconAtlas);
        InitSpellObtain();
    }

    /// <summary>
    /// Reads ChildDic[mCurChildIdx] without a ContainsKey check and uses mIconAtlas as it stands,
    /// so it relies on Init having found this child.
    /// </summary>
    private void FreshAssemPet() {
        Dictionary<int, ChildData> dataDic = PlayerPrefsBridge.Instance.ChildAccessor.ChildDic;
        ChildData data = dataDic[mCurChildIdx];
        InitAssemPet(data, mIconAtlas);
    }

    /// <summary>
    /// 初始化领悟功法按钮
    /// </summary>
    private void InitSpellObtain() {
        ChildDevelopAccessor accessor = PlayerPrefsBridge.Instance.ChildDevelopAccessor;
        // Free uses left today, e.g. if the allowance were 3 and 3 had been used, the result would
        // be 0 and the button would switch to the diamond cost.
        int remainFressNum = GameConstUtils.num_free_child_obtain_spell - accessor.ObtainSpellNum;
        if(remainFressNum <= 0) {
            mViewObj.TextCostDiamond.gameObject.SetActive(true);
            mViewObj.TextFreeCount.gameObject.SetActive(false);
            mViewObj.BtnObtainSpell.TextBtn.text = "仙玉领悟";
            mViewObj.TextCostDiamond.text = GameConstUtils.num_diamond_child_obtain_spell_cost.ToString();
        } else {
            mViewObj.TextCostDiamond.gameObject.SetActive(false);
            mViewObj.TextFreeCount.gameObject.SetActive(true);
            mViewObj.BtnObtainSpell.TextBtn.text = "领悟功法";
            mViewObj.TextFreeCount.text = string.Format("今日免费领悟次数：{0}", remainFressNum);
        }
        // The free-or-diamond choice is captured when the listener is bound, so it stays fixed
        // until InitSpellObtain runs again after an obtain reply.
        mViewObj.BtnObtainSpell.SetOnAduioClick(() => {
            BtnEvt_ObtainSpell(remainFressNum <= 0);
        });
    }

    private void InitAssemSpell(ChildData data, SpritePrefab commonSprite) {
        int hasSpellCount = 0;
        Spell[] spellList = data.GetAssemSpell();
        if(mSpellAssemItemList == null) {
            mSpellAssemItemList = new List<ChildAssemItem>();
        }
        // The loop below runs to the list's Count and indexes spellList with the same i, so it
        // relies on the returned list holding exactly spellList.Length items.
        mSpellAssemItemList = TAppUtility.Instance.AddViewInstantiate(
            mSpellAssemItemList, mViewObj.Part_ItemAssem, mViewObj.RootSpellItem, spellList.Length, true);
        for(int i = 0, length = mSpellAssemItemList.Count; i < length; i++) {
            Spell tempSpell = spellList[i];
            ChildAssemItem item = mSpellAssemItemList[i];
            // The slot position i is cast to Spell.PosType, so the array order from GetAssemSpell
            // has to follow that enum; the position icon is set whether or not the slot is filled.
            item.IconType.sprite = commonSprite.GetSprite(TUtility.TryGetSpellTypeString((Spell.PosType)i));
            if(tempSpell != null) {
                item.TextName.text = tempSpell.ColorName;
                item.TextName.gameObject.SetActive(true);
                item.TextNull.gameObject.SetActive(false);
                item.Btn.enabled = true;
                // Copies i so that each click closure keeps its own slot index; tempSpell is
                // declared inside the loop body for the same reason.
                int index = i;
                item.Btn.SetOnClick(() => {
                    BtnEvt_OpenSpellDesc(tempSpell, index);
                });
                hasSpellCount++;
            } else {
                item.TextNull.text = ((Spell.PosType)i).GetDesc();
                item.TextName.gameObject.SetActive(false);
                item.TextNull.gameObject.SetActive(true);
                // A disabled button stops empty slots from opening the description popup.
                item.Btn.enabled = false;
            }
        }
        // Six or more spells disable obtaining, none disables discard-all, and anything in between
        // enables both; the text colour follows each enabled state.
        if(hasSpellCount >= 6) {
            mViewObj.BtnObtainSpell.enabled = false;
            mViewObj.BtnObtainSpell.TextBtn.color = TUtility.Color_Btn_Disable;
            mViewObj.BtnDiscardAll.enabled = true;
            mViewObj.BtnDiscardAll.TextBtn.color = Color.white;
        } else if(hasSpellCount == 0){
            mViewObj.BtnObtainSpell.enabled = true;
            mViewObj.BtnObtainSpell.TextBtn.color = Color.white;
            mViewObj.BtnDiscardAll.enabled = false;
            mViewObj.BtnDiscardAll.TextBtn.color = TUtility.Color_Btn_Disable;
        } else {
            mViewObj.BtnObtainSpell.enabled = true;
            mViewObj.BtnObtainSpell.TextBtn.color = Color.white;
            mViewObj.BtnDiscardAll.enabled = true;
            mViewObj.BtnDiscardAll.TextBtn.color = Color.white;
        }
    }

    private void InitAssemPet(ChildData data, SpritePrefab commonSprite) {
        Pet[] petList = data.GetAssemPet();
        if(mPetAssemItemList == null) {
            mPetAssemItemList = new List<ChildAssemItem>();
        }
        mPetAssemItemList = TAppUtility.Instance.AddViewInstantiate(
           mPetAssemItemList, mViewObj.Part_ItemAssem, mViewObj.RootPetItem, petList.Length, true);
        // Every pet slot gets a click handler, empty or not, so clicking an empty slot opens the
        // picker for that pet type.
        for(int i = 0, length = petList.Length; i < length; i++) {
            ChildAssemItem item = mPetAssemItemList[i];
            // The slot index is cast to Pet.PetTypeEnum for the icon, in the same way the spell
            // slots use PosType.
            item.IconType.sprite = commonSprite.GetSprite(TUtility.TryGetPetTypeString((Pet.PetTypeEnum)i));
            int tempIndex = i;
            item.Btn.SetOnClick(() => {
                BtnEvt_AssemPet(tempIndex);
            });
            if(petList[i] != null) {
                item.TextName.text = petList[i].ColorName;
                item.TextName.gameObject.SetActive(true);
                item.TextNull.gameObject.SetActive(false);
            } else {
                item.TextNull.text = Pet.GetPetTypeStr(i);
                item.TextName.gameObject.SetActive(false);
                item.TextNull.gameObject.SetActive(true);
            }
        }
    }

    private void BtnEvt_OpenSpellDesc(Spell spell, int index) {
        // Row within a column of three; e.g. slot 4 gives row 1, which puts the popup at y = 412 -
        // 87 = 325.
        index %= 3;  //计算在该列中行数
        // Attack spells get the left-hand arrow and panel x positions; every other type gets the
        // right-hand ones.
        if(spell.Type == Spell.SpellTypeEnum.Atk) {
            mViewObj.Arrow.anchoredPosition = new Vector3(-241f, 4.4f);
            mViewObj.BgDesc.anchoredPosition = new Vector3(-390f, 412 - 87 * index);
        } else {
            mViewObj.Arrow.anchoredPosition = new Vector3(171f, 4.4f);
            mViewObj.BgDesc.anchoredPosition = new Vector3(-316f, 412 - 87 * index);
        }
        mViewObj.TextDiscardCost.text = GameConstUtils.num_diamond_discard_child_spell_cost.ToString();
        mViewObj.TextSpellDesc.text = spell.Desc;
        // Width is fixed at 710 and height is the text's preferred height plus 115, read after the
        // description text is assigned.
        mViewObj.BgDesc.sizeDelta = new Vector2(710f, mViewObj.TextSpellDesc.preferredHeight + 115f);
        // Discard is keyed by the spell's Idx, not by its slot index.
        int tempIdx = spell.Idx;
        mViewObj.BtnDiscard.SetOnAduioClick(() => {
            BtnEvt_DiscardSpell(tempIdx);
        });
        mViewObj.SpellDesc.gameObject.SetActive(true);
        UIRootMgr.Instance.SetRootInTopLobby(WinName.Window_ChildInfo, mViewObj.SpellDesc.transform);
        // The mask only hides the popup; a discard reply also hides it.
        mViewObj.BtnMask.SetOnClick(() => {
            mViewObj.SpellDesc.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// The slot index doubles as the pet type; the result of the choice arrives through the
    /// snapshot event handled by FreshAssemPet.
    /// </summary>
    private void BtnEvt_AssemPet(int index) {
        //子女装备灵宠 打开窗口选宠物 选完直接放上装备
        UIRootMgr.Instance.OpenWindowWithHide<Window_AssemPetMini>(WinName.Window_AssemPetMini, 
            WinName.Window_ChildInfo).OpenWindowChildEquip((Pet.PetTypeEnum)index, mCurChildIdx);
    }

    private void BtnEvt_DiscardSpell(int idx, bool discardAll = false) {
        // Discard-all asks for confirmation only and makes no diamond check on the client.
        if(discardAll) {
            UIRootMgr.Instance.MessageBox.ShowInfo_HaveCancel("是否全部遗忘盟友技能？", () => {
                CallBack_DiscardSpell(idx, discardAll);
            });
            return;
        }
        // With too few diamonds it returns only when ShowStatus returns true; otherwise it falls
        // through to the cost confirmation.
        if(PlayerPrefsBridge.Instance.PlayerData.Diamond < GameConstUtils.num_diamond_discard_child_spell_cost) {
            if(UIRootMgr.Instance.MessageBox.ShowStatus("仙玉不足", null)) {
                return;
            }
        }
        UIRootMgr.Instance.MessageBox.ShowInfo_HaveCancel(
        string.Format("是否花费{0}仙玉遗忘该技能？", GameConstUtils.num_diamond_discard_child_spell_cost), ()=> {
            CallBack_DiscardSpell(idx, discardAll);
        });
    }

    /// <summary>
    /// idx is the spell Idx for a single discard or 0 for discard-all; IsLoading stays set until
    /// S2C_DiscardChildSpell clears it.
    /// </summary>
    private void CallBack_DiscardSpell(int idx, bool discardAll) {
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_DiscardChildSpell(mCurChildIdx, discardAll, idx));
    }

    /// <summary>
    /// The free path sends straight away with no confirmation; the diamond path checks the balance
    /// before asking.
    /// </summary>
    private void BtnEvt_ObtainSpell(bool useDiamond) {
        if(useDiamond) {
            if(PlayerPrefsBridge.Instance.PlayerData.Diamond < GameConstUtils.num_diamond_child_obtain_spell_cost) {
                UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("仙玉不足", Color.white);
                return;
            }
            UIRootMgr.Instance.MessageBox.ShowInfo_HaveCancel(
            string.Format("是否花费{0}仙玉领悟盟友技能？", GameConstUtils.num_diamond_child_obtain_spell_cost),
            CallBack_ObtainSpell);
        } else {
            CallBack_ObtainSpell();
        }
    }

    private void CallBack_ObtainSpell() {
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_ObtainChildSpell(mCurChildIdx));
    }

    //外部调用 领悟功法回复
    public void S2C_ObtainChildSpell(BinaryReader ios) {
        // The loading flag is cleared before any early return, so the UI is released even when the
        // child has vanished.
        UIRootMgr.Instance.IsLoading = false;
        NetPacket.S2C_ObtainChildSpell netPacket = MessageBridge.Instance.S2C_ObtainChildSpell(ios);
        // On failure the spell slots are not redrawn, but the obtain button and the result message
        // are still refreshed.
        if(netPacket.IsSucess) {
            Dictionary<int, ChildData> dataDic = PlayerPrefsBridge.Instance.ChildAccessor.ChildDic;
            // A missing child returns here, which also skips InitSpellObtain and the message.
            if(!dataDic.ContainsKey(mCurChildIdx)) {
                return;
            }
            ChildData data = dataDic[mCurChildIdx];
            InitAssemSpell(data, mIconAtlas);
        }
        // Recomputes the remaining free count from ChildDevelopAccessor and rebinds the obtain
        // button to the new mode.
        InitSpellObtain();

        ShowObtainSpellMsg(netPacket.IsSucess, netPacket.SpellIdx);
    }

    //外部调用 遗忘功法回复
    public void S2C_DiscardChildSpell(BinaryReader ios) {
        UIRootMgr.Instance.IsLoading = false;
        NetPacket.S2C_DiscardChildSpell netPacket = MessageBridge.Instance.S2C_DiscardChildSpell(ios);
        // The slots are redrawn without reading any result field from the packet.
        Dictionary<int, ChildData> dataDic = PlayerPrefsBridge.Instance.ChildAccessor.ChildDic;
        if(!dataDic.ContainsKey(mCurChildIdx)) {
            return;
        }
        ChildData data = dataDic[mCurChildIdx];
        InitAssemSpell(data, mIconAtlas);
        // Hides the description popup after the redraw, since the spell it showed may be gone.
        mViewObj.SpellDesc.gameObject.SetActive(false);
    }


    public void ClosePanel() {
        gameObject.SetActive(false);
        //取消网络事件
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.ObtainChildSpell, null);
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.DiscardChildSpell, null);
        PlayerPrefsBridge.Instance.RemoveSnapShotHandler(PrefsSnapShotEventType.SnapShotChildPetEquip, FreshAssemPet);
    }

    /// <summary>
    /// 显示领悟功法信息
    /// </summary>
    /// <param name="isSucess"></param>
    /// <param name="spellIdx"></param>
    private void ShowObtainSpellMsg(bool isSucess, int spellIdx) {
        // Either lookup result may be null, and the message then falls back to a default name.
        Spell spellData = Spell.SpellFetcher.GetSpellByCopy(spellIdx);
        Child childData = Child.ChildFetcher.GetChildByCopy(mCurChildIdx);
        string message = string.Empty;
        if(isSucess) {
            message = string.Format("{0}成功领悟了功法：<color=#B86600FF>{1}</color>", childData.Name, spellData == null ? "未知功法" : spellData.Name);
        } else {
            //判断是否学会同样的功法
            Dictionary<int, ChildData> dataDic = PlayerPrefsBridge.Instance.ChildAccessor.ChildDic;
            if(!dataDic.ContainsKey(mCurChildIdx)) {
                return;
            }
            ChildData data = dataDic[mCurChildIdx];
            // A failure is reported as a duplicate if the child already knows this spell;
            // otherwise it is treated as the type limit being reached.
            if(data.SpellList.Contains(spellIdx)) {
                //当作错误 发生概率较小 且原因好判断
                message = string.Format("{0}不幸的领悟已经学会的功法：<color=#B86600FF>{1}</color>", 
                    childData.Name, spellData == null ? "未知功法" : spellData.Name);
            } else {
                //该功法种类已经超过上限 或者该槽位已经装备了功法
                message = string.Format("{0}学会的<color=#B86600FF>{1}</color>达到上限，虽成功领悟了功法<color=#B86600FF>{2}</color>但无法学习",
                     childData.Name, spellData == null ? string.Empty : spellData.Type.GetDesc(), spellData == null ? "未知功法" : spellData.Name);
            }
        }
        // The same text is sent to the lobby system messages and shown in a modal box.
        LobbySceneMainUIMgr.Instance.ShowSystemMsg(message, LobbyUIMsgType.Loot);
        UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk(message, Color.black);
    }

    /// <summary>
    /// Counts the known spells that share the candidate's type and checks the count against a
    /// per-type cap: Atk 3, Def 2, Mental 1, with other types unlimited. For example, two Def
    /// spells and a Def candidate give count 2 ≥ 2, so it returns false. An unknown candidate also
    /// returns false.
    /// </summary>
    private bool CheckSpellTypeCount(List<int> spellList, int spellIdx) {
        Spell spell = Spell.SpellFetcher.GetSpellByCopy(spellIdx);
        if(spell == null) {
            return false;
        }
        Spell tempSpell = null;
        int count = 0;
        for(int i = 0, length = spellList.Count; i < length; i++) {
            tempSpell = Spell.SpellFetcher.GetSpellByNoCopy(spellList[i]);
            if(tempSpell != null && tempSpell.Type == spell.Type) {
                count++;
            }
        }
        switch(spell.Type) {
            case Spell.SpellTypeEnum.Atk:
                if(count >= 3) {
                    return false;
                }
                break;
            case Spell.SpellTypeEnum.Def:
                if(count >= 2) {
                    return false;
                }
                break;
            case Spell.SpellTypeEnum.Mental:
                if(count >= 1) {
                    return false;
                }
                break;
        }
        return true;
    }

    /// <summary>
    /// Widget references looked up by name through UIViewBase.GetCommon, so renaming a prefab child
    /// breaks the lookup.
    /// </summary>
    public class ViewObj {
        public GameObject Part_ItemAssem;
        public Transform RootSpellItem;
        public Text TextFreeCount;
        public TextButton BtnObtainSpell;
        public TextButton BtnDiscardAll;
        public Transform RootPetItem;
        public Text TextPetOpen;

        public RectTransform SpellDesc;
        public RectTransform BgDesc;
        public RectTransform Arrow;
        public Button BtnDiscard;
        public Text TextSpellDesc;
        public Button BtnMask;
        public Text TextCostDiamond;
        public Text TextDiscardCost;
        public ViewObj(UIViewBase view) {
            if(Part_ItemAssem != null) {
                return;
            }
            Part_ItemAssem = view.GetCommon<GameObject>("Part_ItemAssem");
            RootSpellItem = view.GetCommon<Transform>("RootSpellItem");
            TextFreeCount = view.GetCommon<Text>("TextFreeCount");
            BtnObtainSpell = view.GetCommon<TextButton>("BtnObtainSpell");
            BtnDiscardAll = view.GetCommon<TextButton>("BtnDiscardAll");
            RootPetItem = view.GetCommon<Transform>("RootPetItem");
            TextPetOpen = view.GetCommon<Text>("TextPetOpen");

            SpellDesc = view.GetCommon<RectTransform>("SpellDesc");
            BgDesc = view.GetCommon<RectTransform>("BgDesc");
            Arrow = view.GetCommon<RectTransform>("Arrow");
            BtnDiscard = view.GetCommon<Button>("BtnDiscard");
            TextSpellDesc = view.GetCommon<Text>("TextSpellDesc");
            BtnMask = view.GetCommon<Button>("BtnMask");
            TextCostDiamond = view.GetCommon<Text>("TextCostDiamond");
            TextDiscardCost = view.GetCommon<Text>("TextDiscardCost");
        }
    }

    /// <summary>
    /// One slot view, used for both spell slots and pet slots; Init returns early once View is set,
    /// so repeated calls skip the lookups.
    /// </summary>
    public class ChildAssemItem : SmallViewObj {
        public Image IconType;
        public Text TextName;
        public Text TextNull;
        public Button Btn;
        public override void Init(UIViewBase view) {
            if(View != null) {
                return;
            }
            base.Init(view);
            IconType = view.GetCommon<Image>("IconType");
            TextName = view.GetCommon<Text>("TextName");
            TextNull = view.GetCommon<Text>("TextNull");
            Btn = view.GetCommon<Button>("Btn");
        }
    }
}
