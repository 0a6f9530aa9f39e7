/*
 * Shows the techniques offered by one SpellObtain record that the player has not yet learned, with
 * a detail panel for the selected one, and asks the server to learn it. OpenWindow builds the
 * cached view and calls Init, which binds the buttons and calls FreshItem. FreshItem rebuilds the
 * rows and auto-selects the first, which runs BtnEvt_SpellDetail and then FreshSpellDetail. Every
 * step re-fetches the record through mCurSpellObtainId and shares mCurSelectedSpell. BtnEvt_Obtain
 * registers the reply handler just before sending, and S2C_SpellObtain runs FreshItem again so the
 * learned technique drops out of the list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Window_ObtainSpell : WindowBase
{
    /// <summary>
    /// Cached control lookups, built once: from mViewBase in OpenWindow, or from this object's
    /// UIViewBase if Init is called first.
    /// </summary>
    private ViewObj mViewObj;

    /// <summary>
    /// Row views reused across refreshes; row i always shows the i-th entry of the filtered list
    /// built in FreshItem, not the i-th entry of the record.
    /// </summary>
    private List<SpellItemObj> mSpellItemList = new List<SpellItemObj>();

    /// <summary>
    /// Despite its name this holds a spell id, not a row index; 0 means nothing is selected, and
    /// BtnEvt_Obtain ignores clicks while it is 0.
    /// </summary>
    private int mCurSelectedSpell = 0;  // 已选中的Item
    /// <summary>
    /// Key of the SpellObtain record that FreshItem, BtnEvt_SpellDetail and BtnEvt_Obtain each
    /// fetch again instead of caching it.
    /// </summary>
    private int mCurSpellObtainId = 0;  // 当前的SpellObtainId

    public Window_ObtainSpell()
    {
    }

    public void OpenWindow(int spellObtainId)
    {
        // Building the view before OpenWin means Init's own fallback lookup is skipped on this
        // path.
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }
        OpenWin();
        Init(spellObtainId);
    }

    public void Init(int spellObtainId)
    {
        // The id is stored before validation, so a missing record leaves it set but returns before
        // any button is bound or any row is drawn.
        mCurSpellObtainId = spellObtainId;

        SpellObtain so = SpellObtain.SpellObtainFetcher.GetSpellObtainByCopy(spellObtainId);
        if (so == null)
        {
            return;
        }

        if (mViewObj == null)
        {
            mViewObj = new ViewObj(GetComponent<UIViewBase>());
        }

        UIExtend.SetOnAduioClick(mViewObj.ObtainBtn, BtnEvt_Obtain);

        UIExtend.SetOnAduioClick(mViewObj.BtnTurnLeft, () => { BtnEvt_TurnPage(false); });
        UIExtend.SetOnAduioClick(mViewObj.BtnTurnRight, () => { BtnEvt_TurnPage(true); });
        UIExtend.SetOnAduioClick(mViewObj.ExitBtn, () => { CloseWindow(CloseActionType.OpenHide); });
        // Opens the role-info window on its Assem tab with CloseUIEvent.CloseAll, then switches
        // the background music to the main track.
        UIExtend.SetOnAduioClick(mViewObj.BtnAssem, () =>
        {
            UIRootMgr.Instance.OpenWindow<WindowBig_RoleInfo>(WinName.WindowBig_RoleInfo, CloseUIEvent.CloseAll)
                .OpenWindow(WindowBig_RoleInfo.ChildTab.Assem);
            AudioMgr.Instance.SwitchBgAudio(BgName.AudioBg_Main);
        });

        FreshItem();
    }

    /// <summary>
    /// Clearing the SpellObtain handler stops a late server reply from calling back into this
    /// closed window; the NPC window, if open, returns to its interact tab.
    /// </summary>
    public void BtnEvt_Exit()
    {
        CloseWindow(CloseActionType.None);
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.SpellObtain, null);
        Window_NpcInteract winNpc = UIRootMgr.Instance.GetOpenListWindow<Window_NpcInteract>(WinName.Window_NpcInteract);
        if (winNpc != null)
        {
            winNpc.SwitchTab(Window_NpcInteract.TabType.Interact);
        }
    }

    /// <summary>
    /// Rebuilds the row list from the record, hiding learned techniques and masking those whose
    /// requirements are unmet, then fills the detail panel or shows the empty state.
    /// </summary>
    private void FreshItem()
    {
        SpellObtain so = SpellObtain.SpellObtainFetcher.GetSpellObtainByCopy(mCurSpellObtainId);
        if (so == null)
        {
            return;
        }

        // 刷新上古功法list
        var go = (GameObject)SharedAsset.Instance.LoadSpritePrefabObj("IconAtlas");
        SpritePrefab iconSp = go.GetComponent<SpritePrefab>();

        // The record's array is copied so that removing learned entries leaves so.Spell intact for
        // the column lookups below.
        List<int> gongList = new List<int>(so.Spell);
        for (int i = 0; i < gongList.Count; i++)
        {
            int unlockGong = PlayerPrefsBridge.Instance.GetSpellByBaseIdx(gongList[i]);
            if (unlockGong > 0)
            {// 已学的就不显示
                // Stepping i back keeps the element that moved into slot i from being skipped:
                // with [A, B, C] and A learned, A is removed, i drops to -1 and the next pass
                // checks B at 0.
                gongList.RemoveAt(i);
                i--;
            }
        }
        // Resizes the row pool to gongList.Count, cloning Part_SelectableItemBtn under SpellRoot.
        mSpellItemList = TAppUtility.Instance.AddViewInstantiate(mSpellItemList, mViewObj.Part_SelectableItemBtn, mViewObj.SpellRoot, gongList.Count, true);

        // Every row is unhighlighted and unbound first, so a row whose spell lookup fails below
        // stays blank and unclickable.
        for (int i = 0; i < mSpellItemList.Count; i++)
        {
            mSpellItemList[i].SelectItem(false);
            UIExtend.SetOnClick(mSpellItemList[i].BgBtn, null);
        }

        for (int i = 0; i < gongList.Count; i++)
        {
            Spell s = Spell.SpellFetcher.GetSpellByCopy(gongList[i]);
            if (s == null)
            {
                continue;
            }
            mSpellItemList[i].NameText.text = s.ColorName;
            mSpellItemList[i].IconItem.sprite = iconSp.GetSprite(s.Icon);

            // Copies are needed because a lambda in a for loop would otherwise capture the shared
            // loop variable and see its final value.
            int tempIndex = i;
            int spellId = gongList[i];
            UIExtend.SetOnClick(mSpellItemList[i].BgBtn, () => { BtnEvt_SpellDetail(tempIndex, spellId); });

            // Level and PreSpellId run in parallel with the unfiltered so.Spell, so the column is
            // found by id, not by the filtered index i; an id that is not found falls back to
            // column 0.
            int tempSpellObColIdx = 0;
            for (int j = 0; j < so.Spell.Length; j++)
            {
                if (spellId == so.Spell[j])
                {
                    tempSpellObColIdx = j;
                    break;
                }
            }
            int needLv = so.Level[tempSpellObColIdx];
            int needPreIdx = so.PreSpellId[tempSpellObColIdx];

            bool isLvEnough = PlayerPrefsBridge.Instance.PlayerData.Level >= needLv;
            // A prerequisite of 0 means none, which always passes.
            bool isPreIdxEnough = needPreIdx == 0 ? true : PlayerPrefsBridge.Instance.GetSpellByBaseIdx(needPreIdx) >= needPreIdx;
            // The mask only signals unmet requirements; the row stays clickable.
            mSpellItemList[i].LimitMask.SetActive(!isLvEnough || !isPreIdxEnough);
        }

        // With no rows the "none" text replaces the detail panel; otherwise the first row is
        // selected so the panel is never left empty.
        if (gongList.Count <= 0)
        {
            mViewObj.TextNull.SetActive(true);
            mViewObj.RightBg.SetActive(false);
        }
        else
        {
            mViewObj.TextNull.SetActive(false);
            mViewObj.RightBg.SetActive(true);
            BtnEvt_SpellDetail(0, gongList[0]);
        }
    }

    /// <summary>
    /// tempIndex is the row position, used only for highlighting; spellId drives all the data
    /// shown.
    /// </summary>
    public void BtnEvt_SpellDetail(int tempIndex, int spellId)
    {
        mCurSelectedSpell = spellId;
        Spell spell = Spell.SpellFetcher.GetSpellByCopy(spellId);
        if (spell == null)
        {
            return;
        }
        SpellObtain so = SpellObtain.SpellObtainFetcher.GetSpellObtainByCopy(mCurSpellObtainId);

        int tempSpellObColIdx = 0;
        for (int i = 0; i < so.Spell.Length; i++)
        {
            if (mCurSelectedSpell == so.Spell[i])
            {
                tempSpellObColIdx = i;
                break;
            }
        }
        int needLv = so.Level[tempSpellObColIdx];
        string needPreName = "无";

        int needPreIdx = so.PreSpellId[tempSpellObColIdx];
        if (needPreIdx > 0)
        {
            // The layer shown is the prerequisite id's last digit plus one, so an id ending in 2
            // reads as its third layer ("3重").
            needPreName = string.Format("{0}{1}重", Spell.SpellFetcher.GetSpellByCopy(needPreIdx).Name, (needPreIdx % 10) + 1);
        }

        bool isLvEnough = PlayerPrefsBridge.Instance.PlayerData.Level >= needLv;
        bool isPreIdxEnough = needPreIdx == 0 ? true : PlayerPrefsBridge.Instance.GetSpellByBaseIdx(needPreIdx) >= needPreIdx;

        string role = string.Format("人物境界:{0}", HeroLevelUp.GetStateName(needLv));
        if (!isLvEnough)
        {
            // Each unmet requirement line is wrapped in a rich-text red color tag; met lines keep
            // the default color.
            role = string.Format("<color=#FF0000FF>{0}</color>", role);
        }

        string pre = string.Format("前置功法:{0}", needPreName);
        if (!isPreIdxEnough)
        {
            pre = string.Format("<color=#FF0000FF>{0}</color>", pre);
        }

        mViewObj.LimitText.text = string.Format("{0}\r\n{1}", role, pre);
        mViewObj.TextName.text = spell.ColorName;
        // The obtain button is shown whether or not isLvEnough and isPreIdxEnough hold.
        mViewObj.ObtainBtn.gameObject.SetActive(true);

        for (int i = 0; i < mSpellItemList.Count; i++)
        {
            mSpellItemList[i].SelectItem(tempIndex == i);
        }
        FreshSpellDetail(spell);
    }

    /// <summary>
    /// Fills the description, effect, attribute and per-level bonus texts for one spell.
    /// </summary>
    private void FreshSpellDetail(Spell curSpell)
    {
        int bookState = Spell.GetSpellMaxState(curSpell.Idx);
        // Worked example: Level 50, Idx ending in 2, LevelMax 9, bookState 3 gives low = 50 - 2*10
        // = 30 and high = 30 + 10*2 + 9 = 59, the top level of the final state.
        int low = curSpell.Level - (curSpell.Idx % 10) * (1 + curSpell.LevelMax);
        int high = low + (1 + curSpell.LevelMax) * (bookState - 1) + curSpell.LevelMax;

        HeroLevelUp lowNameConfig = HeroLevelUp.LevelUpFetcher.GetLevelUpByCopy(low);
        HeroLevelUp highNameConfig = HeroLevelUp.LevelUpFetcher.GetLevelUpByCopy(high);

        mViewObj.TextDesc.text = "　　" + curSpell.SpellDesc1 + string.Format("此功法可修行到{0}", highNameConfig.Name);
        mViewObj.TextEffect.text = curSpell.Desc;

        PromType[] baseAtt = curSpell.BaseAttType;
        // Only four attribute slots exist; slots past the spell's attribute count are blanked, and
        // attributes beyond four are not shown.
        for (int i = 0; i < mViewObj.ListTextAttr.Count; i++)
        {
            if (i < baseAtt.Length)
            {
                mViewObj.ListTextAttr[i].text = string.Format("{0}: {1}", TUtility.TryGetAttrTypeStr(baseAtt[i]), TUtility.TryGetAttrVal(curSpell, i));
            }
            else
            {
                mViewObj.ListTextAttr[i].text = string.Empty;
            }
        }

        // 修行效果描述
        var dicBookSpell = Spell.GetBookSpell(curSpell);
        // idx counts every bonus entry, so entries past the fourth are skipped rather than
        // overwriting a slot.
        int idx = 0;
        foreach (var item in dicBookSpell)
        {
            if (idx < mViewObj.ListTextBookSpell.Count)
            {
                int spellLevel = item.Key;
                BookSpell book = item.Value;
                if (book.BaseAttType.Length > 0)
                {
                    string descAttr = TUtility.TryGetAttrTypeStr(book.BaseAttType[0]) + TUtility.TryGetValOfAttr(book.BaseAttType[0], book.BaseAttVal[0]);
                    // The entry whose level's last digit plus one equals the spell's max state is
                    // labeled as completion ("圆满"); with bookState 3, a level ending in 2 matches.
                    if (spellLevel % 10 + 1 == bookState)
                    {
                        mViewObj.ListTextBookSpell[idx].text = string.Format("圆满: {0}", descAttr);
                    }
                    else
                    {
                        mViewObj.ListTextBookSpell[idx].text = string.Format("{0}级: {1}", Spell.GetSpellLevelOffset(spellLevel), descAttr);
                    }
                }
                else
                {
                    // An entry with no attributes blanks its slot and logs the entry's Idx as an
                    // error.
                    mViewObj.ListTextBookSpell[idx].text = string.Empty;
                    mViewObj.ListTextBookSpell[idx].text = string.Empty;
                    TDebug.LogError(string.Format("{0}功法属性为空", book.Idx));
                }
            }
            idx++;
        }
    }

    /// <summary>
    /// Each arrow is visible only on the page it leads away from: the right arrow on page one, the
    /// left arrow on page two.
    /// </summary>
    private void BtnEvt_TurnPage(bool right)
    {
        mViewObj.PageOne.SetActive(!right);
        mViewObj.BtnTurnRight.gameObject.SetActive(!right);

        mViewObj.PageTwo.SetActive(right);
        mViewObj.BtnTurnLeft.gameObject.SetActive(right);
    }

    /// <summary>
    /// Sends the spell's column index within the record, not its id, along with the record id.
    /// </summary>
    private void BtnEvt_Obtain()
    {
        if (mCurSelectedSpell == 0)
        {
            return;
        }

        Spell spell = Spell.SpellFetcher.GetSpellByCopy(mCurSelectedSpell);
        if (spell == null)
        {
            return;
        }

        SpellObtain so = SpellObtain.SpellObtainFetcher.GetSpellObtainByCopy(mCurSpellObtainId);
        int tempSpellObColIdx = 0;
        for (int i = 0; i < so.Spell.Length; i++)
        {
            if (mCurSelectedSpell == so.Spell[i])
            {
                tempSpellObColIdx = i;
                break;
            }
        }

        // Loading is set before sending and cleared only in S2C_SpellObtain; the handler is
        // registered on each request.
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.SpellObtain, S2C_SpellObtain);
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_SpellObtain(mCurSpellObtainId, tempSpellObColIdx));
    }

    /// <summary>
    /// Ignores the reply payload: it clears the selection, rebuilds the list so the learned
    /// technique disappears, and may start guide step 29.
    /// </summary>
    private void S2C_SpellObtain(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        mCurSelectedSpell = 0;
        FreshItem();

        // 引导 任意背包获得一招功法时生效
        if (!Window_Guide.IsStepFinished((int)GuideStepNum._29)
            && PlayerPrefsBridge.Instance.GetSpellAllListNoCopy().Count >= GuideStep.TryGetParam((int)GuideStepNum._29))
        {
            // Runs only while that step is unfinished and the player's total spell count has
            // reached the step's parameter; the guide points at BtnAssem, and its action opens the
            // same Assem tab as the button.
            Window_Guide.CheckGuide((int)GuideStepNum._29, mViewObj.BtnAssem.transform, mViewObj.BtnAssem, () =>
            {
                UIRootMgr.Instance.OpenWindow<WindowBig_RoleInfo>(WinName.WindowBig_RoleInfo, CloseUIEvent.CloseAll)
                .OpenWindow(WindowBig_RoleInfo.ChildTab.Assem);
            });
        }
    }

    /// <summary>
    /// Unbinding row clicks on disable leaves no live handler on hidden rows; FreshItem binds them
    /// again on the next refresh.
    /// </summary>
    private void OnDisable()
    {
        for (int i = 0; i < mSpellItemList.Count; i++)
        {
            UIExtend.SetOnClick(mSpellItemList[i].BgBtn, null);
        }
    }

    /// <summary>
    /// Looks up controls by name in the view; the A-D unlock and attribute texts are also gathered
    /// in order into lists, which FreshSpellDetail indexes by position.
    /// </summary>
    public class ViewObj
    {
        public Transform SpellRoot;
        public Text TextName;
        public Button ObtainBtn;
        public GameObject Part_SelectableItemBtn;

        public Text LimitText;
        public Text TextDesc;
        public Text TextEffect;

        public GameObject PageOne;
        public GameObject PageTwo;
        public Button BtnTurnRight;
        public Button BtnTurnLeft;

        public Text TextUnlockLvA;
        public Text TextUnlockLvB;
        public Text TextUnlockLvC;
        public Text TextUnlockLvD;

        public Text TextAttributeA;
        public Text TextAttributeB;
        public Text TextAttributeC;
        public Text TextAttributeD;
        public List<Text> ListTextAttr;
        public List<Text> ListTextBookSpell;

        public Button ExitBtn;
        public Button BtnAssem;   // 打开人物属性界面(运功)

        public GameObject TextNull;
        public GameObject RightBg;

        public ViewObj(UIViewBase view)
        {
            SpellRoot = view.GetCommon<Transform>("SpellRoot");
            TextName = view.GetCommon<Text>("TextName");
            ObtainBtn = view.GetCommon<Button>("ObtainBtn");

            Part_SelectableItemBtn = view.GetCommon<GameObject>("Part_SelectableItemBtn");
            LimitText = view.GetCommon<Text>("LimitText");
            TextDesc = view.GetCommon<Text>("TextDesc");
            TextEffect = view.GetCommon<Text>("TextEffect");

            BtnTurnRight = view.GetCommon<Button>("BtnTurnRight");
            BtnTurnLeft = view.GetCommon<Button>("BtnTurnLeft");
            PageOne = view.GetCommon<GameObject>("PageOne");
            PageTwo = view.GetCommon<GameObject>("PageTwo");

            TextUnlockLvA = view.GetCommon<Text>("TextUnlockLvA");
            TextUnlockLvB = view.GetCommon<Text>("TextUnlockLvB");
            TextUnlockLvC = view.GetCommon<Text>("TextUnlockLvC");
            TextUnlockLvD = view.GetCommon<Text>("TextUnlockLvD");

            TextAttributeA = view.GetCommon<Text>("TextAttributeA");
            TextAttributeB = view.GetCommon<Text>("TextAttributeB");
            TextAttributeC = view.GetCommon<Text>("TextAttributeC");
            TextAttributeD = view.GetCommon<Text>("TextAttributeD");

            TextNull = view.GetCommon<GameObject>("TextNull");
            RightBg = view.GetCommon<GameObject>("RightBg");

            ListTextAttr = new List<Text>();
            ListTextAttr.Add(TextAttributeA);
            ListTextAttr.Add(TextAttributeB);
            ListTextAttr.Add(TextAttributeC);
            ListTextAttr.Add(TextAttributeD);

            ListTextBookSpell = new List<Text>();
            ListTextBookSpell.Add(TextUnlockLvA);
            ListTextBookSpell.Add(TextUnlockLvB);
            ListTextBookSpell.Add(TextUnlockLvC);
            ListTextBookSpell.Add(TextUnlockLvD);

            ExitBtn = view.GetCommon<Button>("ExitBtn");
            BtnAssem = view.GetCommon<Button>("BtnAssem");
        }
    }

    /// <summary>
    /// One selectable technique row; the View check makes Init a no-op on a reused row, so pooled
    /// rows are not looked up again.
    /// </summary>
    public class SpellItemObj : SmallViewObj
    {
        public Text NameText;
        public Button BgBtn;
        public Image IconItem;
        public GameObject LimitMask;

        public SpellItemObj()
        {
        }

        public override void Init(UIViewBase view)
        {
            if (View != null) return;
            base.Init(view);

            NameText = view.GetCommon<Text>("NameText");
            BgBtn = view.GetCommon<Button>("BgBtn");
            IconItem = view.GetCommon<Image>("IconItem");
            LimitMask = view.GetCommon<GameObject>("LimitMask");
        }

        public void SelectItem(bool select)
        {
            // The selected row gets a fixed highlight tint; all other rows go back to white.
            BgBtn.image.color = select ? new Color(0.89019608f, 0.85490197f, 0.20392157f) : Color.white;
        }
    }
}
