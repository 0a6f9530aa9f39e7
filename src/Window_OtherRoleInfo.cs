/*
 * Shows another player's profile from an OtherRoleInfo record: name, sect, age, godhood, level and
 * head portrait, plus fixed slots for six spells, six pieces of equipment and three pets.
 * OpenWindow builds the widget lookup once and opens the window. It records whether the lobby's
 * bottom bar should come back on close, fills the profile through Init, hides that bar, and then
 * fills the slots in FreshAssemInfo. The exit button closes through CloseWin, which shows the bar
 * again when the flag was set. Slot widgets are held in lists whose index matches both the data
 * array index and the position enum used for icons.
 */
using System.Collections.Generic;

public class Window_OtherRoleInfo : WindowBase
{
    private ViewObj mViewObj;
    /// <summary>
    /// Set on each opening from OpenWindow; CloseWin reads it to decide whether to call
    /// SetDownRoot(true).
    /// </summary>
    private bool mActiveLobbyDownWhenClose;

    public Window_OtherRoleInfo() : base()
    {

    }

    public class ViewObj
    {
        public UnityEngine.UI.Text TextSect;
        public UnityEngine.UI.Text TextAge;
        public UnityEngine.UI.Text TextGodhood;
        public UnityEngine.UI.Text TextLevel;
        public UnityEngine.UI.Text TextName;
        public UnityEngine.UI.Button BtnExit;
        public UnityEngine.UI.RawImage IconHead;
        public UIViewBase ItemSpell0;
        public UIViewBase ItemSpell1;
        public UIViewBase ItemSpell2;
        public UIViewBase ItemSpell3;
        public UIViewBase ItemSpell4;
        public UIViewBase ItemSpell5;

        public UIViewBase ItemEquip0;
        public UIViewBase ItemEquip1;
        public UIViewBase ItemEquip2;
        public UIViewBase ItemEquip3;
        public UIViewBase ItemEquip4;
        public UIViewBase ItemEquip5;

        public UIViewBase ItemPet0;
        public UIViewBase ItemPet1;
        public UIViewBase ItemPet2;

        public List<AssemItemObj> EquipItemList;
        public List<AssemItemObj> PetItemList;
        public List<AssemItemObj> SpellItemList;

        /// <summary>
        /// Each named widget is resolved from the view by name. On a newly constructed ViewObj
        /// every field starts null, so every lookup runs here.
        /// </summary>
        public ViewObj(UIViewBase view)
        {
            if (TextSect == null)
            {
                TextSect = view.GetCommon<UnityEngine.UI.Text>("TextSect");
            }
            if (TextAge == null)
            {
                TextAge = view.GetCommon<UnityEngine.UI.Text>("TextAge");
            }
            if (TextGodhood == null)
            {
                TextGodhood = view.GetCommon<UnityEngine.UI.Text>("TextGodhood");
            }
            if (TextLevel == null)
            {
                TextLevel = view.GetCommon<UnityEngine.UI.Text>("TextLevel");
            }
            if (TextName == null)
            {
                TextName = view.GetCommon<UnityEngine.UI.Text>("TextName");
            }
            if (BtnExit == null)
            {
                BtnExit = view.GetCommon<UnityEngine.UI.Button>("BtnExit");
            }
            if (IconHead == null)
            {
                IconHead = view.GetCommon<UnityEngine.UI.RawImage>("IconHead");
            }

            if (ItemSpell0 == null)
            {
                ItemSpell0 = view.GetCommon<UIViewBase>("ItemSpell0");
            }
            if (ItemSpell1 == null)
            {
                ItemSpell1 = view.GetCommon<UIViewBase>("ItemSpell1");
            }
            if (ItemSpell2 == null)
            {
                ItemSpell2 = view.GetCommon<UIViewBase>("ItemSpell2");
            }
            if (ItemSpell3 == null)
            {
                ItemSpell3 = view.GetCommon<UIViewBase>("ItemSpell3");
            }
            if (ItemSpell4 == null)
            {
                ItemSpell4 = view.GetCommon<UIViewBase>("ItemSpell4");
            }
            if (ItemSpell5 == null)
            {
                ItemSpell5 = view.GetCommon<UIViewBase>("ItemSpell5");
            }

            if (ItemEquip0 == null)
            {
                ItemEquip0 = view.GetCommon<UIViewBase>("ItemEquip0");
            }
            if (ItemEquip1 == null)
            {
                ItemEquip1 = view.GetCommon<UIViewBase>("ItemEquip1");
            }
            if (ItemEquip2 == null)
            {
                ItemEquip2 = view.GetCommon<UIViewBase>("ItemEquip2");
            }
            if (ItemEquip3 == null)
            {
                ItemEquip3 = view.GetCommon<UIViewBase>("ItemEquip3");
            }
            if (ItemEquip4 == null)
            {
                ItemEquip4 = view.GetCommon<UIViewBase>("ItemEquip4");
            }
            if (ItemEquip5 == null)
            {
                ItemEquip5 = view.GetCommon<UIViewBase>("ItemEquip5");
            }

            if (ItemPet0 == null)
            {
                ItemPet0 = view.GetCommon<UIViewBase>("ItemPet0");
            }
            if (ItemPet1 == null)
            {
                ItemPet1 = view.GetCommon<UIViewBase>("ItemPet1");
            }
            if (ItemPet2 == null)
            {
                ItemPet2 = view.GetCommon<UIViewBase>("ItemPet2");
            }

            // The lists wrap the named slots in numeric order, so list index i is slot i, and
            // FreshAssemInfo depends on this to match array positions with enum positions. The
            // equipment and spell lists hold six entries each and the pet list holds three.
            if (EquipItemList == null)
            {
                EquipItemList = new List<AssemItemObj>();
                EquipItemList.Add(new AssemItemObj(ItemEquip0));
                EquipItemList.Add(new AssemItemObj(ItemEquip1));
                EquipItemList.Add(new AssemItemObj(ItemEquip2));
                EquipItemList.Add(new AssemItemObj(ItemEquip3));
                EquipItemList.Add(new AssemItemObj(ItemEquip4));
                EquipItemList.Add(new AssemItemObj(ItemEquip5));
            }
            if (SpellItemList == null)
            {
                SpellItemList = new List<AssemItemObj>();
                SpellItemList.Add(new AssemItemObj(ItemSpell0));
                SpellItemList.Add(new AssemItemObj(ItemSpell1));
                SpellItemList.Add(new AssemItemObj(ItemSpell2));
                SpellItemList.Add(new AssemItemObj(ItemSpell3));
                SpellItemList.Add(new AssemItemObj(ItemSpell4));
                SpellItemList.Add(new AssemItemObj(ItemSpell5));
            }
            if (PetItemList == null)
            {
                PetItemList = new List<AssemItemObj>();
                PetItemList.Add(new AssemItemObj(ItemPet0));
                PetItemList.Add(new AssemItemObj(ItemPet1));
                PetItemList.Add(new AssemItemObj(ItemPet2));
            }
        }
    }
    /// <summary>
    /// Holds the three child widgets of one slot view: the position icon, the filled-slot name and
    /// the empty-slot label.
    /// </summary>
    public class AssemItemObj
    {
        public UnityEngine.UI.Image IconType;
        public UnityEngine.UI.Text TextName;
        public UnityEngine.UI.Text TextNull;

