/*
 * Shows a read-only summary of one child: a name and realm line, a base-attribute panel, and rows
 * of spell and pet slots. OpenWindow builds the widget lookup and the attribute panel on the first
 * opening and reuses them later. It then opens the window and runs Init, which fills the text,
 * hands the data to the panel and loads the icon atlas for InitAssem. InitAssem sizes two lists of
 * slot rows from one shared template and fills each row by its index, which also selects the
 * slot's type icon.
 */
using System.Collections.Generic;

public class Window_OtherChildInfo : WindowBase
{
    private ViewObj mViewObj;
    private Panel_ChildBaseAttribute mPanelBaseAttr;
    /// <summary>
    /// Row widgets for the spell slots; passed back to AddViewInstantiate with each opening's count
    /// and replaced by the list it returns.
    /// </summary>
    private List<ChildAssemItem> mSpellAssemItemList;
    private List<ChildAssemItem> mPetAssemItemList;

    public class ViewObj
    {
        public UnityEngine.UI.Text TextName;
        public UnityEngine.UI.Text TextState;
        public UnityEngine.GameObject PanelBaseAttr;
        public UnityEngine.GameObject Part_ItemAssem;
        public UnityEngine.Transform RootSpellItem;
        public UnityEngine.Transform RootPetItem;
        public UnityEngine.UI.Button BtnExit;

        public ViewObj(UIViewBase view)
        {
            TextName = view.GetCommon<UnityEngine.UI.Text>("TextName");
            TextState = view.GetCommon<UnityEngine.UI.Text>("TextState");
            PanelBaseAttr = view.GetCommon<UnityEngine.GameObject>("PanelBaseAttr");
            Part_ItemAssem = view.GetCommon<UnityEngine.GameObject>("Part_ItemAssem");
            RootSpellItem = view.GetCommon<UnityEngine.Transform>("RootSpellItem");
            RootPetItem = view.GetCommon<UnityEngine.Transform>("RootPetItem");
            BtnExit = view.GetCommon<UnityEngine.UI.Button>("BtnExit");
        }
    }

    public void OpenWindow(ChildData data, int[] petIdxs)
    {
        // Both lookups are built only on the first opening, so the prefab's widget names are
        // resolved once and the same ViewObj and panel component serve every later opening.
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }
        if (mPanelBaseAttr == null)
        {
            mPanelBaseAttr = UIExtend.CheckAddComponent<Panel_ChildBaseAttribute>(mViewObj.PanelBaseAttr);
        }

