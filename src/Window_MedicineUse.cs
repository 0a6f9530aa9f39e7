/*
 * Shows a picker of medicines for a breakthrough (Retreat) or meditation (Zazen) attempt and
 * reports the player's choice through a callback. OpenWindow stores the callback and calls Init,
 * which fills the chance or bonus header from the player's level and cave level and then rebuilds
 * the medicine list. Row objects are pooled in mMedicineItemList and reused across openings. Each
 * row's use button passes the item's Idx to the callback, the "no use" button passes 0, and the
 * back button closes without calling it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Linq;

public class Window_MedicineUse : WindowBase
{
    /// <summary>
    /// Cached references to the window's named UI parts, looked up once from the view.
    /// </summary>
    public class ViewObj
    {
        public GameObject Part_ItemMedicine;
        public Text TextTitleMain;
        public Text TextTitleChance;
        public Text TextSucessChance;
        public Button ButtonBack;
        public GridLayoutGroup RootMedicineItem;
        public Button BtnNoUse;
        public GameObject ScrollView;
        public Text TextNull;
        public ViewObj(UIViewBase view)
        {
            Part_ItemMedicine = view.GetCommon<GameObject>("Part_ItemMedicine");
            TextTitleMain = view.GetCommon<Text>("TextTitleMain");
            TextTitleChance = view.GetCommon<Text>("TextTitleChance");
            TextSucessChance = view.GetCommon<Text>("TextSucessChance");
            ButtonBack = view.GetCommon<Button>("ButtonBack");
            RootMedicineItem = view.GetCommon<GridLayoutGroup>("RootMedicineItem");
            BtnNoUse = view.GetCommon<Button>("BtnNoUse");
            ScrollView = view.GetCommon<GameObject>("ScrollView");
            TextNull = view.GetCommon<Text>("TextNull");
        }
        /// <summary>
        /// Moves the item grid back to y = 0 so a refreshed list starts scrolled to the top.
        /// </summary>
        public void ResetMedicineScroll()
        {
            Vector3 vec = this.RootMedicineItem.transform.localPosition;
            this.RootMedicineItem.transform.localPosition = new Vector3(vec.x, 0, vec.z);
        }
    }
    /// <summary>
    /// One pooled medicine row, bound to an instance of the Part_ItemMedicine template.
    /// </summary>
    public class MedicineUseItemObj
    {
        public Image IconMedicine;
        public Text TextItemName;
        public Text TextEffect;
        public Button BtnUse;
        public GameObject LackTips;
        public GameObject gameobject;

        public MedicineUseItemObj(UIViewBase view)
        {
            IconMedicine = view.GetCommon<Image>("IconMedicine");
            TextItemName = view.GetCommon<Text>("TextItemName");
            TextEffect = view.GetCommon<Text>("TextEffect");
            BtnUse = view.GetCommon<Button>("BtnUse");
            LackTips = view.GetCommon<GameObject>("LackTips");
            gameobject = view.gameObject;
        }

        public void Init(string IconString, string ItemName, string Effect)
        {
            this.TextItemName.text = ItemName;
            this.TextEffect.text = Effect;
        }
    }
    /// <summary>
    /// Built on the first OpenWindow and reused afterwards.
    /// </summary>
    private ViewObj mViewObj;
    /// <summary>
    /// Row pool that only grows: rows beyond the current list are hidden, not destroyed.
    /// </summary>
    private List<MedicineUseItemObj> mMedicineItemList;
    private Action<int> mUseCallback;
    /// <summary>
    /// The callback must be stored before Init runs, because Init wires buttons that invoke it.
    /// </summary>
    public void OpenWindow(Item.ItemEffectType type, Action<int> useCallback)
    {
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(mViewBase);
        }
        mUseCallback = useCallback;

        this.OpenWin();
        this.Init(type);
    }

    public override void CloseWindow(CloseActionType actionType = CloseActionType.None)
    {
        base.CloseWindow(actionType);
    }

    public void Init(Item.ItemEffectType type)
    {
        // The cave is looked up by the player's cave level and supplies the cave part of both
        // header texts.
        int iLvUnlock = PlayerPrefsBridge.Instance.PlayerData.CaveLevel;
        Cave curToCave = Cave.CaveFetcher.GetCaveByCopy((int)iLvUnlock);

        if (type == Item.ItemEffectType.Retreat)
        {
            mViewObj.TextTitleChance.text = "当前成功率";
            HeroLevelUp curToLvUp = HeroLevelUp.LevelUpFetcher.GetLevelUpByCopy((int)PlayerPrefsBridge.Instance.PlayerData.Level);
            // Config values are stored in hundredths of a percent and summed, then capped at 100.
            // For example, a level value of 5000 and a cave value of 1500 give 50 + 15 = 65%.
            mViewObj.TextSucessChance.text = String.Format("突破成功率: {0}%", Mathf.Min(100, ((float)curToLvUp.CurStateRetreatProp) / 100 + ((float)curToCave.RetreatProp) / 100));

            // While guide step 16 is unfinished, the guide highlights the "no use" button and its
            // action runs BtnEvt_NoUse.
            if (!Window_Guide.IsStepFinished(GuideStepNum._16.ToInt()))
            {
                Window_Guide.CheckGuide(GuideStepNum._16.ToInt(), this.mViewObj.BtnNoUse.transform, this.mViewObj.BtnNoUse, () =>
                {
                    this.BtnEvt_NoUse();
                });
            }
        }
        else if (type == Item.ItemEffectType.Zazen)
        {
            mViewObj.TextTitleChance.text = "当前增益效果";
            // Both bonuses are shown as value / 100 percent. For example, PercentExp 2500 displays
            // as 25%.
            mViewObj.TextSucessChance.text = String.Format("经验加成: {0}%     潜能加成: {1}%", ((float)curToCave.PercentExp) / 100, ((float)curToCave.PercentPotential) / 100);
            
            if (!Window_Guide.IsStepFinished(GuideStepNum._22.ToInt()))
            {
                Window_Guide.CheckGuide(GuideStepNum._22.ToInt(), this.mViewObj.BtnNoUse.transform, this.mViewObj.BtnNoUse, () =>
                {
                    this.BtnEvt_NoUse();
                });
            }
        }
    
        UIExtend.SetOnAduioClick(this.mViewObj.ButtonBack, this.BtnEvt_BtnBackClick);
        UIExtend.SetOnAduioClick(this.mViewObj.BtnNoUse, this.BtnEvt_NoUse);

        FreshMedicineList(type);
    }

    void FreshMedicineList(Item.ItemEffectType type)
    {
        // Candidates are all items with this effect type. A candidate is kept only if the player's
        // level is within its inclusive MinUseLevel..MaxUseLevel range and the player's store
        // returns an item for its Idx.
        List<Item> CurMedicineList = Item.GetEffectItemsAll(type);
        List<Item> ConfigMedicineList = new List<Item>();
        int CurLevel = PlayerPrefsBridge.Instance.PlayerData.Level;

        for (int i = 0; i < CurMedicineList.Count; i++)
        {
            if (CurLevel >= CurMedicineList[i].MinUseLevel && CurLevel <= CurMedicineList[i].MaxUseLevel)
            {
                Item TempItem = PlayerPrefsBridge.Instance.GetItemByIdx(CurMedicineList[i].Idx);
                if (TempItem != null)
                {
                    // The held count is copied onto the config item so that row text and button
                    // state can read CurNum.
                    CurMedicineList[i].CurNum = TempItem.CurNum;
                    ConfigMedicineList.Add(CurMedicineList[i]);//获取可用的药物
                }
            }
        }

        if (mMedicineItemList == null)
            mMedicineItemList = new List<MedicineUseItemObj>();

        // Creates just enough new rows to cover the list. Existing rows are reused in order.
        if (mMedicineItemList.Count < ConfigMedicineList.Count)
        {
            for (int k = mMedicineItemList.Count; k < ConfigMedicineList.Count; k++)
            {
                GameObject item = GameObject.Instantiate(this.mViewObj.Part_ItemMedicine);
                TUtility.SetParent(item.transform, this.mViewObj.RootMedicineItem.transform, false, true);

                MedicineUseItemObj medicineitem = new MedicineUseItemObj(item.GetComponent<UIViewBase>());
                this.mMedicineItemList.Add(medicineitem);
            }
        }

        for (int j = 0; j < ConfigMedicineList.Count; j++)
        {
            Item CurItem = ConfigMedicineList[j];

            mMedicineItemList[j].gameobject.SetActive(true);

            // The effect text divides EffectMisc values by 100 to get a percent. For Retreat,
            // EffectMisc[0] is a state passed to TryGetStateName and EffectMisc[1] is the chance,
            // capped at 100.
            if (type == Item.ItemEffectType.Zazen)
            {
                //打坐药
                mMedicineItemList[j].Init("测试",
                    string.Format("{0}{1}", CurItem.Name, CurItem.CurNum > 0 ? "×" + CurItem.CurNum : string.Empty),
                    string.Format("打坐收益加成：{0}%", ((float)CurItem.EffectMisc[0]) / 100)
                    );
            }
            else
                if (type == Item.ItemEffectType.Retreat)
                {
                    //突破丹
                    mMedicineItemList[j].Init("测试",
                        string.Format("{0}{1}", CurItem.Name, CurItem.CurNum > 0 ? "×" + CurItem.CurNum : string.Empty),
                        string.Format("{0}突破成功率+{1}%", TUtility.TryGetStateName(CurItem.EffectMisc[0]), Mathf.Min(100f, ((float)CurItem.EffectMisc[1]) / 100))
                        );
                }

            // The Idx is copied into a per-iteration local so each row's click handler reports its
            // own item.
            int indexTempIdx = CurItem.Idx;

            // Items present in the store with a count of 0 are still listed, but they show the
            // lack tip in place of the use button.
            mMedicineItemList[j].BtnUse.gameObject.SetActive(CurItem.CurNum > 0);
            mMedicineItemList[j].LackTips.gameObject.SetActive(CurItem.CurNum <= 0);
            UIExtend.SetOnAduioClick(mMedicineItemList[j].BtnUse, () => { BtnEvt_MedicineUse(indexTempIdx); });
        }

        // Hides pooled rows left over from a previous, longer list.
        for (int j = ConfigMedicineList.Count; j < mMedicineItemList.Count; j++)
        {
            mMedicineItemList[j].gameobject.SetActive(false);
        }

        // With no usable medicine, the scroll view is swapped for a hint text chosen by effect
        // type.
        if (ConfigMedicineList.Count <= 0)
        {
            if (type == Item.ItemEffectType.Zazen)
                this.mViewObj.TextNull.text = LobbyDialogue.GetDescStr("desc_getway_medicine_zazen");
            else if (type == Item.ItemEffectType.Retreat)
                this.mViewObj.TextNull.text = LobbyDialogue.GetDescStr("desc_getway_medicine_retreat");

            this.mViewObj.TextNull.gameObject.SetActive(true);
            this.mViewObj.ScrollView.SetActive(false);
        }
        else
        {
            this.mViewObj.TextNull.gameObject.SetActive(false);
            this.mViewObj.ScrollView.SetActive(true);
        }

        this.mViewObj.ResetMedicineScroll();
    }
    /// <summary>
    /// Closes the window first, then reports the chosen item's Idx to the caller.
    /// </summary>
    public void BtnEvt_MedicineUse(int tempIdx)
    {
        this.CloseWindow();
        if (this.mUseCallback != null)
            this.mUseCallback(tempIdx);
    }
    public void BtnEvt_NoUse()
    {
        this.CloseWindow();
        // 0 tells the caller that no medicine was chosen.
        if (this.mUseCallback != null)
            this.mUseCallback(0);
    }
    public void BtnEvt_BtnBackClick()
    {
        // The callback is cleared before closing, so backing out reports nothing to the caller.
        this.mUseCallback = null;
        this.CloseWindow();
    }
}
