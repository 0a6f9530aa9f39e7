/*
 * A window for presetting the six spells a player uses in the first round and in later rounds,
 * built on Unity UI widgets. Init registers the server handlers and requests the presets if they
 * have not been pulled yet, and both server replies return the window to the None view.
 * SwitchState runs three modes. None shows the stored start and next presets as read-only lists.
 * PlayerStart and PlayerNext fill the upper list from the player's spell list and let clicks move
 * entries into an ordered selection. BtnEvt_HandItemClick keeps that selection, the greyed upper
 * items and the lower bar in step, and BtnEvt_PrepareOk encodes the selection for the server.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

/// <summary>
/// 技能预设界面。
/// </summary>
public class Window_PrepareSpell : WindowBase {
	/// <summary>
	/// Number of slots in each bar. It sets how many items are requested for both lists and how
	/// many picks BtnEvt_PrepareOk requires; GetSpellList builds its arrays with the same length,
	/// 6, written literally.
	/// </summary>
	private static int MaxSpellBarNum = 6;

	/// <summary>
	/// Created by OpenWindow or Init, whichever runs first. SwitchState dereferences it, so it must
	/// exist before any state switch.
	/// </summary>
	private Window_PrepareSpell.ViewObj mViewObj;

	/// <summary>
	/// The six spells shown in the upper list during PlayerStart or PlayerNext. Its indices match
	/// mWaitObjList, which BtnEvt_HandItemClick relies on when it reads OriginIndex.
	/// </summary>
	private Spell[] mWaitSeletSpellList; //全局可选技能。_mWaitObjList
	/// <summary>
	/// The current mode, written by SwitchState and sent along with the picks, so the server can
	/// tell which preset the six indices belong to.
	/// </summary>
	private PrepareSpellType mPrepareSpell;
	private List<SpellItemObj> mWaitObjList = new List<SpellItemObj>();	//全局可选技能的列表。mWaitSeletSpellList

	private List<SpellItemObj> mSelectedObjList = new List<SpellItemObj>(); //全局已选技能。mSelectSpellList
	/// <summary>
	/// Picks in click order. SwitchState replaces it with an empty list, so leaving a mode discards
	/// a partial selection.
	/// </summary>
	private List<SelectSpellItem> mSelectSpellList = new List<SelectSpellItem>(); //获得点击时按照顺序存储的已选技能列表
	/// <summary>
	/// The entries SetSelectItemOrigin paints, greyed, into an empty lower bar.
	/// </summary>
	private List<SelectSpellItem> mLastSpellSelected = new List<SelectSpellItem>();

	public Window_PrepareSpell() {
	}

	public void OpenWindow() {
		if (mViewObj == null) {
			// Built from mViewBase before OpenWin runs; the null check in Init then skips its own
			// construction.
			mViewObj = new Window_PrepareSpell.ViewObj(mViewBase);
		}
		OpenWin();
		Init();
	}

	public void Init() {
		gameObject.SetActive(true);
		if (mViewObj == null) {
			mViewObj = new Window_PrepareSpell.ViewObj(gameObject.GetComponent<UIViewBase>());
		}
		mViewObj.BgRoot.gameObject.SetActive(true);
		TDebug.Log("开始手操选择");

		mViewObj.TitleText.text = "预设技能";

		mLastSpellSelected = new List<SelectSpellItem>();
		mSelectSpellList = new List<SelectSpellItem>();

		// Both handlers and the button callbacks are registered again on each Init call.
		RegisterNetCodeHandler(NetCode_S.PrepareSpell, S2C_PrepareSpell);
		RegisterNetCodeHandler(NetCode_S.PullInfo, S2C_PullInfoPrepareSpell);

		mViewObj.BtnPrepareNext.SetOnAduioClick(()=>{
			this.BtnEvt_Prepare(PrepareSpellType.PlayerNext);
		});

		mViewObj.BtnPrepareStart.SetOnAduioClick(()=>{
			this.BtnEvt_Prepare(PrepareSpellType.PlayerStart);
		});

		// The cached presets are drawn first. If they were never pulled, loading is shown and a
		// pull is sent; S2C_PullInfoPrepareSpell clears loading and redraws.
		SwitchState(PrepareSpellType.None);
		if(!PlayerPrefsBridge.Instance.FormatAccessor.PrepareInited) {
			UIRootMgr.Instance.IsLoading = true;
			GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PullInfo(PullInfoType.PrepareSpell, 0));
		}
	}

	/// <summary>
	/// 通过index得技能_idx
	/// </summary>
	private int GetNullNameByIndex(int _index) {
		// Two callers read the argument in two ways. A negative value is the server code, where -1
		// means idle and -2 means normal attack. Any other value is a slot position, where 0 to 2
		// give normal attack and 3 and up give idle. Other negative values such as -3 fall through
		// to the <= 2 test and give normal attack.
		if (_index < 0) {
			if (_index == -1) {
				return GameConstUtils.id_idle_spell;
			} else if (_index == -2)  {
				return GameConstUtils.id_normal_attack_spell;
			}
		}
		if (_index <= 2) {
			return GameConstUtils.id_normal_attack_spell;
		}
		return GameConstUtils.id_idle_spell;
	}

	/// <summary>
	/// 重设已选技能的栏目，实际更改Item。
	/// </summary>
	private void FreshSelectSpellItem(List<SelectSpellItem> spellList) {
		if (mSelectedObjList == null) {
			mSelectedObjList = new List<SpellItemObj>();
		}

		// Requests MaxSpellBarNum items under RootSelectItem, reusing the existing list.
		mSelectedObjList = TAppUtility.Instance.AddViewInstantiate<SpellItemObj>(mSelectedObjList, mViewObj.Part_BattleSpellSelect, mViewObj.RootSelectItem, MaxSpellBarNum, adjust:true);
		// The first spellList.Count slots show a picked spell, and clicking one removes pick i.
		// The remaining slots show a round placeholder and have no click handler.
		for (int i = 0; i < MaxSpellBarNum; i++) {
			if (i < spellList.Count) {
				mSelectedObjList[i].BtnBg.enabled = true;
				mSelectedObjList[i].BtnBg.interactable = true;
				mSelectedObjList[i].BtnBg.image.color = Color.white;
				mSelectedObjList[i].TextName.text = spellList[i].MySpell.Name;
				int tempIndex = i; //需要使用一个临时变量，防止闭包问题导致tempIndex也是max值。
				mSelectedObjList[i].BtnBg.SetOnClick(()=>{
					this.BtnEvt_HandItemClick(tempIndex, false);
				});
			} else {
				mSelectedObjList[i].BtnBg.interactable = false;
				mSelectedObjList[i].TextName.text = string.Format("第{0}回合技能", i + 1);
				mSelectedObjList[i].BtnBg.SetOnClick(null);
			}
		}

		// When the selection is empty, the placeholders are replaced by the greyed last selection
		// if there is one.
		if (spellList.Count == 0) {
			SetSelectItemOrigin();
		}
	}

	/// <summary>
    /// true将可选列表的Item加入已选队列，false将已选队列的Item移除并复原可选列表
    /// </summary>
	private void BtnEvt_HandItemClick(int index, bool isEquip) {
		// Equip appends the clicked upper spell with its upper index. It also disables and greys
		// that upper button so the same spell cannot be picked twice. Un-equip treats index as a
		// position in mSelectSpellList and restores the upper button through OriginIndex. Example:
		// pick upper 3, then upper 0, giving [3,0]. Clicking lower slot 0 re-enables upper 3 and
		// leaves [0].
		if (isEquip) {
			SelectSpellItem item = new SelectSpellItem();
			item.MySpell = mWaitSeletSpellList[index];
			item.OriginIndex = index; //index是可选列表的顺序序列号
			mSelectSpellList.Add(item);

			mWaitObjList[index].BtnBg.enabled = false;
			mWaitObjList[index].BtnBg.image.color = Color.gray;
		} else {
			mWaitObjList[mSelectSpellList[index].OriginIndex].BtnBg.enabled = true; //通过已选列表单个item记录的顺序序列号得到可选列表对应的顺序序列，复原。
			mWaitObjList[mSelectSpellList[index].OriginIndex].BtnBg.image.color = Color.white;

			mSelectSpellList.RemoveAt(index);
		}

		// Redrawing rebinds each lower click to the current position, so indices stay correct
		// after RemoveAt shifts the list.
		FreshSelectSpellItem(mSelectSpellList);
	}

	/// <summary>
	/// 用上一次的已选技能刷新已选栏目
	/// </summary>
	private bool SetSelectItemOrigin() {
		// Returns false and leaves the placeholders when there is nothing to show. Otherwise it
		// assumes mSelectedObjList holds at least mLastSpellSelected.Count items.
		if (mLastSpellSelected.Count == 0) {
			return false;
		}
		for (int i = 0; i < mLastSpellSelected.Count; i++) { //只刷新上一次的个数
			mSelectedObjList[i].BtnBg.enabled = false;
			mSelectedObjList[i].BtnBg.image.color = Color.gray;
			mSelectedObjList[i].TextName.text = mLastSpellSelected[i].MySpell.Name;
		}
		return true;
	}

	private void BtnEvt_Prepare(PrepareSpellType prepareType) {
		SwitchState(prepareType);
	}

	private void BtnEvt_Exit() {
		CloseWindow(CloseActionType.None);
	}

	/// <summary>
	/// 选定的时候发送技能的索引，空技能为-1，普通攻击为-2
	/// </summary>
	private void BtnEvt_PrepareOk() {
		// All six slots must be filled before anything is sent.
		if (mSelectSpellList.Count < MaxSpellBarNum) {
			UIRootMgr.Instance.Window_UpTips.InitTips("需要将技能选择完", Color.red, true);
			return;
		}
		TDebug.Log("选择完毕");

		// Loading stays on until S2C_PrepareSpell clears it.
		UIRootMgr.Instance.IsLoading = true;
		int[] spellList = new int[MaxSpellBarNum];
		// Idle becomes -1 and normal attack becomes -2. Any other positive Idx is converted to an
		// inventory index by GetSpellIndexOf, and an Idx of 0 or less stays -1.
		for (int i = 0; i < mSelectSpellList.Count; i++) {
			int spTmp = -1;
			if (mSelectSpellList[i].MySpell.Idx == GameConstUtils.id_idle_spell) {
				spTmp = -1;
			} else if (mSelectSpellList[i].MySpell.Idx == GameConstUtils.id_normal_attack_spell) {
				spTmp = -2;
			} else if (mSelectSpellList[i].MySpell.Idx > 0) {
				spTmp = PlayerPrefsBridge.Instance.GetSpellIndexOf(mSelectSpellList[i].MySpell.Idx);
			}
			spellList[i] = spTmp;
		}
		GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PrepareSpell(mPrepareSpell, spellList));
	}

	/// <summary>
	/// The reader is not read here; the redraw takes the presets from PlayerPrefsBridge.
	/// </summary>
	private void S2C_PullInfoPrepareSpell(System.IO.BinaryReader ios) {
		UIRootMgr.Instance.IsLoading = false;
		SwitchState(PrepareSpellType.None);
	}

	private void S2C_PrepareSpell(System.IO.BinaryReader ios) {
		UIRootMgr.Instance.IsLoading = false;
		// The reply is parsed, then the window returns to the None view, which also drops the
		// current selection.
		NetPacket.S2C_PrepareSpell p = MessageBridge.Instance.S2C_PrepareSpell(ios);
        SwitchState(PrepareSpellType.None);
	}

	/// <summary>
	/// 界面初始化值
	/// </summary>
	private void SwitchState(PrepareSpellType prepareTy) {
		// The shared widgets are reset first, so each case only turns on what it needs.
		mPrepareSpell = prepareTy;
		mViewObj.NoPrepare0.gameObject.SetActive(false);
		mViewObj.NoPrepare1.gameObject.SetActive(false);
		mViewObj.SelectedTitleText.text = LangMgr.GetText("已选技能");
		mViewObj.WaitSelectTitleText.text = LangMgr.GetText("可选技能");
		mViewObj.TBtnExit.gameObject.SetActive(false);
		mViewObj.TBtnCancel.gameObject.SetActive(false);
		mViewObj.TBtnOk.gameObject.SetActive(false);
		mSelectSpellList = new List<SelectSpellItem>();
		switch (prepareTy) {

		case PrepareSpellType.None:
                mViewObj.TitleText.text = "技能预设";
			mViewObj.TBtnExit.gameObject.SetActive(true);
			mViewObj.TBtnExit.SetOnAduioClick(BtnEvt_Exit);
			mViewObj.BtnPrepareStart.gameObject.SetActive(true);
			mViewObj.BtnPrepareNext.gameObject.SetActive(true);

			// In None, the upper area shows the start preset and the lower area shows the next
			// preset.
			mViewObj.WaitSelectTitleText.text = "首回合技能";
			if (PlayerPrefsBridge.Instance.FormatAccessor.PrepareSpellDict.ContainsKey(PrepareSpellType.PlayerStart)) {
				// The upper list is requested at six items here and at zero in the else branch,
				// which empties it and shows NoPrepare0 instead.
				mWaitObjList = TAppUtility.Instance.AddViewInstantiate<SpellItemObj>(mWaitObjList, mViewObj.Part_BattleSpellSelect, mViewObj.RootWaitSelectItem, MaxSpellBarNum, adjust:true); //buttom的Item
				// With isOrigin false, entries that are not positive are decoded as -1 or -2
				// codes.
				Spell[] spellList = GetSpellList(PlayerPrefsBridge.Instance.FormatAccessor.PrepareSpellDict[PrepareSpellType.PlayerStart], false);
				FreshItem(spellList, mWaitObjList);
			} else {
				mWaitObjList = TAppUtility.Instance.AddViewInstantiate<SpellItemObj>(mWaitObjList, mViewObj.Part_BattleSpellSelect, mViewObj.RootWaitSelectItem, 0, adjust:true); //buttom的Item
				mViewObj.NoPrepare0.gameObject.SetActive(true);
			}
			// Disabling BtnBg makes these items display-only. Setting the colour back to white
			// undoes any greying left from an earlier selection.
			for (int i2 = 0; i2 < mWaitObjList.Count; i2++) { //修改过状态的Item关闭点击效果
				mWaitObjList[i2].BtnBg.enabled = false;
				mWaitObjList[i2].BtnBg.interactable = true;
				mWaitObjList[i2].BtnBg.image.color = Color.white;
			}

			mViewObj.SelectedTitleText.text = "后续回合技能";
			if (PlayerPrefsBridge.Instance.FormatAccessor.PrepareSpellDict.ContainsKey(PrepareSpellType.PlayerNext)) {
				mSelectedObjList = TAppUtility.Instance.AddViewInstantiate<SpellItemObj>(mSelectedObjList, mViewObj.Part_BattleSpellSelect, mViewObj.RootSelectItem, MaxSpellBarNum, adjust:true);
				Spell[] spellList = GetSpellList(PlayerPrefsBridge.Instance.FormatAccessor.PrepareSpellDict[PrepareSpellType.PlayerNext], false);
				FreshItem(spellList, mSelectedObjList);
			} else {
				mSelectedObjList = TAppUtility.Instance.AddViewInstantiate<SpellItemObj>(mSelectedObjList, mViewObj.Part_BattleSpellSelect, mViewObj.RootSelectItem, 0, adjust:true);
				mViewObj.NoPrepare1.gameObject.SetActive(true);
			}

			for (int i2 = 0; i2 < mSelectedObjList.Count; i2++) {
				mSelectedObjList[i2].BtnBg.enabled = false;
				mSelectedObjList[i2].BtnBg.interactable = true;
				mSelectedObjList[i2].BtnBg.image.color = Color.white;
			}
			break;

		// Cancel returns to None without sending, and OK submits through BtnEvt_PrepareOk.
		case PrepareSpellType.PlayerStart:
			mViewObj.TitleText.text = "预设首回合技能";
			mViewObj.BtnPrepareStart.gameObject.SetActive(false);
			mViewObj.BtnPrepareNext.gameObject.SetActive(false);
			mViewObj.TBtnCancel.gameObject.SetActive(true);
			mViewObj.TBtnCancel.SetOnAduioClick(()=>{
				this.BtnEvt_Prepare(PrepareSpellType.None);
			});
			mViewObj.TBtnOk.gameObject.SetActive(true);
			mViewObj.TBtnOk.SetOnAduioClick(()=>{
				this.BtnEvt_PrepareOk();
			});

			mWaitObjList = TAppUtility.Instance.AddViewInstantiate<SpellItemObj>(mWaitObjList, mViewObj.Part_BattleSpellSelect, mViewObj.RootWaitSelectItem, MaxSpellBarNum, adjust:true);
			// The player's spell list is cloned so that writing slot 5 leaves the stored data
			// unchanged. Because of that write, the sixth upper item is always the idle spell.
			// Example: [12,0,7,0,0,9] gives the spell at position 12, normal attack, the spell at
			// position 7, idle, idle, idle.
			int[] thd = (int[])PlayerPrefsBridge.Instance.PlayerData.SpellList.Clone();
			thd[5] = -1; //clone数组的最后一位为-1
			mWaitSeletSpellList = this.GetSpellList(thd, true);
			FreshItem(mWaitSeletSpellList, mWaitObjList);
			// Each upper item equips its own index; tempIndex keeps each closure on a separate
			// value.
			for (int i2 = 0; i2 < mWaitObjList.Count; i2++) { //.Item引用的BtnBg绑定函数
				int tempIndex = i2;
				mWaitObjList[i2].BtnBg.SetOnClick(()=>{
					this.BtnEvt_HandItemClick(tempIndex, true);
				});
			}

			mSelectedObjList = TAppUtility.Instance.AddViewInstantiate<SpellItemObj>(mSelectedObjList, mViewObj.Part_BattleSpellSelect, mViewObj.RootSelectItem, MaxSpellBarNum, adjust:true);
			// The lower bar starts as six round placeholders.
			FreshItemByEmpty(mSelectedObjList);
			break;

		// This case matches PlayerStart except for the title; the mode stored in mPrepareSpell is
		// what tells the two presets apart on submit.
		case PrepareSpellType.PlayerNext: //预设后面的技能
			mViewObj.TitleText.text = "预设后续回合技能";
			mViewObj.BtnPrepareStart.gameObject.SetActive(false);
			mViewObj.BtnPrepareNext.gameObject.SetActive(false);
			mViewObj.TBtnCancel.gameObject.SetActive(true);
			mViewObj.TBtnCancel.SetOnAduioClick(()=>{
				this.BtnEvt_Prepare(PrepareSpellType.None);
			});
			mViewObj.TBtnOk.gameObject.SetActive(true);
			mViewObj.TBtnOk.SetOnAduioClick(()=>{
				this.BtnEvt_PrepareOk();
			});

			mWaitObjList = TAppUtility.Instance.AddViewInstantiate<SpellItemObj>(mWaitObjList, mViewObj.Part_BattleSpellSelect, mViewObj.RootWaitSelectItem, MaxSpellBarNum, adjust:true);
			int[] arr = (int[])PlayerPrefsBridge.Instance.PlayerData.SpellList.Clone();
			arr[5] = -1; //clone数组的最后一位为-1
			mWaitSeletSpellList = this.GetSpellList(arr, true);
			FreshItem(mWaitSeletSpellList, mWaitObjList);
			for (int i2 = 0; i2 < mWaitObjList.Count; i2++) {
				int tempIndex = i2;
				mWaitObjList[i2].BtnBg.SetOnClick(()=>{
					this.BtnEvt_HandItemClick(tempIndex, true);
				});
			}

			mSelectedObjList = TAppUtility.Instance.AddViewInstantiate<SpellItemObj>(mSelectedObjList, mViewObj.Part_BattleSpellSelect, mViewObj.RootSelectItem, MaxSpellBarNum, adjust:true);
			FreshItemByEmpty(mSelectedObjList);
			break;
		}
	}

	/// <summary>
	/// 通过_PlayerPrefs的技能列表，取得技能,并设置技能属性。
	/// </summary>
	private Spell[] GetSpellList(int[] prepareSpellPosList, bool isOrigin) {
		// Always returns six spells. A positive entry is looked up by inventory position. An entry
		// that is not positive becomes a placeholder, chosen by slot index when isOrigin is true
		// and by the entry's code otherwise. Missing entries are padded by slot and log an error
		// each time. Example: [5,-2,-1] with isOrigin false gives the spell at position 5, normal
		// attack, idle, idle, idle, idle, plus three logs.
		Spell[] spellList = new Spell[6];
		for(int i = 0; i < spellList.Length; i++) {
			if (prepareSpellPosList.Length > i) {
				if (prepareSpellPosList[i] > 0) {
					Spell spell = PlayerPrefsBridge.Instance.GetSpellByPosInInventory(prepareSpellPosList[i]);
					spellList[i] = spell;
				} else if (isOrigin) {
					spellList[i] = Spell.SpellFetcher.GetSpellByCopy(this.GetNullNameByIndex(i));
				} else {
					spellList[i] = Spell.SpellFetcher.GetSpellByCopy(this.GetNullNameByIndex(prepareSpellPosList[i]));
				}
			} else {
				spellList[i] = Spell.SpellFetcher.GetSpellByCopy(this.GetNullNameByIndex(i));
				TDebug.LogErrorFormat("prepareSpellPosList长度错误{0}", prepareSpellPosList.Length);
			}
		}
		return spellList;
	}

	/// <summary>
	/// 刷新已备技能栏。
	/// </summary>
	private void FreshItem(Spell[] spellList, List<SpellItemObj> spellObjList) {
		// Loops over all of spellList, so spellObjList needs at least that many items; callers
		// request MaxSpellBarNum for this.
		for (int i = 0; i < spellList.Length; i++) {
			spellObjList[i].BtnBg.enabled = true;
			spellObjList[i].BtnBg.interactable = true;
			spellObjList[i].BtnBg.image.color = Color.white;
			spellObjList[i].TextName.text = spellList[i].Name;
		}
	}

	/// <summary>
	/// 刷新未准备的item为空技能栏目。
	/// </summary>
	private void FreshItemByEmpty(List<SpellItemObj> spellObjList) {
		// The button stays enabled but not interactable, and its click is cleared, until
		// FreshSelectSpellItem fills the slot.
		for (int i = 0; i < spellObjList.Count; i++) {
			spellObjList[i].BtnBg.enabled = true;
			spellObjList[i].BtnBg.interactable = false;
			spellObjList[i].TextName.text = string.Format("第{0}回合技能", i + 1);
			spellObjList[i].BtnBg.SetOnClick(null);
		}
	}

	/// <summary>
	/// Holds the window's widgets, each looked up by name from the UIViewBase.
	/// </summary>
	public class ViewObj {
		/// <summary>
		/// 预制体。
		/// </summary>
		public GameObject Part_BattleSpellSelect;

		/// <summary>
		/// 已选战技item的容器。
		/// </summary>
		public Transform RootSelectItem;

		/// <summary>
		/// 可选的战技item的容器。
		/// </summary>
		public Transform RootWaitSelectItem;

		/// <summary>
		/// “可选的战技”标题。
		/// </summary>
		public Text WaitSelectTitleText;

		/// <summary>
		/// “已选的战技”标题。
		/// </summary>
		public Text SelectedTitleText;

		/// <summary>
		/// 退出按钮。
		/// </summary>
		public TextButton TBtnExit;

		/// <summary>
		/// 界面标题文本。
		/// </summary>
		public Text TitleText;
		public Transform BgRoot;
		public Transform WaitSelectRoot;

		/// <summary>
		/// 预设首回合技能按钮
		/// </summary>
		public Button BtnPrepareStart;

		/// <summary>
		/// 预设后续回合技能按钮
		/// </summary>
		public Button BtnPrepareNext;

		/// <summary>
		/// 没有相应上一栏“可选技能”的显示。
		/// </summary>
		public Text NoPrepare0;

		/// <summary>
		/// 没有相应下一栏“已选技能”的显示。
		/// </summary>
		public Text NoPrepare1;

		/// <summary>
		/// 取消按钮。
		/// </summary>
		public TextButton TBtnCancel;

		/// <summary>
		/// 确认按钮。
		/// </summary>
		public TextButton TBtnOk;
		public ViewObj(UIViewBase view) {
			if (this.Part_BattleSpellSelect != null) {
				return;
			}
			// Each string must match a name registered on the view.
			this.Part_BattleSpellSelect = view.GetCommon<GameObject>("Part_BattleSpellSelect");
			this.RootSelectItem = view.GetCommon<Transform>("RootSelectItem");
			this.RootWaitSelectItem = view.GetCommon<Transform>("RootWaitSelectItem");
			this.WaitSelectTitleText = view.GetCommon<Text>("WaitSelectTitleText");
			this.SelectedTitleText = view.GetCommon<Text>("SelectedTitleText");
			this.TBtnExit = view.GetCommon<TextButton>("TBtnExit");
			this.TitleText = view.GetCommon<Text>("TitleText");
			this.BgRoot = view.GetCommon<Transform>("BgRoot");
			this.WaitSelectRoot = view.GetCommon<Transform>("WaitSelectRoot");
			this.BtnPrepareStart = view.GetCommon<Button>("BtnPrepareStart");
			this.BtnPrepareNext = view.GetCommon<Button>("BtnPrepareNext");
			this.NoPrepare0 = view.GetCommon<Text>("NoPrepare0");
			this.NoPrepare1 = view.GetCommon<Text>("NoPrepare1");
			this.TBtnCancel = view.GetCommon<TextButton>("TBtnCancel");
			this.TBtnOk = view.GetCommon<TextButton>("TBtnOk");
		}
	}

	/// <summary>
	/// One spell slot. Init looks up BtnBg and TextName only while they are null, so calling Init
	/// again keeps the existing references.
	/// </summary>
	public class SpellItemObj : SmallViewObj {
		public Button BtnBg;
		public Text TextName;

		public override void Init(UIViewBase view) {
			base.Init(view);
			if (this.BtnBg == null) {
				this.BtnBg = view.GetCommon<Button>("BtnBg");
			}
			if (this.TextName == null) {
				this.TextName = view.GetCommon<Text>("TextName");
			}
		}
	}

	/// <summary>
	/// Keeps the picked spell together with its upper-list index, so un-equipping can restore that
	/// item.
	/// </summary>
	private class SelectSpellItem { //单个选择技能栏的Item
		public Spell MySpell; //技能描述
		public int OriginIndex; //可选技能列表中技能，索引号
	}
}
