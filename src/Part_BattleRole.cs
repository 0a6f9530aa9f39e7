/*
 * One fighter on the battle window: portrait, name, life and mana, and the companions it brings.
 * RoleUid is the uid its side acts under (BattleRecordStr.SideUid) and MyData its battle stats. A
 * strike lowers the life shown and pops the damage above the fighter for a moment.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sets up one fighter's panel and keeps its life and mana text current during a battle. Init binds
/// the widgets on its first call and, on every call, fills in the portrait, name and companions,
/// removes leftover damage pop-ups and shows life and mana. OnDamage passes through SetHp, so the
/// life text updates before the pop-up appears. Init must run first, because SetHp and OnDamage
/// read MyData and mWin.
/// </summary>
public class Part_BattleRole : MonoBehaviour
{
    /// <summary>
    /// How long a damage pop-up stays up, in seconds, at a play speed of 1.
    /// </summary>
    private const float DmgShowTime = 0.8f;

    public int RoleUid;
    public HeroDataMgr MyData;

    private Window_Battle mWin;
    private ViewObj mViewObj;

    public void Init(Window_Battle win, HeroDataMgr data, PVEHeroType heroType, int headIconIdx, List<int> pets, int side, int weaponQuality, Sect.SectType sect)
    {
        // The widgets are looked up only once, so calling Init again on the same panel reuses
        // them.
        if (mViewObj == null)
        {
            mViewObj = new ViewObj(GetComponent<UIViewBase>());
        }
        mWin = win;
        MyData = data;
        RoleUid = BattleRecordStr.SideUid(side, heroType);
        Part_NpcTex body = mViewObj.Body.gameObject.CheckAddComponent<Part_NpcTex>();
        // Only a Player with a positive head icon index gets the composed portrait built from sex,
        // sect and weapon quality; everyone else shows the hero's own icon.
        if (heroType == PVEHeroType.Player && headIconIdx > 0)
        {
            body.Init(win, headIconIdx, data.MyHero.MySex, sect, weaponQuality);
        }
        else
        {
            body.Init(win, data.MyHero.Icon);
        }
        mViewObj.TextName.text = data.MyHero.Name;
        List<string> petNames = new List<string>();
        foreach (int petIdx in pets)
        {
            // Indexes that find no companion are skipped, so fewer names can be shown than indexes
            // were given.
            Pet pet = Pet.PetFetcher.GetPetByCopy(petIdx);
            if (pet != null)
            {
                petNames.Add(pet.Name);
            }
        }
        mViewObj.TextPets.text = string.Join("、", petNames.ToArray());
        mViewObj.TextPets.gameObject.SetActive(petNames.Count > 0);
        // Clears pop-ups left over from an earlier fight when the panel is reused.
        for (int i = mViewObj.RootDmg.childCount - 1; i >= 0; i--)
        {
            Destroy(mViewObj.RootDmg.GetChild(i).gameObject);
        }
        FreshHpMp();
    }

    /// <summary>Sets the life left, as a round's end gives it.</summary>
    public void SetHp(int hp)
    {
        // Life never goes below zero: with CurHp 30 and a 50 hit, it shows 0.
        MyData.CurHp = Mathf.Max(0, hp);
        FreshHpMp();
    }

    public void OnDamage(int dmg)
    {
        SetHp(MyData.CurHp - dmg);
        GameObject dmgText = Instantiate(mWin.mViewObj.Part_DmgText, mViewObj.RootDmg);
        dmgText.GetComponent<Text>().text = string.Format("-{0}", dmg);
        dmgText.SetActive(true);
        // The lifetime shrinks as play speed rises: at a speed product of 2 it is 0.8/2 = 0.4 s.
        // The 0.01 floor keeps the divisor above zero, so a zero speed gives 80 s.
        Destroy(dmgText, DmgShowTime / Mathf.Max(BattleMgr.PLAY_TIME_RATIO * BattleMgr.PLAY_TIME_SCALE, 0.01f));
    }

    private void FreshHpMp()
    {
        mViewObj.TextHp.text = string.Format("生命 {0}/{1}", MyData.CurHp, MyData.BattleHp);
        mViewObj.TextMp.text = string.Format("灵力 {0}/{1}", MyData.CurMp, MyData.BattleMp);
    }

    public class ViewObj
    {
        public RawImage Body;
        public Text TextName;
        public Text TextHp;
        public Text TextMp;
        public Text TextPets;
        public Transform RootDmg;

        public ViewObj(UIViewBase view)
        {
            Body = view.GetCommon<RawImage>("Body");
            TextName = view.GetCommon<Text>("TextName");
            TextHp = view.GetCommon<Text>("TextHp");
            TextMp = view.GetCommon<Text>("TextMp");
            TextPets = view.GetCommon<Text>("TextPets");
            RootDmg = view.GetCommon<Transform>("RootDmg");
        }
    }
}
