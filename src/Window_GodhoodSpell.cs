/*
 * Runs the godhood spell setup window: a description page, then a page where the player picks six
 * round spells in order and saves them to the server. Init shows the description and binds the
 * prepare, cancel and ok buttons. The prepare button switches pages and builds six candidate slots
 * from a copy of the player's spell bar, plus six empty selected slots. Clicking a candidate
 * appends it to mSelectSpellList and greys it out, clicking a selected slot removes it and
 * restores its candidate, and every change redraws the selected row. Saving needs six picks and a
 * confirmation, then sends a request whose reply handler closes the window.
 */
using System;
using System.IO;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


/// <summary>
///  神格技能设置主界面
/// </summary>
public class Window_GodhoodSpell : WindowBase
{
    #region 视图控件变量 + 私有-静态变量
    /// <summary>
    /// Slot count for both rows and the number of picks that saving requires.
    /// </summary>
    private static int MaxSpellBarNum = 6;
    /// <summary>
    /// Candidate spells by slot; BtnEvt_HandItemClick reads it by candidate index.
    /// </summary>
    private Spell[] mWaitSeletSpellList;

    private ViewObj mViewObj;

    private List<SpellItemObj> mWaitObjList = new List<SpellItemObj>();
    private List<SpellItemObj> mSelectedObjList = new List<SpellItemObj>();
    /// <summary>
    /// Picked spells in click order; position i is the spell for round i + 1.
    /// </summary>
    private List<SelectSpellItem> mSelectSpellList = new List<SelectSpellItem>();
    #endregion

    public Window_GodhoodSpell() : base()
    {

    }

    public void OpenWindow()
    {
        if (mViewObj == null)
            mViewObj = new ViewObj(mViewBase);

        OpenWin();
        Init();
    }

    /// <summary>
    /// 初始化界面UI元素和界面控件交互
    /// </summary>
    private void Init()
    {
        // Every opening starts on the description page; the spell page is built only when the
        // prepare button is pressed.
        mViewObj.RootDesc.SetActive(true);
        mViewObj.RootSpell.SetActive(false);

        mViewObj.TextTitle.text = LobbyDialogue.GetDescStr("desc_godhood");
        UIExtend.SetOnAduioClick(mViewObj.BtnPrepare, BtnEvt_OpenSpellPanel);
        UIExtend.SetOnAduioClick(mViewObj.BtnCancel, () => { CloseWindow(CloseActionType.None); });
        UIExtend.SetOnAduioClick(mViewObj.BtnOk, () =>
        {
            // 保存数据
            SavePlayerData();
        });
    }

    /// <summary>
    /// UI按钮事件：打开编辑页面
    /// </summary>
    private void BtnEvt_OpenSpellPanel()
    {
        mViewObj.RootDesc.SetActive(false);
        mViewObj.RootSpell.SetActive(true);
        InitSpellPanel();
    }

    private void InitSpellPanel()
    {
        GamePlayer player = PlayerPrefsBridge.Instance.PlayerData;

        mWaitObjList = TAppUtility.Instance.AddViewInstantiate(mWaitObjList, mViewObj.Part_BattleSpellSelect, mViewObj.RootWaitSelectItem, MaxSpellBarNum, true);
        // 加载可选的技能栏
        int[] playerSpellPos = (int[])player.SpellList.Clone();
        int[] godSpellPos = PlayerPrefsBridge.Instance.GodhoodAccessor.GodhoodPrepareSpells;

        // 去掉最后一个物攻技能
        playerSpellPos[5] = -1;

        mWaitSeletSpellList = GetSpellList(playerSpellPos);
        FreshItem(mWaitSeletSpellList, mWaitObjList);

        // 加载已选上的技能栏
        mSelectedObjList = TAppUtility.Instance.AddViewInstantiate(mSelectedObjList, mViewObj.Part_BattleSpellSelect, mViewObj.RootSelectItem, MaxSpellBarNum, true);
        // The selection starts empty each time the spell page opens, so FreshSelectSpellItem shows
        // six empty round slots.
        mSelectSpellList = new List<SelectSpellItem>();
        FreshSelectSpellItem(mSelectSpellList);
    }
    /// <summary>
    /// 待选技能去按钮触发方法
    /// </summary>
    private void BtnEvt_HandItemClick(int index, bool isEquip)
    {
        // 回合技能按钮，点击是添加待回合技能
        if (isEquip)
        {
            // With isEquip true, index is a candidate slot: the pick stores it as OriginIndex, and
            // the candidate button is disabled and greyed so it cannot be picked twice.
            SelectSpellItem spellItem = new SelectSpellItem();
            spellItem.MySpell = mWaitSeletSpellList[index];
            spellItem.OriginIndex = index;
            mSelectSpellList.Add(spellItem);

            mWaitObjList[index].BtnBg.enabled = false;
            mWaitObjList[index].BtnBg.image.color = Color.gray;
        }
        else // 待回合技能按钮，点击是取消待回合技能
        {
            // With isEquip false, index is a position in the selected list: its candidate is
            // re-enabled and the pick is removed, which shifts every later pick down one place.
            mWaitObjList[mSelectSpellList[index].OriginIndex].BtnBg.enabled = true;
            mWaitObjList[mSelectSpellList[index].OriginIndex].BtnBg.image.color = Color.white;

            mSelectSpellList.RemoveAt(index);
        }

        // Redrawing rebinds every selected slot so that its click index matches the shifted list.
        FreshSelectSpellItem(mSelectSpellList);
    }

