/*
 * Drives the main formation screen, filling its panels from the player's formation data held by
 * PlayerPrefsBridge.Instance.FormatAccessor. OpenWindow builds the view references once, opens the
 * window and calls Init, which refreshes four panels in turn: attribute bonuses, rune slot rows,
 * ally names and the level-up state. Its buttons open the ally, formation soul, rune and level-up
 * windows. Init is also registered as the handler for SnapshotFormatAssem snapshots, so the screen
 * redraws whenever that data changes, and CloseWindow removes the handler again. For the rune
 * button, when the rune inventory is not loaded yet, a pull request is sent and the rune window
 * opens only when the reply arrives.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Window_Format : WindowBase
{
    // 阵型主界面
    private ViewObj mViewObj;
    private AttrViewObj mAttrViewObj;
    /// <summary>
    /// Pooled rune rows, one per rune type present in RuneDic, in the order of mRunePos.
    /// </summary>
    private List<RuneEquipObj> mRuneEquipList;//符文ID队列，用来做显示和具体操作。  
    /// <summary>
    /// Rune type whose button was last clicked, kept so the network reply handler knows which type
    /// to open.
    /// </summary>
    private Rune.RuneSubType mRuneSubType;
    /// <summary>
    /// Fixed display order of rune rows: Red, Yellow, Blue, Big. InitRuneAssem walks this array and
    /// skips any type missing from RuneDic.
    /// </summary>
    private Rune.RuneSubType[] mRunePos = new Rune.RuneSubType[] { Rune.RuneSubType.Red, Rune.RuneSubType.Yellow, Rune.RuneSubType.Blue, Rune.RuneSubType.Big };

    public void OpenWindow()
    {
        // The view references are looked up only on the first open and reused after that.
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }
        // 组装界面初始化
        OpenWin();
        Init();

        UIExtend.SetOnAduioClick(mViewObj.BtnFormat, BtnEvt_AssemChild);
        UIExtend.SetOnAduioClick(mViewObj.BtnFormatSoul, BtnEvt_FormatSoul);
        UIExtend.SetOnAduioClick(mViewObj.BtnQA, delegate ()
        {
            UIRootMgr.Instance.Introduce.ShowIntroduce("desc_formation");
        });
        // From here on, any SnapshotFormatAssem snapshot re-runs the whole Init. CloseWindow
        // removes the same delegate, so the closed window stops redrawing.
        PlayerPrefsBridge.Instance.RegisterSnapShotHandler(PrefsSnapShotEventType.SnapshotFormatAssem, Init);
    }


    /// <summary>
    /// 初始化详细信息
    /// </summary>
    private void Init()
    {
        InitAttrAddtion();
        InitRuneAssem();
        InitAssemChild();
        InitFormatLevel();
    }

    private void InitFormatLevel()
    {
        // Looks up the configured formation for the player's current FormatId. If it is not found,
        // the level panel is left as it was.
        Formation curFormat = Formation.FormationFetcher.GetFormationByCopy(PlayerPrefsBridge.Instance.FormatAccessor.FormatId);
        if (curFormat == null)
        {
            return;
        }
        mViewObj.TextLevel.text = curFormat.Name;

        // There are three states. When Next is 0 there is no higher formation, so the screen shows
        // the maximum-level text and hides the button. When the required level is at or below the
        // player's level, the button is shown. Otherwise the hint names the required state, for
        // example Level 30 against player level 25 shows GetStateName(30) followed by "可升级".
        if (curFormat.Next == 0)
        {
            mViewObj.TextLevelLimit.gameObject.SetActive(true);
            mViewObj.TextLevelLimit.text = "已达到最大等级";
            mViewObj.BtnLevelUp.gameObject.SetActive(false);
        }else if (curFormat.Level <= PlayerPrefsBridge.Instance.PlayerData.Level)
        {
            mViewObj.TextLevelLimit.gameObject.SetActive(false);
            mViewObj.BtnLevelUp.gameObject.SetActive(true);
            // The click handler is bound again on each refresh that reaches this branch.
            UIExtend.SetOnAduioClick(mViewObj.BtnLevelUp, BtnEvt_FormatLevelUp);
        }
        else
        {
            mViewObj.TextLevelLimit.gameObject.SetActive(true);
            mViewObj.TextLevelLimit.text = string.Format("{0}可升级", HeroLevelUp.GetStateName(curFormat.Level));
            mViewObj.BtnLevelUp.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 阵型属性加成
    /// </summary>
    private void InitAttrAddtion()
    {
        if (mAttrViewObj == null)
        {
            // Built lazily from the Addition child object's UIViewBase.
            mAttrViewObj = new AttrViewObj(mViewObj.Addition.GetComponent<UIViewBase>());
        }

        var formatAccessor = PlayerPrefsBridge.Instance.FormatAccessor;
        // Bonus values keyed by PromType. Any type missing from the dictionary is shown as 0.
        var curAttrAddtion = formatAccessor.GetFormatPromAddtion();

        mAttrViewObj.TextAttr00.text = string.Format("{0}: {1}", TUtility.TryGetAttrTypeStr(PromType.Str), curAttrAddtion.ContainsKey(PromType.Str) ? curAttrAddtion[PromType.Str] : 0);
        mAttrViewObj.TextAttr01.text = string.Format("{0}: {1}", TUtility.TryGetAttrTypeStr(PromType.Con), curAttrAddtion.ContainsKey(PromType.Con) ? curAttrAddtion[PromType.Con] : 0);
        // This label uses a literal caption and shows only the DefPhysical value.
        mAttrViewObj.TextAttr02.text = string.Format("{0}: {1}", "双防", curAttrAddtion.ContainsKey(PromType.DefPhysical) ? curAttrAddtion[PromType.DefPhysical] : 0);
        mAttrViewObj.TextAttr03.text = string.Format("{0}: {1}", TUtility.TryGetAttrTypeStr(PromType.Attack), curAttrAddtion.ContainsKey(PromType.Attack) ? curAttrAddtion[PromType.Attack] : 0);

        mAttrViewObj.TextAttr04.text = string.Format("{0}: {1}", TUtility.TryGetAttrTypeStr(PromType.Mana), curAttrAddtion.ContainsKey(PromType.Mana) ? curAttrAddtion[PromType.Mana] : 0);
        mAttrViewObj.TextAttr05.text = string.Format("{0}: {1}", TUtility.TryGetAttrTypeStr(PromType.Vit), curAttrAddtion.ContainsKey(PromType.Vit) ? curAttrAddtion[PromType.Vit] : 0);
        mAttrViewObj.TextAttr06.text = string.Format("{0}: {1}", TUtility.TryGetAttrTypeStr(PromType.Hp), curAttrAddtion.ContainsKey(PromType.Hp) ? curAttrAddtion[PromType.Hp] : 0);
        mAttrViewObj.TextAttr07.text = string.Format("{0}: {1}", TUtility.TryGetAttrTypeStr(PromType.Mind), curAttrAddtion.ContainsKey(PromType.Mind) ? curAttrAddtion[PromType.Mind] : 0);


        // In this second column each value goes through TUtility.TryGetValOfAttr for display,
        // while the first column shows raw numbers.
        mAttrViewObj.TextAttr10.text = string.Format("{0}: {1}", TUtility.TryGetAttrTypeStr(PromType.Hit), TUtility.TryGetValOfAttr(PromType.Hit, curAttrAddtion.ContainsKey(PromType.Hit) ? curAttrAddtion[PromType.Hit] : 0));
        mAttrViewObj.TextAttr11.text = string.Format("{0}: {1}", TUtility.TryGetAttrTypeStr(PromType.Crit), TUtility.TryGetValOfAttr(PromType.Crit, curAttrAddtion.ContainsKey(PromType.Crit) ? curAttrAddtion[PromType.Crit] : 0));
        mAttrViewObj.TextAttr12.text = string.Format("{0}: {1}", TUtility.TryGetAttrTypeStr(PromType.Broken), TUtility.TryGetValOfAttr(PromType.Broken, curAttrAddtion.ContainsKey(PromType.Broken) ? curAttrAddtion[PromType.Broken] : 0));
        mAttrViewObj.TextAttr13.text = string.Format("{0}: {1}", TUtility.TryGetAttrTypeStr(PromType.DmgInc), TUtility.TryGetValOfAttr(PromType.DmgInc, curAttrAddtion.ContainsKey(PromType.DmgInc) ? curAttrAddtion[PromType.DmgInc] : 0));

        mAttrViewObj.TextAttr14.text = string.Format("{0}: {1}", TUtility.TryGetAttrTypeStr(PromType.Dodge), TUtility.TryGetValOfAttr(PromType.Dodge, curAttrAddtion.ContainsKey(PromType.Dodge) ? curAttrAddtion[PromType.Dodge] : 0));
        mAttrViewObj.TextAttr15.text = string.Format("{0}: {1}", TUtility.TryGetAttrTypeStr(PromType.Resilience), TUtility.TryGetValOfAttr(PromType.Resilience, curAttrAddtion.ContainsKey(PromType.Resilience) ? curAttrAddtion[PromType.Resilience] : 0));
        mAttrViewObj.TextAttr16.text = string.Format("{0}: {1}", TUtility.TryGetAttrTypeStr(PromType.Block), TUtility.TryGetValOfAttr(PromType.Block, curAttrAddtion.ContainsKey(PromType.Block) ? curAttrAddtion[PromType.Block] : 0));
        mAttrViewObj.TextAttr17.text = string.Format("{0}: {1}", TUtility.TryGetAttrTypeStr(PromType.DmgDec), TUtility.TryGetValOfAttr(PromType.DmgDec, curAttrAddtion.ContainsKey(PromType.DmgDec) ? curAttrAddtion[PromType.DmgDec] : 0));
    }

    private void InitRuneAssem()
    {
        //初始化符文ID队列。
        var runeDic = PlayerPrefsBridge.Instance.FormatAccessor.RuneDic;
        Formation curFormat = Formation.FormationFetcher.GetFormationByCopy(PlayerPrefsBridge.Instance.FormatAccessor.FormatId);
        if (mRuneEquipList == null)
        {
            mRuneEquipList = new List<RuneEquipObj>();
        }
        // The pool is sized to runeDic.Count, and index only advances for types that are present,
        // so rows and types stay matched. For example, if RuneDic holds only Red and Big, two rows
        // are made: row 0 is Red and row 1 is Big.
        mRuneEquipList = TAppUtility.Instance.AddViewInstantiate(mRuneEquipList, mViewObj.Part_ItemRuneEquip, mViewObj.RootRune, runeDic.Count,true);

        int index = 0;
        for (int i = 0; i < mRunePos.Length; i++)
        {
            if (!runeDic.ContainsKey(mRunePos[i]))
            {
                continue;
            }
            if (mRunePos[i] == Rune.RuneSubType.Big)
            {
                // Big runes use the formation's RuneLarge slot count and the others use RuneSmall.
                // The equipped count is the number of entries stored under that type.
                mRuneEquipList[index].InitItem(mRunePos[i], GameConstUtils.max_assem_rune, curFormat.RuneLarge, runeDic[mRunePos[i]].Count);
            }
            else
            {
                mRuneEquipList[index].InitItem(mRunePos[i], GameConstUtils.max_assem_rune, curFormat.RuneSmall, runeDic[mRunePos[i]].Count);
            }

            // The type is copied into a local so each click closure keeps its own value. A
            // for-loop variable is shared across iterations, so mRunePos[i] read later inside the
            // closure would use the final i.
            var type = mRunePos[i];
            UIExtend.SetOnAduioClick(mRuneEquipList[index].BtnChange, delegate ()
            {
                BtnEvt_AssemRune(type);
            });
            index++;
        }
    }

    private void InitAssemChild()
    {
        var childList = PlayerPrefsBridge.Instance.FormatAccessor.ChildList;
        Child childCopy;
        Formation curFormat = Formation.FormationFetcher.GetFormationByCopy(PlayerPrefsBridge.Instance.FormatAccessor.FormatId);
        // Fills all ten ally labels. Occupied slots show the ally name in gold, open empty slots
        // show white "暂未添加", and slots beyond PartnerSlot show "暂未开放" in the disabled colour. For
        // example, 2 allies with PartnerSlot 4 gives names in 0–1, empty in 2–3 and locked in 4–9.
        for (int i = 0, size = mViewObj.TextChildList.Count; i < size; i++)
        {
            if (i < childList.Count)
            {
                childCopy = Child.ChildFetcher.GetChildByCopy(childList[i]);
                // If the ally has no config entry, the slot shows an empty name but still uses the
                // occupied colour.
                mViewObj.TextChildList[i].text = childCopy != null ? childCopy.Name : string.Empty;
                mViewObj.TextChildList[i].color = new Color(206 / 255.0f, 183 / 255.0f, 52 / 255.0f);
            }
            else if (i < curFormat.PartnerSlot)
            {
                mViewObj.TextChildList[i].text = "暂未添加";
                mViewObj.TextChildList[i].color = Color.white;
            }
            else
            {
                mViewObj.TextChildList[i].text = "暂未开放";
                mViewObj.TextChildList[i].color = TUtility.Color_Btn_Disable;
            }
        }
    }

    private void BtnEvt_AssemChild()
    {
        UIRootMgr.Instance.OpenWindow<Window_AssemChild>(WinName.Window_AssemChild, CloseUIEvent.None).OpenWindow();
    }

    private void BtnEvt_FormatSoul()
    {
        UIRootMgr.Instance.OpenWindow<Window_FormationSoul>(WinName.Window_FormationSoul, CloseUIEvent.None).OpenWindow();
    }    

    private void BtnEvt_AssemRune(Rune.RuneSubType type)
    {
        // Stored because S2C_PullInfo receives only the reply stream and must reopen the window
        // for this type.
        mRuneSubType = type;
        // 需要请求数据
        if (PlayerPrefsBridge.Instance.IsRuneInventoryInit)
        {
            UIRootMgr.Instance.OpenWindow<Window_AssemRune>(WinName.Window_AssemRune, CloseUIEvent.None).OpenWindow(type);
        }
        else
        {
            // Loading state stays on until S2C_PullInfo clears it.
            UIRootMgr.Instance.IsLoading = true;
            GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, S2C_PullInfo);
            GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_PullInfo(PullInfoType.RuneInventory, 0));
        }
    }

    private void S2C_PullInfo(System.IO.BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        // Unregistering first means a later PullInfo reply does not reopen the rune window.
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.PullInfo, null);
        var msg = MessageBridge.Instance.S2C_PullInfo(ios);
        UIRootMgr.Instance.OpenWindow<Window_AssemRune>(WinName.Window_AssemRune, CloseUIEvent.None).OpenWindow(mRuneSubType);
    }

    private void BtnEvt_FormatLevelUp()
    {
        UIRootMgr.Instance.OpenWindow<Window_FormatLevelUp>(WinName.Window_FormatLevelUp, CloseUIEvent.None).OpenWindow();
    }

    public override void CloseWindow(CloseActionType actionType = CloseActionType.None)
    {
        base.CloseWindow(actionType);
        // Pairs with the snapshot registration made in OpenWindow.
        PlayerPrefsBridge.Instance.RemoveSnapShotHandler(PrefsSnapShotEventType.SnapshotFormatAssem, Init);
    }

    /// <summary>
    /// Caches child components fetched by name from the window's UIViewBase.
    /// </summary>
    public class ViewObj
    {
        public GameObject Part_ItemRuneEquip;
        public Transform RootRune;

        public Text TextLevel;
        public Button BtnLevelUp;
        public GameObject Addition;

        public Button BtnFormat;
        public Button BtnFormatSoul;

        public Text TextChild0;
        public Text TextChild1;
        public Text TextChild2;
        public Text TextChild3;
        public Text TextChild4;
        public Text TextChild5;
        public Text TextChild6;
        public Text TextChild7;
        public Text TextChild8;
        public Text TextChild9;

        public Text TextBtnLevelUp;
        public Text TextLevelLimit;

        public Button BtnQA;

        /// <summary>
        /// The ten ally labels in slot order, so InitAssemChild can index them by slot number.
        /// </summary>
        public List<Text> TextChildList;

        public ViewObj(UIViewBase view)
        {
            Part_ItemRuneEquip = view.GetCommon<GameObject>("Part_ItemRuneEquip");
            RootRune = view.GetCommon<Transform>("RootRune");

            TextLevel = view.GetCommon<Text>("TextLevel");
            BtnLevelUp = view.GetCommon<Button>("BtnLevelUp");
            Addition = view.GetCommon<GameObject>("Addition");

            BtnFormat = view.GetCommon<Button>("BtnFormat");
            BtnFormatSoul = view.GetCommon<Button>("BtnFormatSoul");

            TextChild0 = view.GetCommon<Text>("TextChild0");
            TextChild1 = view.GetCommon<Text>("TextChild1");
            TextChild2 = view.GetCommon<Text>("TextChild2");
            TextChild3 = view.GetCommon<Text>("TextChild3");
            TextChild4 = view.GetCommon<Text>("TextChild4");
            TextChild5 = view.GetCommon<Text>("TextChild5");
            TextChild6 = view.GetCommon<Text>("TextChild6");
            TextChild7 = view.GetCommon<Text>("TextChild7");
            TextChild8 = view.GetCommon<Text>("TextChild8");
            TextChild9 = view.GetCommon<Text>("TextChild9");

            TextBtnLevelUp = view.GetCommon<Text>("TextBtnLevelUp");
            TextLevelLimit = view.GetCommon<Text>("TextLevelLimit");

            BtnQA = view.GetCommon<Button>("BtnQA");

            TextChildList = new List<Text>();
            TextChildList.Add(TextChild0);
            TextChildList.Add(TextChild1);
            TextChildList.Add(TextChild2);
            TextChildList.Add(TextChild3);
            TextChildList.Add(TextChild4);
            TextChildList.Add(TextChild5);
            TextChildList.Add(TextChild6);
            TextChildList.Add(TextChild7);
            TextChildList.Add(TextChild8);
            TextChildList.Add(TextChild9);
        }
    }

    /// <summary>
    /// Labels 00–07 hold the raw first column and 10–17 the second column, which is formatted by
    /// TryGetValOfAttr.
    /// </summary>
    public class AttrViewObj
    {
        public Text TextAttr00;
        public Text TextAttr01;
        public Text TextAttr02; //双防
        public Text TextAttr03;
        public Text TextAttr04;
        public Text TextAttr05;
        public Text TextAttr06;
        public Text TextAttr07;


        public Text TextAttr10;
        public Text TextAttr11;
        public Text TextAttr12;
        public Text TextAttr13;
        public Text TextAttr14;
        public Text TextAttr15;
        public Text TextAttr16;
        public Text TextAttr17;
        
        public AttrViewObj(UIViewBase view)
        {
            TextAttr00 = view.GetCommon<Text>("TextAttr00");
            TextAttr01 = view.GetCommon<Text>("TextAttr01");
            TextAttr02 = view.GetCommon<Text>("TextAttr02");
            TextAttr03 = view.GetCommon<Text>("TextAttr03");
            TextAttr04 = view.GetCommon<Text>("TextAttr04");
            TextAttr05 = view.GetCommon<Text>("TextAttr05");
            TextAttr06 = view.GetCommon<Text>("TextAttr06");
            TextAttr07 = view.GetCommon<Text>("TextAttr07");
            TextAttr10 = view.GetCommon<Text>("TextAttr10");
            TextAttr11 = view.GetCommon<Text>("TextAttr11");
            TextAttr12 = view.GetCommon<Text>("TextAttr12");
            TextAttr13 = view.GetCommon<Text>("TextAttr13");
            TextAttr14 = view.GetCommon<Text>("TextAttr14");
            TextAttr15 = view.GetCommon<Text>("TextAttr15");
            TextAttr16 = view.GetCommon<Text>("TextAttr16");
            TextAttr17 = view.GetCommon<Text>("TextAttr17");
        }
    }

    /// <summary>
    /// One rune row: a type caption, a change button and a progress bar.
    /// </summary>
    public class RuneEquipObj : SmallViewObj
    {
        public Text TextType;
        public Button BtnChange;
        public ProgressScrollFilled ProScroll;

        public override void Init(UIViewBase view)
        {
            // Returns early once a view is bound, so a reused pooled row does not look up its
            // children again.
            if (View != null) { return; }
            base.Init(view);
          
            TextType = view.GetCommon<Text>("TextType");
            BtnChange = view.GetCommon<Button>("BtnChange");
            ProScroll = view.GetCommon<ProgressScrollFilled>("ProScroll");
        }  

        /// <summary>
        /// The bar fill is curNum/maxNum and the text is "equipNum/curNum". For example, maxNum 6,
        /// curNum 3 and equipNum 2 give a half-filled bar with "2/3". The number text is hidden
        /// when curNum is 0.
        /// </summary>
        public void InitItem(Rune.RuneSubType type,int maxNum,int curNum, int equipNum)
        {
            switch (type)
            {
                case Rune.RuneSubType.Big:
                    TextType.text = "大型符文";
                    break;
                case Rune.RuneSubType.Blue:
                    TextType.text = "蓝色符文";
                    break;
                case Rune.RuneSubType.Red:
                    TextType.text = "红色符文";
                    break;
                case Rune.RuneSubType.Yellow:
                    TextType.text = "黄色符文";
                    break;
            }
            ProScroll.Fresh((float)curNum / (float)maxNum, string.Format("{0}/{1}", equipNum, curNum),string.Empty);
            ProScroll.m_NumText.gameObject.SetActive(curNum > 0);
        }
    }
}
