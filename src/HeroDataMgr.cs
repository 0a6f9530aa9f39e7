/*
 * Wraps a hero with its level data, equipment, permanent spells and timed buffs. Each stat getter
 * passes the hero's base stat to GetAttValue, which adds the level bonus, then equipment main and
 * sub values, then spell bonuses, in that order. AddBuff and RoundFresh keep BuffList current
 * round by round, but GetAttValue does not read BuffList. ResetHpMp fills current HP and MP from
 * BattleHp and BattleMp when they are set, and otherwise from the computed maximums.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroDataMgr
{
    public Hero MyHero;

    public List<Spell> SpellList = new List<Spell>();
    public List<Equip> EquipList = new List<Equip>();
    public List<Spell> BuffList = new List<Spell>();

    //是否VIP
    public bool isVIP;

    /// <summary>
    /// Null when no level was given. GetLevel then reports 1 and GetAttValue adds no level bonus.
    /// </summary>
    private HeroLevelUp mLevelData;

    public HeroDataMgr(int idx, int level = 0)
    {
        FreshBaseHero(idx, level);
    }

    /// <summary>
    /// Keeps the passed Hero object itself rather than a fetched copy, so CurHp and CurMp writes
    /// reach the caller's instance.
    /// </summary>
    public HeroDataMgr(Hero hero, int level = 0)
    {
        MyHero = hero;
        SetLevel(level);
    }

    /// <summary>
    /// A BattleHp or BattleMp of 0 counts as unset and falls back to the full computed value. A
    /// stored battle value of exactly 0 cannot be restored through this method.
    /// </summary>
    public void ResetHpMp()
    {
        if (BattleHp != 0)
            MyHero.CurHp = BattleHp;
        else
            MyHero.CurHp = GetHp();

        if (BattleMp != 0)
            MyHero.CurMp = BattleMp;
        else
            MyHero.CurMp = GetMp();
    }

    /// <summary>
    /// Replaces MyHero with a fresh copy of the hero entry. A level of 0 or less keeps any existing
    /// mLevelData instead of clearing it.
    /// </summary>
    public void FreshBaseHero(int heroIdx, int level = 0)
    {
        MyHero = Hero.HeroFetcher.GetHeroByCopy(heroIdx);

        if (level > 0) mLevelData = HeroLevelUp.LevelUpFetcher.GetLevelUpByCopy(level);
    }



    /// <summary>
    /// Advances buffs one round. Signet and SignetBuff entries with the listed misc types are never
    /// counted down here; they are removed once CurDuration equals Duration. Signet entries with
    /// other misc types are left as they are. All other buffs lose one round and are removed at 0
    /// or below. Null entries are skipped and stay in the list.
    /// </summary>
    public void RoundFresh()
    {
        for (int i = 0; i < BuffList.Count; i++)
        {
            if (BuffList[i] != null)
            {
                if (BuffList[i].EffectType == Spell.EffectTypeEnum.Signet || BuffList[i].EffectType == Spell.EffectTypeEnum.SignetBuff)
                {
                    if (BuffList[i].EffectMisc == Spell.EffectMiscType.ThunderSignet  ||
                        BuffList[i].EffectMisc == Spell.EffectMiscType.HitSignet      ||
                        BuffList[i].EffectMisc == Spell.EffectMiscType.DodgeSignet    ||
                        BuffList[i].EffectMisc == Spell.EffectMiscType.CritSignet     ||
                        BuffList[i].EffectMisc == Spell.EffectMiscType.BlockSignet    ||
                        BuffList[i].EffectMisc == Spell.EffectMiscType.HurtSignet)
                    {
                        // Example: a Signet with Duration 3 reaches CurDuration 3 on its third
                        // AddBuff and is removed at the next RoundFresh. AddRound gives a
                        // SignetBuff CurDuration = Duration, so with these misc types it is
                        // removed on the first round after being added, unless forceDuration set
                        // another value.
                        if (BuffList[i].CurDuration == BuffList[i].Duration)
                        {
                            // Stepping i back after RemoveAt makes the loop check the element that
                            // shifted into slot i; without it that element would be skipped.
                            BuffList.RemoveAt(i);
                            i--;
                        }
                    }
                }
                else
                {
                    // A buff with CurDuration 1 drops to 0 here and is removed in this same pass.
                    BuffList[i].CurDuration = BuffList[i].CurDuration - 1;
                    if (BuffList[i].CurDuration <= 0)
                    {
                        BuffList.RemoveAt(i);
                        i--;
                    }
                }
            }
        }
    }

    //如果原来存在了buff  那么就刷新持续时间
    public void AddBuff(int spellIdx, int forceDuration)
    {
        // The fresh copy is used only when no buff with this Idx exists yet. An existing buff is
        // refreshed in place and the copy is dropped.
        var spell = Spell.SpellFetcher.GetSpellByCopy(spellIdx);
        for (int i = 0; i < BuffList.Count; i++)
        {
            if (BuffList[i].Idx == spellIdx)
            {
                AddRound(BuffList[i], forceDuration);
                return;
            }
        }

        // A new buff is added only if the lookup found a spell and its EffectMisc is not None.
        // CurDuration is zeroed first so that a Signet starts its count at 1.
        if (spell != null && spell.EffectMisc != Spell.EffectMiscType.None)
        {
            spell.CurDuration = 0;
            AddRound(spell, forceDuration);
            BuffList.Add(spell);
        }
    }

    /// <summary>
    /// A forceDuration above 0 overrides everything. Otherwise a Signet counts up by one per call,
    /// while any other type, SignetBuff included, resets to its full Duration: a non-signet with
    /// Duration 3 and CurDuration 1 goes back to 3.
    /// </summary>
    private void AddRound(Spell spell, int forceDuration)
    {
        if (forceDuration > 0)
        {
            spell.CurDuration = forceDuration;
            return;
        }
        if (spell.EffectType == Spell.EffectTypeEnum.Signet)
        {
            spell.CurDuration += 1;
        }
        else
        {
            spell.CurDuration = spell.Duration;
        }
    }

    /// <summary>
    ///     计算属性值
    /// </summary>
    public int GetAttValue(PromType promTy, int originVal)
    {
         // Level bonuses apply only to Attack, both defences, Hp and Mp.
         if (mLevelData != null)
        {
            switch (promTy)
            {
                case PromType.Attack:
                    originVal += mLevelData.Attack;
                    break;
                case PromType.DefPhysical:
                    originVal += mLevelData.DefPhysical;
                    break;
                case PromType.DefMagic:
                    originVal += mLevelData.DefMagic;
                    break;
                case PromType.Hp:
                    originVal += mLevelData.Hp;
                    break;
                case PromType.Mp:
                    originVal += mLevelData.Mp;
                    break;
            }
        }

        for (int i = 0; i < EquipList.Count; i++)
        {
            Equip equip = EquipList[i];

            // The main value is taken from PromValue at the equipment's Quality, and only when
            // Quality is a valid index into that array.
            if (equip.MainPromType == promTy && equip.Quality >= 0 && equip.PromValue.Length > equip.Quality)
                originVal += equip.PromValue[equip.Quality];

            // Sets the number of active sub-stats: Quality when it is below both array lengths,
            // otherwise the shorter of the two lengths. Quality 2 with four entries each uses the
            // first two. Quality 5 with lengths 4 and 3 uses three. A negative Quality gives a
            // negative count and no sub-stats.
            int len = equip.Quality < equip.SubType.Length && equip.Quality < equip.SubValue.Length ? equip.Quality : (equip.SubType.Length >= equip.SubValue.Length ? equip.SubValue.Length : equip.SubType.Length);
            for (int j = 0; j < len; j++)
            {
                PromType propType = equip.SubType[j];
                int value = equip.SubValue[j];

                if (propType == promTy)
                    originVal += value;
            }
        }

        for (int i = 0; i < SpellList.Count; i++)
        {
            Spell spell = SpellList[i];

            // PromMisc 1 adds PromValue as a flat amount. PromMisc 2 scales the running total,
            // which already holds the level, equipment and earlier spell bonuses, so SpellList
            // order matters and two percentage spells compound. Other PromMisc values add nothing.
            if (spell.PromType == promTy)
            {
                if (spell.PromMisc == 1)
                {
                    originVal += spell.PromValue;
                }
                else if (spell.PromMisc == 2)
                {
                    var addVal = originVal * spell.PromValue.ToFloat_10000();
                    originVal = Mathf.RoundToInt(addVal + originVal);
                }
            }
        }

        return originVal;
    }

    /// <summary>
    ///     获取等级
    /// </summary>
    public int GetLevel()
    {
        return mLevelData == null ? 1 : mLevelData.Level;
    }

    /// <summary>
    ///     设置等级
    /// </summary>
    public void SetLevel(int level)
    {
        if (level == 0) return;
        // Refetches level data only when the level changes. A level of 0 returns early and keeps
        // the current data.
        if (mLevelData == null || (mLevelData != null && mLevelData.Level != level))
        {
            mLevelData = HeroLevelUp.LevelUpFetcher.GetLevelUpByCopy(level);
        }
    }

    /// <summary>
    ///     获取血量
    /// </summary>
    public int GetHp()
    {
        return GetAttValue(PromType.Hp, MyHero.Hp);
    }

    /// <summary>
    ///     获取蓝量
    /// </summary>
    public int GetMp()
    {
        return GetAttValue(PromType.Mp, MyHero.Mp);
    }

    /// <summary>
    ///     当前血量
    /// </summary>
    public int CurHp
    {
        get { return MyHero.CurHp; }
        set { MyHero.CurHp = value; }
    }

    /// <summary>
    ///     当前蓝量
    /// </summary>
    public int CurMp
    {
        get { return MyHero.CurMp; }
        set { MyHero.CurMp = value; }
    }

    /// <summary>
    /// Battle leftovers read by ResetHpMp, where 0 means no value.
    /// </summary>
    public int BattleHp { get; set; }

    public int BattleMp { get; set; }

    /// <summary>
    ///     获取攻击
    /// </summary>
    public int GetAttack()
    {
        return GetAttValue(PromType.Attack, MyHero.Attack);
    }

    /// <summary>
    ///     获取物理防御
    /// </summary>
    public int GetDefPhysical()
    {
        return GetAttValue(PromType.DefPhysical, MyHero.DefPhysical);
    }

    /// <summary>
    ///     获取魔防
    /// </summary>
    public int GetDefMagic()
    {
        return GetAttValue(PromType.DefMagic, MyHero.DefMagic);
    }

    public int GetStr()
    {
        return GetAttValue(PromType.Str, MyHero.Str);
    }

    public int GetMana()
    {
        return GetAttValue(PromType.Mana, MyHero.Mana);
    }

    public int GetMind()
    {
        return GetAttValue(PromType.Mind, MyHero.Mind);
    }

    public int GetCon()
    {
        return GetAttValue(PromType.Con, MyHero.Con);
    }

    public int GetVit()
    {
        return GetAttValue(PromType.Vit, MyHero.Vit);
    }

    public int GetHit()
    {
        return GetAttValue(PromType.Hit, MyHero.Hit);
    }

    public int GetDodge()
    {
        return GetAttValue(PromType.Dodge, MyHero.Dodge);
    }

    public int GetCrit()
    {
        return GetAttValue(PromType.Crit, MyHero.Crit);
    }

    public int GetResilience()
    {
        return GetAttValue(PromType.Resilience, MyHero.Resilience);
    }

    public int GetCritRate()
    {
        return GetAttValue(PromType.CritRate, MyHero.CritRate);
    }

    public int GetTough()
    {
        return GetAttValue(PromType.Tough, MyHero.Tough);
    }

    public int GetBlock()
    {
        return GetAttValue(PromType.Block, MyHero.Block);
    }

    public int GetBroken()
    {
        return GetAttValue(PromType.Broken, MyHero.Broken);
    }

    public int GetDmgInc()
    {
        return GetAttValue(PromType.DmgInc, MyHero.DmgInc);
    }

    public int GetDmgDec()
    {
        return GetAttValue(PromType.DmgDec, MyHero.DmgDec);
    }

    public int GetYinDmgInc()
    {
        return GetAttValue(PromType.YinDmgInc, MyHero.YinDmgInc);
    }

    public int GetYinDmgDec()
    {
        return GetAttValue(PromType.YinDmgDec, MyHero.YinDmgDec);
    }

    public int GetYangDmgInc()
    {
        return GetAttValue(PromType.YangDmgInc, MyHero.YangDmgInc);
    }

    public int GetYangDmgDec()
    {
        return GetAttValue(PromType.YangDmgDec, MyHero.YangDmgDec);
    }

    public int GetIceDmgInc()
    {
        return GetAttValue(PromType.IceDmgInc, MyHero.IceDmgInc);
    }

    public int GetIceDmgDec()
    {
        return GetAttValue(PromType.IceDmgDec, MyHero.IceDmgDec);
    }

    public int GetFireDmgInc()
    {
        return GetAttValue(PromType.FireDmgInc, MyHero.FireDmgInc);
    }

    public int GetFireDmgDec()
    {
        return GetAttValue(PromType.FireDmgDec, MyHero.FireDmgDec);
    }

    public int GetThunderDmgInc()
    {
        return GetAttValue(PromType.ThunderDmgInc, MyHero.ThunderDmgInc);
    }

    public int GetThunderDmgDec()
    {
        return GetAttValue(PromType.ThunderDmgDec, MyHero.ThunderDmgDec);
    }

    public int GetPoisonDmgInc()
    {
        return GetAttValue(PromType.PoisonDmgInc, MyHero.PoisonDmgInc);
    }

    public int GetPoisonDmgDec()
    {
        return GetAttValue(PromType.PoisonDmgDec, MyHero.PoisonDmgDec);
    }
}
