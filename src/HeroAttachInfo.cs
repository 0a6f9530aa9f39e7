/// <summary>
/// Gathers a hero's stat bonuses in two buckets. Attach sends each bonus by its isPct flag either
/// to a HeroAttachNum, which keeps one running integer total per stat, or to a HeroAttachPct.
/// Combine merges another HeroAttach into this one bucket by bucket, or takes it back out when
/// isAdd is false. HeroAttachNum's getters then add each stat's flat total onto a base value that
/// the caller supplies.
/// </summary>
public class HeroAttach
{
    /// <summary>
    /// Both buckets are created in the constructor and never reassigned, so they are never null.
    /// </summary>
    private HeroAttachNum mNumAttach;
    private HeroAttachPct mPctAttach;

    public HeroAttach()
    {
        mNumAttach = new HeroAttachNum();
        mPctAttach = new HeroAttachPct();
    }

    /// <summary>
    /// These return the live bucket objects, not copies, so calling Attach or Combine on them
    /// changes this HeroAttach.
    /// </summary>
    public HeroAttachNum NumAttach { get { return mNumAttach; } }
    public HeroAttachPct PctAttach { get { return mPctAttach; } }

    /// <summary>
    /// A negative num lowers the total, so the same call can both apply and cancel a bonus.
    /// </summary>
    public void Attach(PromType ty, int num, bool isPct)
    {
        if (isPct) mPctAttach.Attach(ty, num);
        else mNumAttach.Attach(ty, num);
    }

    /// <summary>
    /// Removing with isAdd false undoes an earlier add of the same attach, provided that attach has
    /// not changed in between. Passing this object itself doubles the flat totals when adding and
    /// zeroes them when removing.
    /// </summary>
    public void Combine(HeroAttach attach, bool isAdd = true)
    {
        mNumAttach.Combine(attach.mNumAttach, isAdd);
        mPctAttach.Combine(attach.mPctAttach, isAdd);
    }
}

/// <summary>
/// Holds one integer total per stat. Every total starts at 0 and only changes through Attach and
/// Combine.
/// </summary>
public class HeroAttachNum
{
    private int mHp;
    private int mMp;
    private int mAttack;
    private int mDefPhysical;
    private int mDefMagic;
    private int mStr;
    private int mMana;
    private int mMind;
    private int mCon;
    private int mVit;
    private int mLuk;
    private int mHit;
    private int mDodge;
    private int mCrit;
    private int mResilience;
    private int mCritRate;
    private int mTough;
    private int mBlock;
    private int mBroken;

    private int mDmgInc;//伤害加深
    private int mDmgDec;//伤害减免

    private int mYinDmgInc;//阴属术法伤害加深
    private int mYinDmgDec;//阴属术法伤害减免

    private int mYangDmgInc;//阳属术法伤害加深
    private int mYangDmgDec;//阳属术法伤害减免

    private int mIceDmgInc;//寒属术法伤害加深
    private int mIceDmgDec;//寒属术法伤害减免

    private int mFireDmgInc;//炎属术法伤害加深
    private int mFireDmgDec;//炎属术法伤害减免

    private int mThunderDmgInc;//雷属术法伤害加深
    private int mThunderDmgDec;//雷属术法伤害减免

    private int mPoisonDmgInc;//毒属术法伤害加深
    private int mPoisonDmgDec;//毒属术法伤害减免

    public HeroAttachNum()
    {
    }

