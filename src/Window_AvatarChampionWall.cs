/*
 * Shows a wall of avatar-race champions, taken from
 * `PlayerPrefsBridge.Instance.AvatarAccessor.ChampionItem`, on two tabs. One tab is a paged list
 * of past champions, newest first. The other is a detail view of the latest champion with their
 * spells and pets. `OpenWindow` builds the `ViewObj` references once, opens the window and calls
 * `Init`, which always starts on the paged list and wires the tab, exit and return buttons.
 * `mChampionList`, `curPage` and `maxPage` are shared: `InitPreviousChampionPanel` sets them,
 * `BtnEvt_TurnPage` moves the page, and `FreshChampionList` reads them to fill the cells. Clicking
 * a spell or pet slot opens the `InfoDesc` popup next to that slot, and the mask button hides it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Window_AvatarChampionWall : WindowBase {
    /// <summary>
    /// The spell and pet slot lists are both created on the first visit to the current-champion tab
    /// and are then reused as the cell pool.
    /// </summary>
    private List<Part_PlayerInfoBtn> mSpellPart_PlayerInfoBtn;
    private List<Part_PlayerInfoBtn> mPetPart_PlayerInfoBtn;
    private List<Part_ItemRaceChampion> mPart_ItemRaceChampionList = new List<Part_ItemRaceChampion>();
    /// <summary>
    /// Set to the accessor's `ChampionItem` list each time either tab is built; the paging math and
    /// `FreshChampionList` both read from it.
    /// </summary>
    private List<NetRankBotting.RankItem> mChampionList = new List<NetRankBotting.RankItem>();
    /// <summary>
    /// Holds the single cell that shows the latest champion under `PlayerRoot`.
    /// </summary>
    private List<Part_ItemRaceChampion> mCurrentChampion = new List<Part_ItemRaceChampion>();
    private ViewObj mViewObj;
    /// <summary>
    /// Widget references looked up by name from the window's view, built once per window instance
    /// in `OpenWindow`.
    /// </summary>
    public class ViewObj {

        public Button BtnExit;
        public GameObject Part_ItemRaceChampion;
        public Transform PlayerRoot;
        public Transform SpellRoot;
        public Transform PetRoot;
        public GameObject Panel_CurrentChampoion;
        public GameObject Panel_PreviousChampion;
        public Transform RootItem;
        public Text TextNull;
        public Text TextPageNum;
        public Button BtnNext;
        public Button BtnPre;
        public TextButton BtnCurrentChampion;
        public TextButton BtnPreviousChampion;
        public Button BtnReturn;
        public GameObject Part_PlayerInfoBtn;
        public GameObject TurnPage;
        public Text TextBtnTab;
        public GameObject InfoDesc;
        public Button BtnMask;
        public Text TextDesc;
        public RectTransform Arrow;
        public RectTransform BgDesc;
        public GameObject Tiltle;
        public ViewObj(UIViewBase view) {
            if (BtnExit != null) { return; }
            BtnExit = view.GetCommon<Button>("BtnExit");
            Part_ItemRaceChampion = view.GetCommon<GameObject>("Part_ItemRaceChampion");
            PlayerRoot = view.GetCommon<Transform>("PlayerRoot");
            SpellRoot = view.GetCommon<Transform>("SpellRoot");
            PetRoot = view.GetCommon<Transform>("PetRoot");
            Panel_CurrentChampoion = view.GetCommon<GameObject>("Panel_CurrentChampoion");
            Panel_PreviousChampion = view.GetCommon<GameObject>("Panel_PreviousChampion");
            RootItem = view.GetCommon<Transform>("RootItem");
            TextNull = view.GetCommon<Text>("TextNull");
            TextPageNum = view.GetCommon<Text>("TextPageNum");
            BtnNext = view.GetCommon<Button>("BtnNext");
            BtnPre = view.GetCommon<Button>("BtnPre");
            BtnCurrentChampion = view.GetCommon<TextButton>("BtnCurrentChampion");
            BtnPreviousChampion = view.GetCommon<TextButton>("BtnPreviousChampion");
            BtnReturn = view.GetCommon<Button>("BtnReturn");
            Part_PlayerInfoBtn = view.GetCommon<GameObject>("Part_PlayerInfoBtn");
            TurnPage = view.GetCommon<GameObject>("TurnPage");
            TextBtnTab = view.GetCommon<Text>("TextBtnTab");
            InfoDesc = view.GetCommon<GameObject>("InfoDesc");
            BtnMask = view.GetCommon<Button>("BtnMask");
            TextDesc = view.GetCommon<Text>("TextDesc");
            Arrow = view.GetCommon<RectTransform>("Arrow");
            BgDesc = view.GetCommon<RectTransform>("BgDesc");
            Tiltle = view.GetCommon<GameObject>("Tiltle");
        }
    }
    /// <summary>
    /// `curPage` is 1-based, `maxPage` is kept at 1 or more, and `numOnePage` sets how many
    /// champion cells fit on one page.
    /// </summary>
    private int curPage = 1;
    private int maxPage = 1;
    private int numOnePage = 6;
    public void OpenWindow() {
        // Built only on the first open, so later opens reuse the same widget references.
        if (mViewObj == null) { mViewObj = new ViewObj(mViewBase); }
        OpenWin();
        // `Init` runs on every open, so the window always comes back on the paged list at page 1.
        Init();
    }
    public void Init() {
        // The paged list is the default tab; it also sets up the paging buttons before any click
        // can reach them.
        InitPreviousChampionPanel();
        mViewObj.TextBtnTab.color = Color.yellow;
        var racer = PlayerPrefsBridge.Instance.AvatarAccessor;
        // The first label is used only while the race is in `RaceMatch` and the eight-player round
        // has reached `GameConstUtils.max_round_avatar_eight`; every other stage gets the second
        // label.
        if (racer.RaceStage == AvatarRaceStage.RaceMatch && racer.EightRaceRound >= GameConstUtils.max_round_avatar_eight) {
            mViewObj.BtnCurrentChampion.TextBtn.text = "本届冠军";
        }
        else {
            mViewObj.BtnCurrentChampion.TextBtn.text = "上届冠军";
        }
        mViewObj.BtnCurrentChampion.SetOnAduioClick(BtnEvt_EnterCurrentChampion);
        mViewObj.BtnPreviousChampion.SetOnAduioClick(BtnEvt_EnterPreviousChampion);
        mViewObj.BtnExit.SetOnAduioClick(BtnEvt_Exit);
        mViewObj.BtnReturn.SetOnAduioClick(BtnEvt_Return);
    }

    /// <summary>
    /// With an empty champion list this shows a message box and returns before touching the tabs,
    /// so the list tab stays active.
    /// </summary>
    private void InitCurrentChampionPanle() {
        var accessor = PlayerPrefsBridge.Instance.AvatarAccessor;
        mChampionList = accessor.ChampionItem;
        if (mChampionList.Count == 0) {
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("暂无人入榜", Color.black);
            return;
        }
        mViewObj.BtnCurrentChampion.TextBtn.color = Color.yellow;
        mViewObj.BtnPreviousChampion.TextBtn.color = Color.white;
        mViewObj.BtnCurrentChampion.enabled = false;
        mViewObj.BtnPreviousChampion.enabled = true;
        mViewObj.Panel_CurrentChampoion.SetActive(true);
        mViewObj.Panel_PreviousChampion.SetActive(false);
        // Asks for one cell under `PlayerRoot`; the code below reads `mCurrentChampion[0]`.
        mCurrentChampion = TAppUtility.Instance.AddViewInstantiate(mCurrentChampion, mViewObj.Part_ItemRaceChampion, mViewObj.PlayerRoot, 1, true);
        var go = (GameObject)SharedAsset.Instance.LoadSpritePrefabObj("HeadIconAtlas");
        var sprite = go.GetComponent<SpritePrefab>();
        // The last entry is the latest champion, and its index `Count - 1` makes its session label
        // show `Count`; with 4 entries it reads session 4.
        var rankItem = mChampionList[mChampionList.Count - 1];
        if (rankItem == null) { TDebug.LogError(string.Format("获取名单失败")); }
        var cell = mCurrentChampion[0];
        cell.InitItem(rankItem, sprite, mChampionList.Count - 1);
        // The background image is hidden for this single cell.
        cell.BtnBg.gameObject.SetActive(false);
        var racePa = PlayerPrefsBridge.Instance.AvatarAccessor;
        if (mSpellPart_PlayerInfoBtn == null || mPetPart_PlayerInfoBtn == null) {
            mSpellPart_PlayerInfoBtn = new List<Part_PlayerInfoBtn>();
            mPetPart_PlayerInfoBtn = new List<Part_PlayerInfoBtn>();
        }
        // One slot per entry in `ChampionSpell` and one per entry in `ChampionPet`.
        mSpellPart_PlayerInfoBtn = TAppUtility.Instance.AddViewInstantiate(mSpellPart_PlayerInfoBtn, mViewObj.Part_PlayerInfoBtn, mViewObj.SpellRoot, racePa.ChampionSpell.Count, true);
        mPetPart_PlayerInfoBtn = TAppUtility.Instance.AddViewInstantiate(mPetPart_PlayerInfoBtn, mViewObj.Part_PlayerInfoBtn, mViewObj.PetRoot, racePa.ChampionPet.Count, true);
        go = (GameObject)SharedAsset.Instance.LoadSpritePrefabObj("IconAtlas");
        var spritePrefab = go.GetComponent<SpritePrefab>();
        // Slots are picked by spell type, not by list order: Atk spells fill upward from slot 0,
        // Def spells fill upward from slot 3, and any other type goes to the last slot. For
        // example, six spells ordered Atk, Def, Atk, Other, Def, Atk land in slots 0, 3, 1, 5, 4,
        // 2.
        int c1 = 0, c2 = 3;
        for (int j = 0; j < mSpellPart_PlayerInfoBtn.Count; j++) {
            int id = racePa.ChampionSpell[j];
            Spell spell = Spell.SpellFetcher.GetSpellByNoCopy(id);
            int i;
            if (spell.Type == Spell.SpellTypeEnum.Atk) {
                i = c1++;
            }
            else if (spell.Type == Spell.SpellTypeEnum.Def) {
                i = c2++; 
            }
            else { i = mSpellPart_PlayerInfoBtn.Count - 1; }

            mSpellPart_PlayerInfoBtn[i].NameText.text = spell.ColorName;
            mSpellPart_PlayerInfoBtn[i].IconItem.sprite = spritePrefab.GetSprite(spell.Icon);
            // The slot index is copied into a local so each click handler keeps its own slot.
            // `spell` is declared inside the loop, so each closure also keeps its own spell.
            int idx = i;
            UIExtend.SetOnClick(mSpellPart_PlayerInfoBtn[i].BgBtn, () => { BtnEvt_ShowSpellDetail(idx, spell); });
        }

        for (int j = 0; j < mPetPart_PlayerInfoBtn.Count; j++) {
            int id = racePa.ChampionPet[j];
            Pet pet = Pet.PetFetcher.GetPetByCopy(id);
            mPetPart_PlayerInfoBtn[j].NameText.text = pet.ColorName;
            // The icon comes from the slot position `j` cast to `PetTypeEnum`, not from the pet's
            // own data.
            mPetPart_PlayerInfoBtn[j].IconItem.sprite = spritePrefab.GetSprite(TUtility.TryGetPetIcon((Pet.PetTypeEnum)j));
            // A per-iteration copy of `j` so each handler passes its own slot index to the popup
            // layout.
            int idx = j;
            UIExtend.SetOnClick(mPetPart_PlayerInfoBtn[j].BgBtn, () => { BtnEvt_ShowPetDetail(idx, pet); });
        }
    }

    /// <summary>
    /// Turns on the list tab, resets to page 1, and shows the empty text instead of the title and
    /// paging controls when there are no champions.
    /// </summary>
    private void InitPreviousChampionPanel() {
        mChampionList = PlayerPrefsBridge.Instance.AvatarAccessor.ChampionItem;
        mViewObj.Panel_PreviousChampion.SetActive(true);
        mViewObj.Panel_CurrentChampoion.SetActive(false);
        mViewObj.BtnCurrentChampion.TextBtn.color = Color.white;
        mViewObj.BtnPreviousChampion.TextBtn.color = Color.yellow;
        mViewObj.BtnCurrentChampion.enabled = true;
        mViewObj.BtnPreviousChampion.enabled = false;
        mViewObj.TextNull.gameObject.SetActive(mChampionList.Count <= 0);
        mViewObj.Tiltle.SetActive(mChampionList.Count > 0);
        mViewObj.TurnPage.SetActive(mChampionList.Count > 0 ? true : false);
        curPage = 1;
        // This is ceiling division: 13 entries give (13 + 5) / 6 = 3 pages. With 0 entries it
        // gives 0, and `Max` raises that to 1.
        maxPage = Mathf.Max(1, (mChampionList.Count + numOnePage - 1) / numOnePage);
        mViewObj.TextPageNum.text = string.Format("{0}/{1}", curPage, maxPage);
        // Page 1 is the first page, so Previous starts disabled; Next is enabled only when there
        // is more than one page.
        mViewObj.BtnPre.enabled = false;
        mViewObj.BtnNext.enabled = curPage < maxPage ? true : false;
        FreshChampionList(1);
        // The paging handlers are registered again each time this panel is built.
        UIExtend.SetOnClick(mViewObj.BtnPre, () => { BtnEvt_TurnPage(-1); });
        UIExtend.SetOnClick(mViewObj.BtnNext, () => { BtnEvt_TurnPage(1); });
    }

    /// <summary>
    /// Fills the cells for one page. The count is the smaller of `numOnePage` and the entries left
    /// from that page on: 13 entries on page 3 give min(6, 13 - 12) = 1 cell, and an empty list
    /// gives 0.
    /// </summary>
    private void FreshChampionList(int page) {
        int itemCount = Mathf.Min(numOnePage, mChampionList.Count - (page - 1) * numOnePage);
        mPart_ItemRaceChampionList = TAppUtility.Instance.AddViewInstantiate(mPart_ItemRaceChampionList, mViewObj.Part_ItemRaceChampion, mViewObj.RootItem, itemCount, true);
        var go = (GameObject)SharedAsset.Instance.LoadSpritePrefabObj("HeadIconAtlas");
        var sprite = go.GetComponent<SpritePrefab>();
        for (int i = 0; i < itemCount; i++) {
            // Walks the list from its end so the newest champions come first. With 13 entries,
            // page 1 shows indices 12 down to 7, page 2 shows 6 down to 1, and page 3 shows 0.
            int itemIndex = mChampionList.Count - (page - 1) * numOnePage - i - 1;
            var rankItem = mChampionList[itemIndex];
            if (rankItem == null) { TDebug.LogError(string.Format("获取名单失败")); continue; }
            var cell = mPart_ItemRaceChampionList[i];
            // The list index is passed on so the cell can label its session as index + 1.
            cell.InitItem(rankItem, sprite, itemIndex);
        }
    }

    public class Part_PlayerInfoBtn : SmallViewObj {
        public Image IconItem;
        public Text NameText;
        public Button BgBtn;

        /// <summary>
        /// Returns early once `View` is set, so calling `Init` again on a pooled part does not look
        /// up its widgets twice.
        /// </summary>
        public override void Init(UIViewBase view) {
            if (View != null) { return; }
            base.Init(view);
            IconItem = view.GetCommon<Image>("IconItem");
            NameText = view.GetCommon<Text>("NameText");
            BgBtn = view.GetCommon<Button>("BgBtn");
        }
    }

    public class Part_ItemRaceChampion : SmallViewObj {
        public Image IconHead;
        public Text TextName;
        public Text TextSect;
        public Text TextSession;
        public Image IconHeadFrame;
        public Image BgHead;
        public Image BtnBg;

        public override void Init(UIViewBase view) {
            if (View != null) { return; }
            base.Init(view);
            IconHead = view.GetCommon<Image>("IconHead");
            TextName = view.GetCommon<Text>("TextName");
            TextSect = view.GetCommon<Text>("TextSect");
            TextSession = view.GetCommon<Text>("TextSession");
            IconHeadFrame = view.GetCommon<Image>("IconHeadFrame");
            BgHead = view.GetCommon<Image>("BgHead");
            BtnBg = view.GetCommon<Image>("BtnBg");
        }

        /// <summary>
        /// A negative `heroIdx` marks a hidden name. The code writes the default hero's id and name
        /// into `rankItem` before they are read below, so the name and head icon shown come from
        /// that default hero.
        /// </summary>
        public void InitItem(NetRankBotting.RankItem rankItem, SpritePrefab sprite, int index) {
            if (rankItem.heroIdx < 0) { //隐藏名字
                rankItem.heroIdx = GameConstUtils.id_sect_race_default_hero;
                var h = Hero.HeroFetcher.GetHeroByCopy(GameConstUtils.id_sect_race_default_hero);
                rankItem.playerName = h.Name;
            }
            TextName.text = rankItem.playerName;
            TextSect.text = Sect.GetSectName(rankItem.sectType);
            IconHead.sprite = sprite.GetSprite(HeadIcon.GetHeadIcon((int)rankItem.playerIcon, rankItem.heroIdx));
            // VIP entries use the second background and frame sprites, and all other entries use
            // the first.
            BgHead.sprite = sprite.GetSprite(rankItem.isVIP ? "Bg_txdi_2" : "Bg_txdi_1");
            IconHeadFrame.sprite = sprite.GetSprite(rankItem.isVIP ? "Bg_txkuang_2" : "Bg_txkuang_1");
            // The session number is index + 1, so list entry 0 is the first session.
            TextSession.text = string.Format("第{0}届冠军", index + 1);
        }
    }

    #region 批量生成的tab对应显示的数据
    /// <summary>
    /// Rebuilds the whole current-champion tab on every click, including the spell and pet slots.
    /// </summary>
    private void BtnEvt_EnterCurrentChampion() {
        InitCurrentChampionPanle();
    }

    /// <summary>
    /// Only switches the tab state and panels back; the list is not rebuilt, so it keeps the page
    /// it was on.
    /// </summary>
    private void BtnEvt_EnterPreviousChampion() {
        mViewObj.BtnCurrentChampion.TextBtn.color = Color.white;
        mViewObj.BtnPreviousChampion.TextBtn.color = Color.yellow;
        mViewObj.BtnCurrentChampion.enabled = true;
        mViewObj.BtnPreviousChampion.enabled = false;
        mViewObj.Panel_CurrentChampoion.SetActive(false);
        mViewObj.Panel_PreviousChampion.SetActive(true);
    }
    #endregion
    /// <summary>
    /// Opens the window for the current race stage and closes all others; a stage not listed here
    /// does nothing.
    /// </summary>
    private void BtnEvt_Return() {
        var stage = PlayerPrefsBridge.Instance.AvatarAccessor.RaceStage;
        if (stage == AvatarRaceStage.Develop || stage == AvatarRaceStage.DevelopEnd) {
            UIRootMgr.Instance.OpenWindow<Window_AvatarStageOne>(WinName.Window_AvatarStageOne, CloseUIEvent.CloseAll).OpenWindow();
        }
        else if (stage == AvatarRaceStage.RacePoint || stage == AvatarRaceStage.RacePointEnd) {
            UIRootMgr.Instance.OpenWindow<Window_AvatarRacePoint>(WinName.Window_AvatarRacePoint, CloseUIEvent.CloseAll).OpenWindow();

        }
        else if (stage == AvatarRaceStage.RaceMatch) {
            // Below grade index 4 the match window opens; from 4 on, the eight-player window opens
            // instead.
            if (PlayerPrefsBridge.Instance.AvatarAccessor.RaceMatchGradeIndex < 4) {
                UIRootMgr.Instance.OpenWindow<Window_AvatarRaceMatch>(WinName.Window_AvatarRaceMatch, CloseUIEvent.CloseAll).OpenWindow();
            }
            else {
                UIRootMgr.Instance.OpenWindow<Window_AvatarRaceEight>(WinName.Window_AvatarRaceEight, CloseUIEvent.CloseAll).OpenWindow();
            }
        }
        else if (stage == AvatarRaceStage.RaceMatchEnd) {
            UIRootMgr.Instance.OpenWindow<Window_AvatarRaceReward>(WinName.Window_AvatarRaceReward, CloseUIEvent.CloseAll).OpenWindow();
        }
    }

    /// <summary>
    /// Opens the activity window on its daily tab without closing others, then closes this window.
    /// </summary>
    private void BtnEvt_Exit() {
        UIRootMgr.Instance.OpenWindow<WindowBig_Activity>(WinName.WindowBig_Activity, CloseUIEvent.None).OpenWindow(WindowBig_Activity.ChildTab.DailyActivity);
        base.CloseWindow(CloseActionType.None);
    }

    /// <summary>
    /// Spell slots are laid out three per column: `idx % 3` is the row, and `idx &lt; 3` means the
    /// left column. For example, idx 4 is row 1 in the right column, so the arrow sits at x 200 and
    /// the box at y 410 - 100 = 310.
    /// </summary>
    private void BtnEvt_ShowSpellDetail(int idx, Spell spellData) {
        // Moves the popup root to the top layer of this window before showing it, so it draws
        // above the slot grid.
        UIRootMgr.Instance.SetRootInTopLobby(WinName.Window_AvatarChampionWall, mViewObj.InfoDesc.transform, true);
        mViewObj.InfoDesc.SetActive(true);
        int temp = idx % 3;
        if (idx < 3) {
            mViewObj.Arrow.anchoredPosition = new Vector2(-200, 4.4f);
            mViewObj.BgDesc.anchoredPosition = new Vector2(-380, 410 - temp * 100);
        }
        else {
            mViewObj.Arrow.anchoredPosition = new Vector2(200, 4.4f);
            mViewObj.BgDesc.anchoredPosition = new Vector2(-380, 410 - temp * 100);
        }
        mViewObj.TextDesc.text = spellData.Desc;
        // The box height follows the text's preferred height plus 60, so the text must be set
        // first.
        mViewObj.BgDesc.sizeDelta = new Vector2(710, mViewObj.TextDesc.preferredHeight + 60);
        mViewObj.BtnMask.SetOnClick(BtnEvt_CloseInfoDesc);
    }

    /// <summary>
    /// Pet slots are laid out two per row: even idx puts the arrow on the left, odd idx on the
    /// right, and `idx / 2` is the row. For example, idx 3 puts the arrow at x 200 and the box at y
    /// -25 - 100 = -125.
    /// </summary>
    private void BtnEvt_ShowPetDetail(int idx, Pet pet) {
        UIRootMgr.Instance.SetRootInTopLobby(WinName.Window_AvatarChampionWall, mViewObj.InfoDesc.transform, true);
        mViewObj.InfoDesc.SetActive(true);
        int temp = idx / 2;
        if (idx % 2 == 0) {
            mViewObj.Arrow.anchoredPosition = new Vector2(-200, 4.4f);
            mViewObj.BgDesc.anchoredPosition = new Vector2(-380, -25 - temp * 100);
        }
        else {
            mViewObj.Arrow.anchoredPosition = new Vector2(200, 4.4f);
            mViewObj.BgDesc.anchoredPosition = new Vector2(-380, -25 - temp * 100);
        }
        mViewObj.BtnMask.SetOnClick(BtnEvt_CloseInfoDesc);
        // Cleared first because each skill's description is then appended in turn, with no
        // separator between them.
        mViewObj.TextDesc.text = string.Empty;
        for (int i = 0; i < pet.Skill.Length; i++) {
            Spell spell = Spell.SpellFetcher.GetSpellByNoCopy(pet.Skill[i]);
            mViewObj.TextDesc.text += spell.Desc;
        }
        mViewObj.BgDesc.sizeDelta = new Vector2(710, mViewObj.TextDesc.preferredHeight + 60);
    }

    private void BtnEvt_CloseInfoDesc() {
        mViewObj.InfoDesc.SetActive(false);
    }

    /// <summary>
    /// `num` is -1 or +1. The clamp keeps `curPage` within 1..`maxPage`, and the two buttons are
    /// enabled again based on the clamped page before the cells are refilled.
    /// </summary>
    private void BtnEvt_TurnPage(int num) {
        curPage += num;
        curPage = Mathf.Clamp(curPage, 1, maxPage);
        mViewObj.BtnPre.enabled = curPage > 1;
        mViewObj.BtnNext.enabled = curPage < maxPage;
        mViewObj.TextPageNum.text = string.Format("{0}/{1}", curPage, maxPage);
        FreshChampionList(curPage);
    }
}