    private void FreshSelectSpellItem(List<SelectSpellItem> spellList)
    {
        if (mSelectedObjList == null)
            mSelectedObjList = new List<SpellItemObj>();

        mSelectedObjList = TAppUtility.Instance.AddViewInstantiate(mSelectedObjList, mViewObj.Part_BattleSpellSelect, mViewObj.RootSelectItem, MaxSpellBarNum, true);
        // Slots below the pick count show the spell name and remove that pick on click; the rest
        // are made non-interactable, labelled with their round number, and have their click
        // handler cleared.
        for (int i = 0; i < MaxSpellBarNum; i++)
        {
            if (i < spellList.Count)
            {
                mSelectedObjList[i].BtnBg.enabled = true;
                mSelectedObjList[i].BtnBg.interactable = true;
                mSelectedObjList[i].BtnBg.image.color = Color.white;
                mSelectedObjList[i].TextName.text = spellList[i].MySpell.Name;

                // Local copy so each lambda keeps its own slot index.
                var tempIndex = i;
                UIExtend.SetOnClick(mSelectedObjList[i].BtnBg, () =>
                {
                    BtnEvt_HandItemClick(tempIndex, false);
                });
            }
            else
            {
                mSelectedObjList[i].BtnBg.interactable = false;
                mSelectedObjList[i].TextName.text = string.Format("第{0}回合技能", i + 1);
                UIExtend.SetOnClick(mSelectedObjList[i].BtnBg, null);
            }
        }
    }

    /// <summary>
    /// 刷新项内容
    /// </summary>
    private void FreshItem(Spell[] spellList, List<SpellItemObj> spellObjList)
    {
        for (int i = 0; i < spellList.Length; i++)
        {
            // 数据源
            spellObjList[i].TextName.text = spellList[i].Name;
            // 点击事件
            var tempIndex = i;
            UIExtend.SetOnClick(spellObjList[i].BtnBg, () =>
            {
                BtnEvt_HandItemClick(tempIndex, true);
            });

            //初始化显示（要重新设置，因为下标复用，所以要重置显示状态）
            spellObjList[i].BtnBg.enabled = true;
            // State is reset here because the slot objects are reused, so candidates greyed during
            // an earlier opening become clickable again.
            spellObjList[i].BtnBg.interactable = true;
            spellObjList[i].BtnBg.image.color = Color.white;
        }
    }

    /// <summary>
    /// 获取带有技能名称的技能列表
    /// </summary>
    /// <param name="prepareSpellPosList"></param>
    /// <returns></returns>
    private Spell[] GetSpellList(int[] prepareSpellPosList)
    {
        // Always six entries. A position above 0 is looked up in the inventory, while 0 or below,
        // or a missing entry, gets a placeholder chosen by the slot index rather than the stored
        // value: slot 5, blanked to -1, gets id_idle_spell, and an empty slot 1 gets
        // id_normal_attack_spell.
        Spell[] spellList = new Spell[MaxSpellBarNum];
        for (int i = 0; i < spellList.Length; i++)
        {
            if (prepareSpellPosList.Length > i)
            {
                if (prepareSpellPosList[i] > 0)
                {
                    Spell s = PlayerPrefsBridge.Instance.GetSpellByPosInInventory(prepareSpellPosList[i]);
                    spellList[i] = s;
                }
                else
                {
                    spellList[i] = Spell.SpellFetcher.GetSpellByCopy(GetNullNameByIndex(i));
                }
            }
            else
            {
                spellList[i] = Spell.SpellFetcher.GetSpellByCopy(GetNullNameByIndex(i));
                TDebug.LogErrorFormat("prepareSpellPosList长度错误{0}", prepareSpellPosList.Length);
            }
        }
        return spellList;
    }