        OpenWin();
        Init(data, petIdxs);
    }

    private void Init(ChildData data, int[] petIdxs)
    {
        // The exit handler is registered again on every opening and closes with OpenHide.
        UIExtend.SetOnAduioClick(mViewObj.BtnExit, () =>
        {
            CloseWindow(CloseActionType.OpenHide);
        });

        // A child not found by its index falls back to the unknown-name label instead of failing.
        Child child = Child.ChildFetcher.GetChildByCopy(data.Idx);
        mViewObj.TextName.text = string.Format("姓名：{0}", child != null ? child.Name : "未知");
        mViewObj.TextState.text = string.Format("境界：{0}", data.ChildLevelUp.Name);

        mPanelBaseAttr.OpenPanel(data);

        // Both slot lists take their type icons from the shared IconAtlas prefab's SpritePrefab,
        // which is loaded here once per opening.
        UnityEngine.GameObject atlasPrefab = (UnityEngine.GameObject)SharedAsset.Instance.LoadSpritePrefabObj("IconAtlas");
        SpritePrefab iconSprite = atlasPrefab.GetComponent<SpritePrefab>();
        InitAssem(data, petIdxs, iconSprite);
    }

    private void InitAssem(ChildData data, int[] petIdxs, SpritePrefab commonSprite)
    {
        var spellList = data.GetAssemSpell();
        if (mSpellAssemItemList == null)
        {
            mSpellAssemItemList = new List<ChildAssemItem>();
        }
        // The returned list replaces the field. The loop below runs over its Count and reads
        // spellList at the same index, so slot i of the data lands in row i.
        mSpellAssemItemList = TAppUtility.Instance.AddViewInstantiate(mSpellAssemItemList,
                                                                   mViewObj.Part_ItemAssem,
                                                                   mViewObj.RootSpellItem,
                                                                   spellList.Length,
                                                                   true);
        for (int i = 0, len = mSpellAssemItemList.Count; i < len; i++)
        {
            var spell = spellList[i];
            var viewItem = mSpellAssemItemList[i];
            // The row index doubles as the Spell.PosType, so row order follows that enum's order:
            // row 0 gets the icon for PosType 0, and so on.
            viewItem.IconType.sprite = commonSprite.GetSprite(TUtility.TryGetSpellTypeString((Spell.PosType)i));
            // Disabling the Button component keeps the rows display-only in this window.
            viewItem.Btn.enabled = false;
            // An occupied slot shows the spell's colored name; a null slot hides the name and
            // shows the position's description in TextNull.
            if (spell != null)
            {
                viewItem.TextName.text = spell.ColorName;
                viewItem.TextName.gameObject.SetActive(true);
                viewItem.TextNull.gameObject.SetActive(false);
            }
            else
            {
                viewItem.TextNull.text = ((Spell.PosType)i).GetDesc();
                viewItem.TextName.gameObject.SetActive(false);
                viewItem.TextNull.gameObject.SetActive(true);
            }
        }

        if (mPetAssemItemList == null)
        {
            mPetAssemItemList = new List<ChildAssemItem>();
        }
        mPetAssemItemList = TAppUtility.Instance.AddViewInstantiate(mPetAssemItemList,
                                                                    mViewObj.Part_ItemAssem,
                                                                    mViewObj.RootPetItem,
                                                                    petIdxs.Length,
                                                                    true);
        // Pet rows are driven by petIdxs: each entry is looked up as a pet index, and its array
        // position is cast to Pet.PetTypeEnum for the icon. For example, petIdxs {5, 0, 8} gives
        // three rows whose icons are pet types 0, 1 and 2.
        for (int i = 0, len = petIdxs.Length; i < len; i++)
        {
            var viewItem = mPetAssemItemList[i];
            viewItem.IconType.sprite = commonSprite.GetSprite(TUtility.TryGetPetTypeString((Pet.PetTypeEnum)i));
            viewItem.Btn.enabled = false;
            var pet = Pet.PetFetcher.GetPetByCopy(petIdxs[i]);
            // When the lookup finds no pet, the row shows the type label from Pet.GetPetTypeStr
            // for that position instead of a name.
            if (pet != null)
            {
                viewItem.TextName.text = pet.ColorName;
                viewItem.TextName.gameObject.SetActive(true);
                viewItem.TextNull.gameObject.SetActive(false);
            }
            else
            {
                viewItem.TextNull.text = Pet.GetPetTypeStr(i);
                viewItem.TextName.gameObject.SetActive(false);
                viewItem.TextNull.gameObject.SetActive(true);
            }
        }
    }

    public override void CloseWindow(CloseActionType actionType = CloseActionType.None)
    {
        base.CloseWindow(actionType);
    }

    public class ChildAssemItem : SmallViewObj
    {
        public UnityEngine.UI.Image IconType;
        public UnityEngine.UI.Text TextName;
        public UnityEngine.UI.Text TextNull;
        public UnityEngine.UI.Button Btn;

        /// <summary>
        /// Init returns at once when View is already set, so a row reused across openings keeps its
        /// first widget lookup.
        /// </summary>
        public override void Init(UIViewBase view)
        {
            if (View != null)
            {
                return;
            }
            base.Init(view);

            IconType = view.GetCommon<UnityEngine.UI.Image>("IconType");
            TextName = view.GetCommon<UnityEngine.UI.Text>("TextName");
            TextNull = view.GetCommon<UnityEngine.UI.Text>("TextNull");
            Btn = view.GetCommon<UnityEngine.UI.Button>("Btn");
        }
    }
}
