/*
 * Shows the spells and pets of the current avatar beside those of the developed avatar, lets the
 * player tap any entry for a description popup, and sends the keep-or-discard choice to the
 * server. Init builds the ViewObj once and gets four row lists from
 * TAppUtility.AddViewInstantiate, each sized to the count of its data list. It then fills the rows
 * and binds click handlers that capture the column root, the row index and the spell or pet. Both
 * description methods share one InfoDesc popup and place its arrow and background by column and
 * row. BtnEvt_Replace registers a reply handler before sending; that handler hides the panel,
 * calls the parent window's InitIntroducePanel and unregisters itself.
 */
using System.IO;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class Panel_Replace : MonoBehaviour
{
    /// <summary>
    /// Row views for the four columns. They are kept across Init calls and replaced by whatever
    /// AddViewInstantiate returns.
    /// </summary>
    List<Part_AvatarInfo> mOldSpellPart_AvatarInfo;
    List<Part_AvatarInfo> mNewSpellPart_AvatarInfo;
    List<Part_AvatarInfo> mOldPetPart_AvatarInfo;
    List<Part_AvatarInfo> mNewPetPart_AvatarInfo;

    ViewObj mViewObj;
    Window_AvatarStageOne mParentWin;

    /// <summary>
    /// Loaded on the first Init only and reused after that.
    /// </summary>
    SpritePrefab mIconAtlas;

    public class ViewObj
    {
        public Transform OldSpellRoot;
        public Transform NewSpellRoot;
        public Transform OldPetRoot;
        public Transform NewPetRoot;
        public Button BtnAbandon;
        public Button BtnReplace;
        public GameObject Part_AvatarInfo;

        public Text TextSpellDesc;
        public GameObject InfoDesc;
        public RectTransform Arrow;
        public RectTransform BgDesc;
        public Button BtnMask;

        public ViewObj(UIViewBase view)
        {
            OldSpellRoot = view.GetCommon<Transform>("OldSpellRoot");
            NewSpellRoot = view.GetCommon<Transform>("NewSpellRoot");
            OldPetRoot = view.GetCommon<Transform>("OldPetRoot");
            NewPetRoot = view.GetCommon<Transform>("NewPetRoot");
            BtnAbandon = view.GetCommon<Button>("BtnAbandon");
            BtnReplace = view.GetCommon<Button>("BtnReplace");
            Part_AvatarInfo = view.GetCommon<GameObject>("Part_AvatarInfo");

            TextSpellDesc = view.GetCommon<Text>("TextSpellDesc");
            InfoDesc = view.GetCommon<GameObject>("InfoDesc");
            Arrow = view.GetCommon<RectTransform>("Arrow");
            BgDesc = view.GetCommon<RectTransform>("BgDesc");
            BtnMask = view.GetCommon<Button>("BtnMask");
        }
    }

    public class Part_AvatarInfo : SmallViewObj
    {
        public Image IconItem;
        public Text NameText;
        public Button BgBtn;

        /// <summary>
        /// Skips the lookups when View is already set, so repeated Init calls do not look up the
        /// controls again.
        /// </summary>
        public override void Init(UIViewBase view)
        {
            if (View != null)
                return;
            IconItem = view.GetCommon<Image>("IconItem");
            NameText = view.GetCommon<Text>("NameText");
            BgBtn = view.GetCommon<Button>("BgBtn");
        }
    }

    public void Init(Window_AvatarStageOne win)
    {
        if (null == mViewObj)
        {
            // The control lookups run only on the first Init.
            mViewObj = new ViewObj(GetComponent<UIViewBase>());
        }

        gameObject.SetActive(true);

        UIRootMgr.Instance.SetRootInTopLobby(WinName.Window_AvatarStageOne, transform, true);

        mParentWin = win;

        // If any list is null, all four are recreated together.
        if (null == mOldPetPart_AvatarInfo || null == mOldSpellPart_AvatarInfo || null == mNewPetPart_AvatarInfo || null == mNewSpellPart_AvatarInfo)
        {
            mOldPetPart_AvatarInfo = new List<Part_AvatarInfo>();
            mOldSpellPart_AvatarInfo = new List<Part_AvatarInfo>();
            mNewPetPart_AvatarInfo = new List<Part_AvatarInfo>();
            mNewSpellPart_AvatarInfo = new List<Part_AvatarInfo>();
        }

        AvatarData oldData = PlayerPrefsBridge.Instance.AvatarAccessor.AvatarData;
        AvatarData newData = PlayerPrefsBridge.Instance.AvatarDevelopAccessor.DevelopAvatarData;

        // Each column asks for as many rows as its data list has entries.
        mOldPetPart_AvatarInfo = TAppUtility.Instance.AddViewInstantiate(mOldPetPart_AvatarInfo, mViewObj.Part_AvatarInfo, mViewObj.OldPetRoot, oldData.PetList.Count, true);
        mOldSpellPart_AvatarInfo = TAppUtility.Instance.AddViewInstantiate(mOldSpellPart_AvatarInfo, mViewObj.Part_AvatarInfo, mViewObj.OldSpellRoot, oldData.SpellList.Count, true);

        mNewPetPart_AvatarInfo = TAppUtility.Instance.AddViewInstantiate(mNewPetPart_AvatarInfo, mViewObj.Part_AvatarInfo, mViewObj.NewPetRoot, newData.PetList.Count, true);
        mNewSpellPart_AvatarInfo = TAppUtility.Instance.AddViewInstantiate(mNewSpellPart_AvatarInfo, mViewObj.Part_AvatarInfo, mViewObj.NewSpellRoot, newData.SpellList.Count, true);

        if (mIconAtlas == null)
        {
            GameObject go = SharedAsset.Instance.LoadSpritePrefabObj("IconAtlas") as GameObject;
            mIconAtlas = go.GetComponent<SpritePrefab>();
        }

        // Spell slots are grouped by type: attack spells fill rows 0, 1, 2…, defense spells fill
        // the rows after the attack spells, and any other type goes to the last row. For example,
        // four spells [Atk, Def, Atk, Atk] land in rows 0, 3, 1, 2.
        int atkIndex = 0;
        int defIndex = 0;
        for (int i = 0; i < oldData.SpellList.Count; ++i)
        {
            if (Spell.SpellFetcher.GetSpellByNoCopy(oldData.SpellList[i]).Type == Spell.SpellTypeEnum.Atk)
                defIndex++;
        }
        int SpIndex;
        for(int i = 0; i < mOldSpellPart_AvatarInfo.Count; ++i)
        {
            Spell spell = Spell.SpellFetcher.GetSpellByNoCopy(oldData.SpellList[i]);

            if (spell.Type == Spell.SpellTypeEnum.Atk)
            {
                SpIndex = atkIndex;
                atkIndex++;
            }
            else if(spell.Type == Spell.SpellTypeEnum.Def)
            {
                SpIndex = defIndex;
                defIndex++;
            }
            else
            {
                SpIndex = mOldSpellPart_AvatarInfo.Count - 1;
            }
            // Rows are addressed by SpIndex, not by i, so the display order follows spell type
            // rather than list order.
            mOldSpellPart_AvatarInfo[SpIndex].IconItem.gameObject.SetActive(true);
            mOldSpellPart_AvatarInfo[SpIndex].IconItem.sprite = mIconAtlas.GetSprite(spell.Icon);
            mOldSpellPart_AvatarInfo[SpIndex].NameText.text = spell.ColorName;
            Transform parent = mViewObj.OldSpellRoot;
            // SpIndex is declared outside the loop and i is shared across iterations, so both are
            // copied into locals. This gives each click closure its own row index.
            int idx = SpIndex;
            UIExtend.SetOnClick(mOldSpellPart_AvatarInfo[SpIndex].BgBtn, delegate()
            {
                BtnEvt_ShowSpellDes(parent, idx, spell);
            });
        }

        for(int i = 0; i < mOldPetPart_AvatarInfo.Count; ++i)
        {
            // The modulo wraps the row index onto the pet list.
            Pet pet = Pet.PetFetcher.GetPetByCopy(oldData.PetList[i % oldData.PetList.Count]);

            mOldPetPart_AvatarInfo[i].IconItem.gameObject.SetActive(true);
            mOldPetPart_AvatarInfo[i].IconItem.sprite = mIconAtlas.GetSprite(TUtility.TryGetPetIcon(pet.Type));
            mOldPetPart_AvatarInfo[i].NameText.text = pet.ColorName;
            Transform parent = mViewObj.OldPetRoot;
            int idx = i;
            UIExtend.SetOnClick(mOldPetPart_AvatarInfo[i].BgBtn, delegate()
            {
                BtnEvt_ShowPetDes(parent, idx, pet);
            });
        }

        // The counters are reset so the new avatar's spells use the same slot layout as the old
        // column.
        atkIndex = 0;
        defIndex = 0;
        for (int i = 0; i < newData.SpellList.Count; ++i)
        {
            if (Spell.SpellFetcher.GetSpellByNoCopy(newData.SpellList[i]).Type == Spell.SpellTypeEnum.Atk)
                defIndex++;
        }
        for (int i = 0; i < mNewSpellPart_AvatarInfo.Count; ++i)
        {
            Spell spell = Spell.SpellFetcher.GetSpellByNoCopy(newData.SpellList[i]);

            if (spell.Type == Spell.SpellTypeEnum.Atk)
            {
                SpIndex = atkIndex;
                atkIndex++;
            }
            else if (spell.Type == Spell.SpellTypeEnum.Def)
            {
                SpIndex = defIndex;
                defIndex++;
            }
            else
            {
                SpIndex = mNewSpellPart_AvatarInfo.Count - 1;
            }
            mNewSpellPart_AvatarInfo[SpIndex].IconItem.gameObject.SetActive(true);
            mNewSpellPart_AvatarInfo[SpIndex].IconItem.sprite = mIconAtlas.GetSprite(spell.Icon);
            mNewSpellPart_AvatarInfo[SpIndex].NameText.text = spell.ColorName;
            Transform parent = mViewObj.NewSpellRoot;
            int idx = SpIndex;
            UIExtend.SetOnClick(mNewSpellPart_AvatarInfo[SpIndex].BgBtn, delegate()
            {
                BtnEvt_ShowSpellDes(parent, idx, spell);
            });
        }

        for (int i = 0; i < mNewPetPart_AvatarInfo.Count; ++i)
        {
            Pet pet = Pet.PetFetcher.GetPetByCopy(newData.PetList[i % newData.PetList.Count]);
            mNewPetPart_AvatarInfo[i].IconItem.gameObject.SetActive(true);
            mNewPetPart_AvatarInfo[i].IconItem.sprite = mIconAtlas.GetSprite(TUtility.TryGetPetIcon(pet.Type));
            mNewPetPart_AvatarInfo[i].NameText.text = pet.ColorName;
            Transform parent = mViewObj.NewPetRoot;
            int idx = i;
            UIExtend.SetOnClick(mNewPetPart_AvatarInfo[i].BgBtn, delegate()
            {
                BtnEvt_ShowPetDes(parent, idx, pet);
            });
        }

        // Both buttons share one request. Abandon sends false and Replace sends true.
        UIExtend.SetOnAduioClick(mViewObj.BtnAbandon, delegate()
        {
            BtnEvt_Replace(false);
        });

        UIExtend.SetOnAduioClick(mViewObj.BtnReplace, delegate()
        {
            BtnEvt_Replace(true);
        });
    }

    void BtnEvt_ShowSpellDes(Transform parent, int idx, Spell spell)
    {
        UIRootMgr.Instance.SetRootInTopLobby(WinName.Window_AvatarStageOne, mViewObj.InfoDesc.transform, true);
        mViewObj.InfoDesc.SetActive(true);
        // The column is chosen by the root's name. The old column puts the arrow at x −200 and the
        // other column at x +200. The background y drops 100 per row from 445, so row 2 gives 245.
        if (parent.name == "OldSpellRoot")
        {
            mViewObj.Arrow.anchoredPosition = new Vector2(-200, 4.4f);
            mViewObj.BgDesc.anchoredPosition = new Vector2(-345, 445 - idx * 100);
        }
        else
        {
            mViewObj.Arrow.anchoredPosition = new Vector2(200, 4.4f);
            mViewObj.BgDesc.anchoredPosition = new Vector2(-345, 445 - idx * 100);
        }
        // Rebound on every open; tapping the mask only hides the popup.
        UIExtend.SetOnClick(mViewObj.BtnMask, delegate()
        {
            mViewObj.InfoDesc.SetActive(false);
        });
        mViewObj.TextSpellDesc.text = spell.Desc;
        // The text is assigned before its preferredHeight is read, so the height fits the new
        // text. Width is fixed at 710, and 60 is added to the height as padding.
        mViewObj.BgDesc.sizeDelta = new Vector2(710, mViewObj.TextSpellDesc.preferredHeight + 60);

    }

    void BtnEvt_ShowPetDes(Transform parent, int idx, Pet pet)
    {
        UIRootMgr.Instance.SetRootInTopLobby(WinName.Window_AvatarStageOne, mViewObj.InfoDesc.transform, true);
        mViewObj.InfoDesc.SetActive(true);

        if (parent.name == "OldPetRoot")
        {
            mViewObj.Arrow.anchoredPosition = new Vector2(-200, 4.4f);
            // Pet popups start lower than spell popups: row 0 is at y −345 and row 1 at −445.
            mViewObj.BgDesc.anchoredPosition = new Vector2(-345, -345 - idx * 100);
        }
        else
        {
            mViewObj.Arrow.anchoredPosition = new Vector2(200, 4.4f);
            mViewObj.BgDesc.anchoredPosition = new Vector2(-345, -345 - idx * 100);
        }
        UIExtend.SetOnClick(mViewObj.BtnMask, delegate()
        {
            mViewObj.InfoDesc.SetActive(false);
        });
        // Each pet skill becomes "name：desc". A line break is added before every entry after the
        // first, giving one skill per line.
        string desc = string.Empty;
        for (int i = 0; i < pet.Skill.Length; ++i)
        {
            Spell spell = Spell.SpellFetcher.GetSpellByCopy(pet.Skill[i]);
            if (desc != string.Empty)
            {
                desc += "\r\n";
            }
            desc += string.Format("{0}：{1}", spell.Name, spell.Desc);
        }
        mViewObj.TextSpellDesc.text = desc;
        mViewObj.BgDesc.sizeDelta = new Vector2(710, mViewObj.TextSpellDesc.preferredHeight + 60);

    }

    void BtnEvt_Replace(bool isReplace)
    {
        // The loading flag stays set until the server reply handler clears it.
        UIRootMgr.Instance.IsLoading = true;

        // The handler is registered before sending so the reply cannot arrive unhandled.
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.AvatarDeveLopEndChoose, S2C_AvatarDeveLopEndChoose);
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_AvatarDeveLopEndChoose(isReplace));
    }

    void S2C_AvatarDeveLopEndChoose(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        // The reply body is not read, so any reply with this code closes the panel.
        mParentWin.InitIntroducePanel();
        gameObject.SetActive(false);
        // Unregistering keeps later messages with this code from reaching the hidden panel.
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.AvatarDeveLopEndChoose, null);
    }
}