    /// <summary>
    /// 获取空技能ID
    /// </summary>
    /// <param name="_index"></param>
    /// <returns></returns>
    private int GetNullNameByIndex(int _index)
    {
        // -1 gives the idle spell, while -2 and any other negative value give normal attack;
        // indices 0 to 2 give normal attack, and 3 and above give idle.
        if (_index < 0)
        {
            if (_index == -1)            // 角色的-1下标
                return GameConstUtils.id_idle_spell;
            else if (_index == -2)       // 敌人的-2下标
                return GameConstUtils.id_normal_attack_spell;
        }
        else
        {
            if (_index <= 2)             // 默认的前3个技能始终都是普通攻击,并且默认技能不能卖
                return GameConstUtils.id_normal_attack_spell;
            else
                return GameConstUtils.id_idle_spell;
        }
        return GameConstUtils.id_normal_attack_spell;
    }

    /// <summary>
    /// 获取已选技能位置列表
    /// </summary>
    /// <returns>The select spell position.</returns>
    /// <param name="spells">Spells.</param>
    private int[] getSelectSpellPos(List<SelectSpellItem> spells)
    {
        // Turns picks back into stored positions: idle becomes -1, normal attack becomes -2, and
        // any other spell becomes its inventory index from GetSpellIndexOf; the array has one
        // entry per pick.
        int[] list = new int[spells.Count];
        for (int i = 0; i < spells.Count; i++)
        {
            if (spells[i].MySpell.Idx == GameConstUtils.id_idle_spell)
            {
                list[i] = -1;
            }
            else if (spells[i].MySpell.Idx == GameConstUtils.id_normal_attack_spell)
            {
                list[i] = -2;
            }
            else
            {
                list[i] = PlayerPrefsBridge.Instance.GetSpellIndexOf(spells[i].MySpell.Idx);
            }
        }
        return list;
    }
    /// <summary>
    /// 保存玩家数据
    /// </summary>
    private void SavePlayerData()
    {
        int[] spellPosArry = getSelectSpellPos(mSelectSpellList);
        // With fewer than six picks a message is shown and nothing is saved; otherwise the save
        // waits for the player to confirm.
        if (spellPosArry.Length < 6)
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("请先设置完预设技能", Color.black);
            return;
        }
        UIRootMgr.Instance.MessageBox.ShowInfo_HaveCancel(LobbyDialogue.GetDescStr("tips_godhood_save"), () => { CallBack_SaveData(spellPosArry); });
    }

    private void CallBack_SaveData(int[] spellPosArry)
    {
        UIRootMgr.Instance.IsLoading = true;

        // The reply handler is registered before the request is sent, and the loading flag stays
        // on until that reply arrives.
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.SavePlayerCopyData, S2C_SavePlayerCopyData);
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_SavePlayerCopyData(spellPosArry));
    }

    private void S2C_SavePlayerCopyData(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        // Unregisters itself so later replies with this code are not routed here, then closes the
        // window.
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.SavePlayerCopyData, null);

        CloseWindow(CloseActionType.None);
    }


    //-------------------- 视图引用类 --------------------//
    public class ViewObj
    {
        public GameObject Part_BattleSpellSelect;
        public GameObject RootDesc;
        public Text TextTitle;
        public TextButton BtnPrepare;

        public GameObject RootSpell;
        public Transform RootWaitSelectItem;
        public Transform RootSelectItem;
        public Button BtnCancel;
        public Button BtnOk;

        public ViewObj(UIViewBase view)
        {
            if (Part_BattleSpellSelect != null)
                return;

            Part_BattleSpellSelect = view.GetCommon<GameObject>("Part_BattleSpellSelect");
            RootDesc = view.GetCommon<GameObject>("RootDesc");
            TextTitle = view.GetCommon<Text>("TextTitle");
            BtnPrepare = view.GetCommon<TextButton>("BtnPrepare");

            RootSpell = view.GetCommon<GameObject>("RootSpell");
            RootWaitSelectItem = view.GetCommon<Transform>("RootWaitSelectItem");
            RootSelectItem = view.GetCommon<Transform>("RootSelectItem");
            BtnCancel = view.GetCommon<Button>("BtnCancel");
            BtnOk = view.GetCommon<Button>("BtnOk");
        }
    }

    public class SpellItemObj : SmallViewObj
    {
        public Button BtnBg;
        public Text TextName;

        public override void Init(UIViewBase view)
        {
            base.Init(view);

            // Looked up only when unset, so calling Init again on a reused item keeps its
            // references.
            if (BtnBg == null)
                BtnBg = view.GetCommon<Button>("BtnBg");
            if (TextName == null)
                TextName = view.GetCommon<Text>("TextName");
        }
    }

    /// <summary>
    /// 已选技能类
    /// </summary>
    private class SelectSpellItem
    {
        /// <summary>
        /// The picked spell; getSelectSpellPos maps its Idx back to a stored position, and
        /// OriginIndex lets a removal re-enable the right candidate.
        /// </summary>
        public Spell MySpell;
        // 原始数据中的下标
        public int OriginIndex;
    }
}