    /// <summary>
    /// Each call adds num to the one field that matches ty. Adding a new stat means adding it to
    /// this switch, to both branches of Combine, and a getter. The arithmetic runs in C#'s default
    /// unchecked context, so a total past int.MaxValue wraps to a negative number.
    /// </summary>
    public void Attach(PromType ty, int num)
    {
        switch (ty)
        {
            // None, and any PromType with no case here, is ignored without an error.
            case PromType.None:
                break;
            case PromType.Hp:
                mHp += num;
                break;
            case PromType.Mp:
                mMp += num;
                break;
            case PromType.Attack:
                mAttack += num;
                break;
            case PromType.DefPhysical:
                mDefPhysical += num;
                break;
            case PromType.DefMagic:
                mDefMagic += num;
                break;
            case PromType.Str:
                mStr += num;
                break;
            case PromType.Mana:
                mMana += num;
                break;
            case PromType.Mind:
                mMind += num;
                break;
            case PromType.Con:
                mCon += num;
                break;
            case PromType.Vit:
                mVit += num;
                break;
            case PromType.Luk:
                mLuk += num;
                break;
            case PromType.Hit:
                mHit += num;
                break;
            case PromType.Dodge:
                mDodge += num;
                break;
            case PromType.Crit:
                mCrit += num;
                break;
            case PromType.Resilience:
                mResilience += num;
                break;
            case PromType.CritRate:
                mCritRate += num;
                break;
            case PromType.Tough:
                mTough += num;
                break;
            case PromType.Block:
                mBlock += num;
                break;
            case PromType.Broken:
                mBroken += num;
                break;
            case PromType.DmgInc:
                mDmgInc += num;
                break;
            case PromType.DmgDec:
                mDmgDec += num;
                break;
            case PromType.YinDmgInc:
                mYinDmgInc += num;
                break;
            case PromType.YinDmgDec:
                mYinDmgDec += num;
                break;
            case PromType.YangDmgInc:
                mYangDmgInc += num;
                break;
            case PromType.YangDmgDec:
                mYangDmgDec += num;
                break;
            case PromType.IceDmgInc:
                mIceDmgInc += num;
                break;
            case PromType.IceDmgDec:
                mIceDmgDec += num;
                break;
            case PromType.FireDmgInc:
                mFireDmgInc += num;
                break;
            case PromType.FireDmgDec:
                mFireDmgDec += num;
                break;
            case PromType.ThunderDmgInc:
                mThunderDmgInc += num;
                break;
            case PromType.ThunderDmgDec:
                mThunderDmgDec += num;
                break;
            case PromType.PoisonDmgInc:
                mPoisonDmgInc += num;
                break;
            case PromType.PoisonDmgDec:
                mPoisonDmgDec += num;
                break;
        }
    }

    /// <summary>
    /// Each total from the other object is added to or subtracted from the matching field here, one
    /// field at a time. The other object is only read, never modified.
    /// </summary>
    public void Combine(HeroAttachNum attach, bool isAdd = true)
    {
        if (isAdd)
        {
            mHp += attach.mHp;
            mMp += attach.mMp;
            mAttack += attach.mAttack;
            mDefPhysical += attach.mDefPhysical;
            mDefMagic += attach.mDefMagic;
            mStr += attach.mStr;
            mMana += attach.mMana;
            mMind += attach.mMind;
            mCon += attach.mCon;
            mVit += attach.mVit;
            mLuk += attach.mLuk;
            mHit += attach.mHit;
            mDodge += attach.mDodge;
            mCrit += attach.mCrit;
            mResilience += attach.mResilience;
            mCritRate += attach.mCritRate;
            mTough += attach.mTough;
            mBlock += attach.mBlock;
            mBroken += attach.mBroken;

            mDmgInc += attach.mDmgInc;
            mDmgDec += attach.mDmgDec;

            mYinDmgInc += attach.mYinDmgInc;
            mYinDmgDec += attach.mYinDmgDec;

            mYangDmgInc += attach.mYangDmgInc;
            mYangDmgDec += attach.mYangDmgDec;

            mIceDmgInc += attach.mIceDmgInc;
            mIceDmgDec += attach.mIceDmgDec;

            mFireDmgInc += attach.mFireDmgInc;
            mFireDmgDec += attach.mFireDmgDec;

            mThunderDmgInc += attach.mThunderDmgInc;
            mThunderDmgDec += attach.mThunderDmgDec;

            mPoisonDmgInc += attach.mPoisonDmgInc;
            mPoisonDmgDec += attach.mPoisonDmgDec;
        }
        else
        {
            // Subtracting undoes an add exactly. For example, an Hp total of 50 becomes 70 after
            // adding an attach with 20 and returns to 50 after removing it.
            mHp -= attach.mHp;
            mMp -= attach.mMp;
            mAttack -= attach.mAttack;
            mDefPhysical -= attach.mDefPhysical;
            mDefMagic -= attach.mDefMagic;
            mStr -= attach.mStr;
            mMana -= attach.mMana;
            mMind -= attach.mMind;
            mCon -= attach.mCon;
            mVit -= attach.mVit;
            mLuk -= attach.mLuk;
            mHit -= attach.mHit;
            mDodge -= attach.mDodge;
            mCrit -= attach.mCrit;
            mResilience -= attach.mResilience;
            mCritRate -= attach.mCritRate;
            mTough -= attach.mTough;
            mBlock -= attach.mBlock;
            mBroken -= attach.mBroken;

            mDmgInc -= attach.mDmgInc;
            mDmgDec -= attach.mDmgDec;

            mYinDmgInc -= attach.mYinDmgInc;
            mYinDmgDec -= attach.mYinDmgDec;

            mYangDmgInc -= attach.mYangDmgInc;
            mYangDmgDec -= attach.mYangDmgDec;

            mIceDmgInc -= attach.mIceDmgInc;
            mIceDmgDec -= attach.mIceDmgDec;

            mFireDmgInc -= attach.mFireDmgInc;
            mFireDmgDec -= attach.mFireDmgDec;

            mThunderDmgInc -= attach.mThunderDmgInc;
            mThunderDmgDec -= attach.mThunderDmgDec;

            mPoisonDmgInc -= attach.mPoisonDmgInc;
            mPoisonDmgDec -= attach.mPoisonDmgDec;
        }
    }

