/*
 * Shows the player's avatar build in one window with two panels: a config panel that lists spell
 * and pet slots, each opening a description popup, and a detail panel of stats built from a base
 * hero plus the avatar's bonus dictionary. OpenWindow binds the view objects once, then picks a
 * layout by race stage. InitDevelopEnd opens on details and has no return button, while Init opens
 * on config and has one. InitConfigInfo and InitDetailInfo switch panels and tab highlights, and
 * they also do the work of the tab click handlers. Both popups share one InfoDesc object, which is
 * positioned from the clicked slot index and closed through the mask button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Its state is the lazily built ViewObj plus the two slot lists, and both are kept across
/// reopenings of the same instance.
/// </summary>
public class Window_AvatarDetial : WindowBase
{
    /// <summary>
    /// Holds the window's child objects, each looked up through GetCommon by a key equal to the
    /// field name; the three Rect fields come from the same objects as the matching TextButtons.
    /// </summary>
    public class ViewObj
    {
        public GameObject Part_PlayerInfoBtn;

        public TextButton BtnShowDetial;
        public TextButton BtnShowConfige;
        public TextButton BtnReturn;
        public RectTransform BtnShowDetialRect;
        public RectTransform BtnShowConfigeRect;
        public RectTransform BtnReturnRect;

        public Transform SpellRoot;
        public Transform PetRoot;

        public GameObject InfoDesc;
        public Button BtnMask;
        public Text TextDesc;
        public RectTransform Arrow;
        public RectTransform BgDesc;

        public Button BtnExit;
        public TextButton BtnTab;

        public GameObject Panel_Detial;
        public GameObject Panel_Config;
        public Text TextMana;
        public Text TextVit;
        public Text TextMind;
        public Text TextCon;
        public Text TextStr;
        public Text PDefText;
        public Text MpText;
        public Text MDefText;
        public Text AtkText;
        public Text HpText;
        public Text DownDmgText;
        public Text UpDmgText;
        public Text DefCritDmgText;
        public Text CritDmgText;
        public Text BlockText;
        public Text BrokenText;
        public Text DefCritText;
        public Text MissText;
        public Text CritText;
        public Text HitText;

        public ViewObj(UIViewBase view)
        {
            if (Part_PlayerInfoBtn != null)
                return;

            Part_PlayerInfoBtn = view.GetCommon<GameObject>("Part_PlayerInfoBtn");
            SpellRoot = view.GetCommon<Transform>("SpellRoot");
            PetRoot = view.GetCommon<Transform>("PetRoot");

            BtnShowDetial = view.GetCommon<TextButton>("BtnShowDetial");
            BtnShowConfige = view.GetCommon<TextButton>("BtnShowConfige");
            BtnExit = view.GetCommon<Button>("BtnExit");
            BtnTab = view.GetCommon<TextButton>("BtnTab");
            BtnReturn = view.GetCommon<TextButton>("BtnReturn");

            Panel_Detial = view.GetCommon<GameObject>("Panel_Detial");
            Panel_Config = view.GetCommon<GameObject>("Panel_Config");
            TextMana = view.GetCommon<Text>("TextMana");
            TextVit = view.GetCommon<Text>("TextVit");
            TextMind = view.GetCommon<Text>("TextMind");
            TextCon = view.GetCommon<Text>("TextCon");
            TextStr = view.GetCommon<Text>("TextStr");
            PDefText = view.GetCommon<Text>("PDefText");
            MpText = view.GetCommon<Text>("MpText");
            MDefText = view.GetCommon<Text>("MDefText");
            AtkText = view.GetCommon<Text>("AtkText");
            HpText = view.GetCommon<Text>("HpText");
            DownDmgText = view.GetCommon<Text>("DownDmgText");
            UpDmgText = view.GetCommon<Text>("UpDmgText");
            DefCritDmgText = view.GetCommon<Text>("DefCritDmgText");
            CritDmgText = view.GetCommon<Text>("CritDmgText");
            BlockText = view.GetCommon<Text>("BlockText");
            BrokenText = view.GetCommon<Text>("BrokenText");
            DefCritText = view.GetCommon<Text>("DefCritText");
            MissText = view.GetCommon<Text>("MissText");
            CritText = view.GetCommon<Text>("CritText");
            HitText = view.GetCommon<Text>("HitText");
            BtnShowDetialRect = view.GetCommon<RectTransform>("BtnShowDetial");
            BtnShowConfigeRect = view.GetCommon<RectTransform>("BtnShowConfige");
            BtnReturnRect = view.GetCommon<RectTransform>("BtnReturn");

            InfoDesc = view.GetCommon<GameObject>("InfoDesc");
            BtnMask = view.GetCommon<Button>("BtnMask");
            TextDesc = view.GetCommon<Text>("TextDesc");
            Arrow = view.GetCommon<RectTransform>("Arrow");
            BgDesc = view.GetCommon<RectTransform>("BgDesc");
        }
    }

    /// <summary>
    /// Created on the first OpenWindow and reused after that, so the GetCommon lookups run once per
    /// window instance.
    /// </summary>
    private ViewObj mViewObj;

    // 初始化容器
    private List<Part_PlayerInfoBtn> mSpellPart_PlayerInfoBtn;
    /// <summary>
    /// Pet counterpart of the spell slot list; both lists are created together and passed back into
    /// AddViewInstantiate on each config refresh.
    /// </summary>
    private List<Part_PlayerInfoBtn> mPetPart_PlayerInfoBtn;

    public Window_AvatarDetial() { }

    public void OpenWindow()
    {
        if (mViewObj == null)
            mViewObj = new ViewObj(mViewBase);

        OpenWin();
        // The tab only shows the current stage name; it is disabled and tinted yellow like the
        // active tab buttons below.
        mViewObj.BtnTab.enabled = false;
        mViewObj.BtnTab.TextBtn.color = Color.yellow;
        var stage = PlayerPrefsBridge.Instance.AvatarAccessor.RaceStage;
        mViewObj.BtnTab.TextBtn.text = AvatarAccessor.GetStageName(stage);

        mViewObj.BtnExit.SetOnAduioClick(BtnEvt_Exit);

        // DevelopEnd gets the detail-first layout without a return button; every other stage gets
        // the config-first layout with return.
        if (stage == AvatarRaceStage.DevelopEnd)
            InitDevelopEnd();
        else
            Init();
    }

    void InitDevelopEnd()
    {
        // Must run before the spell check below, because InitDetailInfo enables the config button
        // and the else branch has to disable it again when there are no spells.
        InitDetailInfo();
        mViewObj.BtnReturn.gameObject.SetActive(false);
        // Only two buttons are shown here, so they are spaced across the row that Init splits
        // three ways.
        mViewObj.BtnShowDetialRect.anchoredPosition = new Vector2(-180,-228);
        mViewObj.BtnShowConfigeRect.anchoredPosition = new Vector2(210, -228);
        if (PlayerPrefsBridge.Instance.AvatarAccessor.AvatarData.SpellList.Count != 0)
        {
            mViewObj.BtnShowConfige.enabled = true;
            mViewObj.BtnShowConfige.TextBtn.color = Color.white;
            mViewObj.BtnShowConfige.SetOnAduioClick(BtnEvt_EnterConfigPanel);
            // The detail button's click is bound only in this branch; with no spells the detail
            // panel is already showing and InitDetailInfo has disabled its button.
            mViewObj.BtnShowDetial.SetOnAduioClick(BtnEvt_EnterDetailPanel);
        }
        else
        {
            // Without spells the config tab is disabled and greyed with
            // TUtility.Color_Btn_Disable, so the window stays on the detail panel.
            mViewObj.BtnShowConfige.enabled = false;
            mViewObj.BtnShowConfige.TextBtn.color = TUtility.Color_Btn_Disable;
        }
    }

    private void Init()
    {
        InitConfigInfo();
        mViewObj.BtnShowDetialRect.anchoredPosition = new Vector2(-367, -228);
        mViewObj.BtnShowConfigeRect.anchoredPosition = new Vector2(-2, -228);
        mViewObj.BtnReturnRect.anchoredPosition = new Vector2(363, -228);
        // InitDevelopEnd hides this button, so it is shown explicitly here.
        mViewObj.BtnReturn.gameObject.SetActive(true);

        mViewObj.BtnShowConfige.SetOnAduioClick(BtnEvt_EnterConfigPanel);
        mViewObj.BtnShowDetial.SetOnAduioClick(BtnEvt_EnterDetailPanel);
        // BtnEvt_Return chooses which window to go back to from the current race stage.
        mViewObj.BtnReturn.SetOnAduioClick(BtnEvt_Return);
    }

    /// <summary>
    /// Switches to the config panel and fills one slot per spell and per pet. Spell slots are
    /// placed by spell type, not by list order: attack spells fill upward from slot 0, defence
    /// spells upward from slot 3, and any other type goes to the last slot. With three attack and
    /// three defence spells, the attack ones land in slots 0 to 2 and the defence ones in 3 to 5,
    /// whatever their order in SpellList. Pet slots follow PetList order, and each pet icon is
    /// chosen from the slot index cast to Pet.PetTypeEnum.
    /// </summary>
    void InitConfigInfo()
    {
        mViewObj.BtnShowConfige.TextBtn.color = Color.yellow;
        mViewObj.BtnShowDetial.TextBtn.color = Color.white;
        mViewObj.BtnShowConfige.enabled = false;
        mViewObj.BtnShowDetial.enabled = true;
        mViewObj.Panel_Config.SetActive(true);
        mViewObj.Panel_Detial.SetActive(false);
        var aa = PlayerPrefsBridge.Instance.AvatarAccessor;

        // Both lists are created together the first time; later calls pass the existing lists back
        // to AddViewInstantiate.
        if (mSpellPart_PlayerInfoBtn == null || mPetPart_PlayerInfoBtn == null)
        {
            mSpellPart_PlayerInfoBtn = new List<Part_PlayerInfoBtn>();
            mPetPart_PlayerInfoBtn = new List<Part_PlayerInfoBtn>();
        }
        // The returned list replaces the field, and its Count bounds the loops below; the count
        // requested is the length of SpellList or PetList.
        mSpellPart_PlayerInfoBtn = TAppUtility.Instance.AddViewInstantiate(mSpellPart_PlayerInfoBtn, mViewObj.Part_PlayerInfoBtn, mViewObj.SpellRoot, aa.AvatarData.SpellList.Count);
        mPetPart_PlayerInfoBtn = TAppUtility.Instance.AddViewInstantiate(mPetPart_PlayerInfoBtn, mViewObj.Part_PlayerInfoBtn, mViewObj.PetRoot, aa.AvatarData.PetList.Count);

        // A single atlas lookup supplies the sprites for every spell and pet icon in both loops.
        var gameObj = (GameObject)SharedAsset.Instance.LoadSpritePrefabObj("IconAtlas");
        var sprefab = gameObj.GetComponent<SpritePrefab>();

        int typeIdx = 0;
        int typeIdx2 = 3;
        for (int i = 0; i < mSpellPart_PlayerInfoBtn.Count; i++)
        {
            int id = aa.AvatarData.SpellList[i];
            var spell = Spell.SpellFetcher.GetSpellByNoCopy(id);
            int idx = 0;
            if (spell.Type == Spell.SpellTypeEnum.Atk)
            {
                idx = typeIdx; typeIdx++;
            }
            else if (spell.Type == Spell.SpellTypeEnum.Def)
            {
                idx = typeIdx2; typeIdx2++;
            }
            else
            {               
                idx = mSpellPart_PlayerInfoBtn.Count -1;
            }
            mSpellPart_PlayerInfoBtn[idx].NameText.text = spell.ColorName;
            mSpellPart_PlayerInfoBtn[idx].IconItem.sprite = sprefab.GetSprite(spell.Icon);
            // The slot index and spell are captured per iteration, so each slot's click opens its
            // own description at its own position.
            int idxindx = idx;
            UIExtend.SetOnClick(mSpellPart_PlayerInfoBtn[idx].BgBtn, () => { BtnEvt_ShowSpellDetail(idxindx, spell); });
        }

        for (int i = 0; i < mPetPart_PlayerInfoBtn.Count; i++)
        {
            int id = aa.AvatarData.PetList[i];
            var pet = Pet.PetFetcher.GetPetByCopy(id);
            mPetPart_PlayerInfoBtn[i].NameText.text = pet.ColorName;
            mPetPart_PlayerInfoBtn[i].IconItem.sprite = sprefab.GetSprite(TUtility.TryGetPetIcon((Pet.PetTypeEnum)i));
            int idx = i;
            // The pet's slot index decides where BtnEvt_ShowPetDetail places the popup.
            UIExtend.SetOnClick(mPetPart_PlayerInfoBtn[i].BgBtn, () => { BtnEvt_ShowPetDetail(idx,pet); });
        }
    }

    /// <summary>
    /// Switches to the detail panel and writes every stat label. Each attribute is the base value
    /// of the hero fetched with GameConstUtils.id_avatar_develop_origin, plus the matching PromDic
    /// entry when one exists. For example, base Str 10 with PromDic[Str] = 5 shows 15, and with no
    /// Str key it shows 10. Hp, Mp, attack and the two defences use the base hero alone. Rate stats
    /// add the bonus the same way, then pass the sum through ToFloat_100 and format it to one
    /// decimal place before the percent sign.
    /// </summary>
    void InitDetailInfo()
    {
        mViewObj.BtnShowConfige.TextBtn.color = Color.white;
        mViewObj.BtnShowDetial.TextBtn.color = Color.yellow;
        mViewObj.BtnShowConfige.enabled = true;
        mViewObj.BtnShowDetial.enabled = false;
        mViewObj.Panel_Config.SetActive(false);
        mViewObj.Panel_Detial.SetActive(true);
        var hero = Hero.HeroFetcher.GetHeroByCopy(GameConstUtils.id_avatar_develop_origin);
        var av = PlayerPrefsBridge.Instance.AvatarAccessor.AvatarData;
        int value;
        if (av.PromDic.ContainsKey(PromType.Str))
            value = av.PromDic[PromType.Str] + hero.Str;
        else
            value = hero.Str;
        mViewObj.TextStr.text = string.Format("力量: {0}", value);
        if (av.PromDic.ContainsKey(PromType.Mana))
            value = av.PromDic[PromType.Mana] + hero.Mana;
        else
            value = hero.Mana;
        mViewObj.TextMana.text = string.Format("法力: {0}", value);
        if (av.PromDic.ContainsKey(PromType.Vit))
            value = av.PromDic[PromType.Vit] + hero.Vit;
        else
            value = hero.Vit;
        mViewObj.TextVit.text = string.Format("魂力: {0}",value);
        if (av.PromDic.ContainsKey(PromType.Mind))
            value = av.PromDic[PromType.Mind] + hero.Mind;
        else
            value = hero.Mind;
        mViewObj.TextMind.text = string.Format("神识: {0}", value);
        if (av.PromDic.ContainsKey(PromType.Con))
            value = av.PromDic[PromType.Con] + hero.Con;
        else
            value = hero.Con;
        mViewObj.TextCon.text = string.Format("体魄: {0}", value);
        mViewObj.HpText.text = string.Format("生命: {0}", hero.Hp);
        mViewObj.MpText.text = string.Format("灵力: {0}", hero.Mp);
        mViewObj.AtkText.text = string.Format("攻击: {0}", hero.Attack);
        mViewObj.PDefText.text = string.Format("物防: {0}", hero.DefPhysical);
        mViewObj.MDefText.text = string.Format("法防: {0}", hero.DefMagic);
        string str;
        // The bonus is added before ToFloat_100, so the conversion applies to the combined value
        // and not to each part.
        if (av.PromDic.ContainsKey(PromType.Hit))
            str = (av.PromDic[PromType.Hit] + hero.Hit).ToFloat_100().ToString("f1");
        else
            str = hero.Hit.ToFloat_100().ToString("f1");
        mViewObj.HitText.text = string.Format("命中: {0}%", str);
        if (av.PromDic.ContainsKey(PromType.Dodge))
            str = (av.PromDic[PromType.Dodge] + hero.Dodge).ToFloat_100().ToString("f1");
        else
            str = hero.Dodge.ToFloat_100().ToString("f1");
        mViewObj.MissText.text = string.Format("闪避: {0}%", str);
        if (av.PromDic.ContainsKey(PromType.Broken))
            str = (av.PromDic[PromType.Broken] + hero.Broken).ToFloat_100().ToString("f1");
        else
            str = hero.Broken.ToFloat_100().ToString("f1");
        mViewObj.BrokenText.text = string.Format("破招: {0}%", str);
        if (av.PromDic.ContainsKey(PromType.Block))
            str = (av.PromDic[PromType.Block] + hero.Block).ToFloat_100().ToString("f1");
        else
            str = hero.Block.ToFloat_100().ToString("f1");
        mViewObj.BlockText.text = string.Format("招架: {0}%", str);
        if (av.PromDic.ContainsKey(PromType.Crit))
            str = (av.PromDic[PromType.Crit] + hero.Crit).ToFloat_100().ToString("f1");
        else
            str = hero.Crit.ToFloat_100().ToString("f1");
        mViewObj.CritText.text = string.Format("暴击: {0}%", str);
        // Label fields do not share names with their keys: MissText shows Dodge, DefCritText shows
        // Resilience, CritDmgText shows CritRate, DefCritDmgText shows Tough, and UpDmgText and
        // DownDmgText show DmgInc and DmgDec.
        if (av.PromDic.ContainsKey(PromType.Resilience))
            str = (av.PromDic[PromType.Resilience] + hero.Resilience).ToFloat_100().ToString("f1");
        else
            str = hero.Resilience.ToFloat_100().ToString("f1");
       
        mViewObj.DefCritText.text = string.Format("抗暴: {0}%", str);
        if (av.PromDic.ContainsKey(PromType.CritRate))
            str = (av.PromDic[PromType.CritRate] + hero.CritRate).ToFloat_100().ToString("f1");
        else
            str = hero.CritRate.ToFloat_100().ToString("f1");
        mViewObj.CritDmgText.text = string.Format("暴伤: {0}%", str);
        if (av.PromDic.ContainsKey(PromType.Tough))
            str = (av.PromDic[PromType.Tough] + hero.Tough).ToFloat_100().ToString("f1");
        else
            str = hero.Tough.ToFloat_100().ToString("f1");
        mViewObj.DefCritDmgText.text = string.Format("韧性: {0}%", str);        
        if (av.PromDic.ContainsKey(PromType.DmgInc))
            str = (av.PromDic[PromType.DmgInc] + hero.DmgInc).ToFloat_100().ToString("f1");
        else
            str = hero.DmgInc.ToFloat_100().ToString("f1");
        mViewObj.UpDmgText.text = string.Format("增伤: {0}%", str);
       
        if (av.PromDic.ContainsKey(PromType.DmgDec))
            str = (av.PromDic[PromType.DmgDec] + hero.DmgDec).ToFloat_100().ToString("f1");
        else
            str = hero.DmgDec.ToFloat_100().ToString("f1");
        mViewObj.DownDmgText.text = string.Format("减伤: {0}%",str);
    }

    /// <summary>
    /// Both tab handlers rebuild their panel on every click, so the slots and stat text reflect the
    /// avatar data as it is at that moment.
    /// </summary>
    private void BtnEvt_EnterConfigPanel()
    {
        InitConfigInfo();
    }

    private void BtnEvt_EnterDetailPanel()
    {
        InitDetailInfo();
    }

    /// <summary>
    /// Returns to the window for the current race stage, opening it with CloseUIEvent.CloseAll.
    /// Develop opens the stage-one window, RacePoint and RacePointEnd open the race-point window,
    /// and RaceMatchEnd opens the reward window. Any other stage, DevelopEnd included, opens
    /// nothing; in that stage InitDevelopEnd hides this button.
    /// </summary>
    void BtnEvt_Return()
    {
        var stage = PlayerPrefsBridge.Instance.AvatarAccessor.RaceStage;
        if (stage == AvatarRaceStage.Develop)
        {
            UIRootMgr.Instance.OpenWindow<Window_AvatarStageOne>(WinName.Window_AvatarStageOne, CloseUIEvent.CloseAll)
            .OpenWindow();
        }
        else if (stage == AvatarRaceStage.RacePoint || stage == AvatarRaceStage.RacePointEnd)
        {
            UIRootMgr.Instance.OpenWindow<Window_AvatarRacePoint>(WinName.Window_AvatarRacePoint, CloseUIEvent.CloseAll)
            .OpenWindow();
        }
        else if (stage == AvatarRaceStage.RaceMatch)
        {
            // A RaceMatchGradeIndex below 4 stays in the match window; 4 or above goes to
            // Window_AvatarRaceEight.
            if (PlayerPrefsBridge.Instance.AvatarAccessor.RaceMatchGradeIndex < 4)
            {
                UIRootMgr.Instance.OpenWindow<Window_AvatarRaceMatch>(WinName.Window_AvatarRaceMatch, CloseUIEvent.CloseAll)
                .OpenWindow();
            }
            else
            {
                UIRootMgr.Instance.OpenWindow<Window_AvatarRaceEight>(WinName.Window_AvatarRaceEight, CloseUIEvent.CloseAll)
                .OpenWindow();
            }
        }
        else if (stage == AvatarRaceStage.RaceMatchEnd)
        {
            UIRootMgr.Instance.OpenWindow<Window_AvatarRaceReward>(WinName.Window_AvatarRaceReward, CloseUIEvent.CloseAll)
            .OpenWindow();
        }
    }

    /// <summary>
    /// Opens the activity window on its daily tab and then closes this window.
    /// </summary>
    void BtnEvt_Exit()
    {
        UIRootMgr.Instance.OpenWindow<WindowBig_Activity>(WinName.WindowBig_Activity)
            .OpenWindow(WindowBig_Activity.ChildTab.DailyActivity);
        CloseWindow();
    }

    /// <summary>
    /// Shows the shared popup beside spell slot idx. Slots 0 to 2 put the arrow on the left at x
    /// -200, and slots 3 and up put it on the right at x 200. idx % 3 moves the box down 120 per
    /// row from y 540. For idx 4, value is 1, the arrow sits at 200 and the box at y 420.
    /// </summary>
    void BtnEvt_ShowSpellDetail(int idx, Spell spell)
    {
        // InfoDesc is handed to UIRootMgr.SetRootInTopLobby under this window's name before it is
        // shown.
        UIRootMgr.Instance.SetRootInTopLobby(WinName.Window_AvatarDetial, mViewObj.InfoDesc.transform);
        mViewObj.InfoDesc.SetActive(true);
        int value = idx % 3;
        if (idx < 3)
        {
            mViewObj.Arrow.anchoredPosition = new Vector2(-200, 4.4f);
            mViewObj.BgDesc.anchoredPosition = new Vector2(-380, 540 - value * 120);
        }
        else
        {
            mViewObj.Arrow.anchoredPosition = new Vector2(200, 4.4f);
            mViewObj.BgDesc.anchoredPosition = new Vector2(-380, 540 - value * 120);
        }
        mViewObj.TextDesc.text = spell.Desc;
        // The height is read after the text is set, so preferredHeight measures the new
        // description, and 60 is added to it.
        mViewObj.BgDesc.sizeDelta = new Vector2(710, mViewObj.TextDesc.preferredHeight + 60);

        // The mask click is bound again on each popup and only hides InfoDesc.
        UIExtend.SetOnClick(mViewObj.BtnMask, BtnEvt_CloseInfoDesc);
    }

    /// <summary>
    /// Pet slots are laid out two per row: an even idx puts the arrow on the left and an odd idx on
    /// the right, and idx / 2 moves the box down 120 per row from y 0. For idx 3 that gives row 1,
    /// odd, so the arrow sits at 200 and the box at y -120.
    /// </summary>
    void BtnEvt_ShowPetDetail(int idx, Pet pet)
    {
        UIRootMgr.Instance.SetRootInTopLobby(WinName.Window_AvatarDetial, mViewObj.InfoDesc.transform);
        mViewObj.InfoDesc.SetActive(true);
        var value = idx / 2;
        if (idx % 2 == 0)
        {
            mViewObj.Arrow.anchoredPosition = new Vector2(-200, 4.4f);
            mViewObj.BgDesc.anchoredPosition = new Vector2(-380, 0 - value * 120);
        }
        else
        {
            mViewObj.Arrow.anchoredPosition = new Vector2(200, 4.4f);
            mViewObj.BgDesc.anchoredPosition = new Vector2(-380, 0 - value * 120);
        }

        UIExtend.SetOnClick(mViewObj.BtnMask, BtnEvt_CloseInfoDesc);
        // The text is cleared first because the loop appends to it; each skill's description is
        // joined to the next with no separator.
        mViewObj.TextDesc.text = string.Empty;
        for (int i = 0; i < pet.Skill.Length; i++)
        {
            var spell = Spell.SpellFetcher.GetSpellByNoCopy(pet.Skill[i]);
            mViewObj.TextDesc.text += spell.Desc;
        }
        // Sized only after every skill description has been appended, so the box fits the full
        // joined text.
        mViewObj.BgDesc.sizeDelta = new Vector2(710, mViewObj.TextDesc.preferredHeight + 60);
    }

    void BtnEvt_CloseInfoDesc()
    {
        mViewObj.InfoDesc.SetActive(false);
    }

    /// <summary>
    /// Slot view for one spell or pet entry, binding its icon, name text and background button by
    /// name.
    /// </summary>
    public class Part_PlayerInfoBtn : SmallViewObj
    {
        public Image    IconItem;
        public Text     NameText;

        public Button   BgBtn;

        public Part_PlayerInfoBtn()
        {
          
        }

        /// <summary>
        /// Does nothing when View is already set; otherwise base.Init runs first and then the three
        /// children are looked up.
        /// </summary>
        public  override void Init(UIViewBase view)
        {
            if (View != null)
                return;
            base.Init(view);
            IconItem = view.GetCommon<Image>("IconItem");
            NameText = view.GetCommon<Text>("NameText");
            BgBtn = view.GetCommon<Button>("BgBtn");            
        }
    }

}