        public AssemItemObj(UIViewBase view)
        {
            IconType = view.GetCommon<UnityEngine.UI.Image>("IconType");
            TextName = view.GetCommon<UnityEngine.UI.Text>("TextName");
            TextNull = view.GetCommon<UnityEngine.UI.Text>("TextNull");
        }
    }

    public void OpenWindow(NetRankBotting.OtherRoleInfo otherRole, bool activeLobbyDownWhenClose = false)
    {
        // The ViewObj is created on the first opening only and reused afterwards.
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }

        OpenWin();
        // Each opening replaces any value stored by an earlier opening.
        mActiveLobbyDownWhenClose = activeLobbyDownWhenClose;
        Init(otherRole);
        // The lobby's bottom bar is hidden while this window is open; only CloseWin shows it
        // again, and only when the flag is true.
        LobbySceneMainUIMgr.Instance.SetDownRoot(false);
        FreshAssemInfo(otherRole);
    }

    /// <summary>
    /// Closes through the base class first, then restores the lobby's bottom bar if the opener
    /// asked for it. The exit button uses this method.
    /// </summary>
    public void CloseWin(CloseActionType actionType = CloseActionType.None)
    {
        base.CloseWindow(actionType);
        if (mActiveLobbyDownWhenClose)
        {
            LobbySceneMainUIMgr.Instance.SetDownRoot(true);
        }
    }

    /// <summary>
    /// Only forwards to the base class and leaves the lobby's bottom bar as it is, so closing by
    /// this path does not read mActiveLobbyDownWhenClose.
    /// </summary>
    public override void CloseWindow(CloseActionType actionType = CloseActionType.None)
    {
        base.CloseWindow(actionType);
    }

    public void Init(NetRankBotting.OtherRoleInfo otherRole)
    {
        mViewObj.TextName.text = otherRole.Name;
        // The sect label keeps this default when the role has Sect.SectType.None or when no sect
        // config is found for its type.
        string sectStr = "无";
        if (otherRole.Sect != Sect.SectType.None)
        {
            Sect sectCfg = Sect.SectFetcher.GetSectByCopy(otherRole.Sect);
            if (sectCfg != null)
            {
                sectStr = sectCfg.Name;
            }
        }
        long time = AppTimer.CurTimeStampMsSecond;

        UnityEngine.GameObject atlasPrefab = (UnityEngine.GameObject)SharedAsset.Instance.LoadSpritePrefabObj("HeadIconAtlas");
        SpritePrefab headSprite = atlasPrefab.GetComponent<SpritePrefab>();
        // The portrait name is chosen from the icon id and the sex, then loaded as a Texture part
        // and assigned to the RawImage.
        var spriteIconHead = HeadIcon.GetHeadIcon(otherRole.IconHead, otherRole.Sex);
        mViewObj.IconHead.texture = GetAsset<UnityEngine.Texture>(SharedAsset.Instance.LoadSpritePart<UnityEngine.Texture>(spriteIconHead));

        mViewObj.TextSect.text = sectStr;
        // Age and level are formatted with suffixes. For example, a role at level 12 shows the
        // state name from HeroLevelUp followed by (12级).
        mViewObj.TextAge.text = string.Format("{0}岁", otherRole.Age);
        mViewObj.TextGodhood.text = God.GetGodhoodName(otherRole.Godhood);
        mViewObj.TextLevel.text = string.Format("{0}({1}级)", HeroLevelUp.GetStateName(otherRole.Level), otherRole.Level);

        // The handler is set on every Init and routes through CloseWin with OpenHide, so the
        // bottom-bar flag is honored on exit.
        UIExtend.SetOnAduioClick(mViewObj.BtnExit, () =>
        {
            CloseWin(CloseActionType.OpenHide);
        });
    }

    private void FreshAssemInfo(NetRankBotting.OtherRoleInfo otherRole)
    {
        // All three slot groups take their position icons from the IconAtlas prefab's
        // SpritePrefab.
        UnityEngine.GameObject atlasPrefab = (UnityEngine.GameObject)SharedAsset.Instance.LoadSpritePrefabObj("IconAtlas");
        SpritePrefab iconSprite = atlasPrefab.GetComponent<SpritePrefab>();
        var spellList = otherRole.SpellList;
        // The loop length comes from the server's array, and the widget list is indexed by the
        // same i, so each array position maps to the slot at that index.
        for (int i = 0, len = spellList.Length; i < len; i++)
        {
            Spell data = null;
            // Only ids above zero are looked up; zero or a negative id leaves data null, and the
            // slot is drawn as empty.
            if (spellList[i] > 0)
            {
                data = Spell.SpellFetcher.GetSpellByCopy(spellList[i]);
            }
            AssemItemObj item = mViewObj.SpellItemList[i];
            // The icon depends only on the position and is set whether or not the slot holds a
            // spell.
            item.IconType.sprite = iconSprite.GetSprite(TUtility.TryGetSpellTypeString((Spell.PosType)i));
            if (data != null)
            {
                item.TextName.text = data.ColorName;
                item.TextName.gameObject.SetActive(true);
                item.TextNull.gameObject.SetActive(false);
            }
            else
            {
                // An empty slot shows TextNull with whatever text the prefab carries, because this
                // method never assigns it.
                item.TextName.gameObject.SetActive(false);
                item.TextNull.gameObject.SetActive(true);
            }
        }

        var equipList = otherRole.EquipList;
        for (int i = 0, len = equipList.Length; i < len; i++)
        {
            Equip data = null;
            if (equipList[i] > 0)
            {
                data = Equip.EquipFetcher.GetEquipByCopy(equipList[i]);
            }
            AssemItemObj item = mViewObj.EquipItemList[i];
            item.IconType.sprite = iconSprite.GetSprite(TUtility.TryGetEquipIcon((Equip.PosType)i));
            if (data != null)
            {
                // Equipment names are colored by quality through TUtility.GetTextByQuality, while
                // spells and pets use their ColorName.
                item.TextName.text = TUtility.GetTextByQuality(data.Name, data.Quality);
                item.TextName.gameObject.SetActive(true);
                item.TextNull.gameObject.SetActive(false);
            }
            else
            {
                item.TextName.gameObject.SetActive(false);
                item.TextNull.gameObject.SetActive(true);
            }
        }

        var petList = otherRole.PetList;
        for (int i = 0, len = petList.Length; i < len; i++)
        {
            Pet data = null;
            if (petList[i] > 0)
            {
                data = Pet.PetFetcher.GetPetByCopy(petList[i]);
            }
            AssemItemObj item = mViewObj.PetItemList[i];
            // Pet positions are cast to Pet.PetTypeEnum for the icon, the same way spells use
            // Spell.PosType and equipment uses Equip.PosType.
            item.IconType.sprite = iconSprite.GetSprite(TUtility.TryGetPetTypeString((Pet.PetTypeEnum)i));
            if (data != null)
            {
                item.TextName.text = data.ColorName;
                item.TextName.gameObject.SetActive(true);
                item.TextNull.gameObject.SetActive(false);
            }
            else
            {
                item.TextName.gameObject.SetActive(false);
                item.TextNull.gameObject.SetActive(true);
            }
        }
    }
}