    public int GetHp(int fromValue)
    {
        // The flat bonus is added to the base and no bounds are applied. For example, a base of
        // 100 with a total of 30 gives 130, and with a total of -120 gives -20.
        return fromValue + mHp;
    }

    public int GetMp(int fromValue)
    {
        return fromValue + mMp;
    }

    public int GetAttack(int fromValue)
    {
        return fromValue + mAttack;
    }

    public int GetDefPhysical(int fromValue)
    {
        return fromValue + mDefPhysical;
    }

    public int GetDefMagic(int fromValue)
    {
        return fromValue + mDefMagic;
    }

    public int GetStr(int fromValue)
    {
        return fromValue + mStr;
    }

    public int GetMana(int fromValue)
    {
        return fromValue + mMana;
    }

    public int GetMind(int fromValue)
    {
        return fromValue + mMind;
    }

    public int GetCon(int fromValue)
    {
        return fromValue + mCon;
    }

    public int GetVit(int fromValue)
    {
        return fromValue + mVit;
    }

    public int GetLuk(int fromValue)
    {
        return fromValue + mLuk;
    }

    public int GetHit(int fromValue)
    {
        return fromValue + mHit;
    }

    public int GetDodge(int fromValue)
    {
        return fromValue + mDodge;
    }

    public int GetCrit(int fromValue)
    {
        return fromValue + mCrit;
    }

    public int GetResilience(int fromValue)
    {
        return fromValue + mResilience;
    }

    public int GetCritRate(int fromValue)
    {
        // The rate total is a plain integer added to the base. Any scaling to a percentage happens
        // in the caller.
        return fromValue + mCritRate;
    }

    public int GetTough(int fromValue)
    {
        return fromValue + mTough;
    }

    public int GetBlock(int fromValue)
    {
        return fromValue + mBlock;
    }

    public int GetBroken(int fromValue)
    {
        return fromValue + mBroken;
    }

    public int GetDmgInc(int fromValue)
    {
        // The general damage-increase total adds to the base in the same way as the per-element
        // totals below it.
        return fromValue + mDmgInc;
    }

    public int GetDmgDec(int fromValue)
    {
        return fromValue + mDmgDec;
    }

    public int GetYinDmgInc(int fromValue)
    {
        return fromValue + mYinDmgInc;
    }

    public int GetYinDmgDec(int fromValue)
    {
        return fromValue + mYinDmgDec;
    }

    public int GetYangDmgInc(int fromValue)
    {
        return fromValue + mYangDmgInc;
    }

    public int GetYangDmgDec(int fromValue)
    {
        return fromValue + mYangDmgDec;
    }

    public int GetIceDmgInc(int fromValue)
    {
        return fromValue + mIceDmgInc;
    }

    public int GetIceDmgDec(int fromValue)
    {
        return fromValue + mIceDmgDec;
    }

    public int GetFireDmgInc(int fromValue)
    {
        return fromValue + mFireDmgInc;
    }

    public int GetFireDmgDec(int fromValue)
    {
        return fromValue + mFireDmgDec;
    }

    public int GetThunderDmgInc(int fromValue)
    {
        return fromValue + mThunderDmgInc;
    }

    public int GetThunderDmgDec(int fromValue)
    {
        return fromValue + mThunderDmgDec;
    }

    public int GetPoisonDmgInc(int fromValue)
    {
        return fromValue + mPoisonDmgInc;
    }

    public int GetPoisonDmgDec(int fromValue)
    {
        // As with every getter here, a zero total returns the base unchanged.
        return fromValue + mPoisonDmgDec;
    }
}
