/*
 * Keeps one multiplier per hero attribute, each starting at 1.0, the factor that leaves a value
 * unchanged. Attach adds a single bonus to the multiplier chosen by PromType. Combine adds or
 * removes everything another instance holds by working with each multiplier's distance from 1.0.
 * The Get methods apply a multiplier to a base value supplied by the caller and round to an int,
 * so the object holds only factors and never the scaled stats.
 */
using UnityEngine;

public class HeroAttachPct
{
    /// <summary>
    /// Every multiplier starts at 1.0. A fresh instance therefore returns each base value
    /// unchanged, and Combine relies on this baseline when it subtracts 1.0.
    /// </summary>
    private float mHpPct = 1.0f;
    private float mMpPct = 1.0f;
    private float mAttackPct = 1.0f;
    private float mDefPhysicalPct = 1.0f;
    private float mDefMagicPct = 1.0f;
    private float mStrPct = 1.0f;
    private float mManaPct = 1.0f;
    private float mMindPct = 1.0f;
    private float mConPct = 1.0f;
    private float mVitPct = 1.0f;
    private float mLukPct = 1.0f;
    private float mHitPct = 1.0f;
    private float mDodgePct = 1.0f;
    private float mCritPct = 1.0f;
    private float mResiliencePct = 1.0f;
    private float mCritRatePct = 1.0f;
    private float mToughPct = 1.0f;
    private float mBlockPct = 1.0f;
    private float mBrokenPct = 1.0f;
    /// <summary>
    /// General damage increase and decrease factors, kept apart from the element-specific pairs
    /// below.
    /// </summary>
    private float mDmgIncPct = 1.0f;
    private float mDmgDecPct = 1.0f;
    /// <summary>
    /// Each element has its own increase and decrease factor. Attach and Combine touch them one by
    /// one, so a general DmgInc bonus does not move any element factor.
    /// </summary>
    private float mYinDmgIncPct = 1.0f;
    private float mYinDmgDecPct = 1.0f;
    private float mYangDmgIncPct = 1.0f;
    private float mYangDmgDecPct = 1.0f;
    private float mIceDmgIncPct = 1.0f;
    private float mIceDmgDecPct = 1.0f;
    private float mFireDmgIncPct = 1.0f;
    private float mFireDmgDecPct = 1.0f;
    private float mThunderDmgIncPct = 1.0f;
    private float mThunderDmgDecPct = 1.0f;
    private float mPoisonDmgIncPct = 1.0f;
    private float mPoisonDmgDecPct = 1.0f;

    /// <summary>
    /// Adds one bonus, converted by ToFloat_10000, to the multiplier for ty. Bonuses add rather
    /// than multiply: two calls for Hp both raise mHpPct by their converted amounts, and a negative
    /// num lowers it.
    /// </summary>
    public void Attach(PromType ty, int num)
    {
        // The switch has no default branch, so a PromType value not listed here changes nothing.
        switch (ty)
        {
            case PromType.None:
                break;
            case PromType.Hp:
                // mHpPct starts at 1.0, so after one Attach(Hp, n) it equals 1.0 plus the
                // converted n, and GetHp scales by that sum.
                mHpPct += num.ToFloat_10000();
                break;
            case PromType.Mp:
                mMpPct += num.ToFloat_10000();
                break;
            case PromType.Attack:
                mAttackPct += num.ToFloat_10000();
                break;
            case PromType.DefPhysical:
                mDefPhysicalPct += num.ToFloat_10000();
                break;
            case PromType.DefMagic:
                mDefMagicPct += num.ToFloat_10000();
                break;
            case PromType.Str:
                mStrPct += num.ToFloat_10000();
                break;
            case PromType.Mana:
                mManaPct += num.ToFloat_10000();
                break;
            case PromType.Mind:
                mMindPct += num.ToFloat_10000();
                break;
            case PromType.Con:
                mConPct += num.ToFloat_10000();
                break;
            case PromType.Vit:
                mVitPct += num.ToFloat_10000();
                break;
            case PromType.Luk:
                mLukPct += num.ToFloat_10000();
                break;
            case PromType.Hit:
                mHitPct += num.ToFloat_10000();
                break;
            case PromType.Dodge:
                mDodgePct += num.ToFloat_10000();
                break;
            case PromType.Crit:
                mCritPct += num.ToFloat_10000();
                break;
            case PromType.Resilience:
                mResiliencePct += num.ToFloat_10000();
                break;
            case PromType.CritRate:
                mCritRatePct += num.ToFloat_10000();
                break;
            case PromType.Tough:
                mToughPct += num.ToFloat_10000();
                break;
            case PromType.Block:
                mBlockPct += num.ToFloat_10000();
                break;
            case PromType.Broken:
                mBrokenPct += num.ToFloat_10000();
                break;
            case PromType.DmgInc:
                mDmgIncPct += num.ToFloat_10000();
                break;
            case PromType.DmgDec:
                mDmgDecPct += num.ToFloat_10000();
                break;
            case PromType.YinDmgInc:
                mYinDmgIncPct += num.ToFloat_10000();
                break;
            case PromType.YinDmgDec:
                mYinDmgDecPct += num.ToFloat_10000();
                break;
            case PromType.YangDmgInc:
                mYangDmgIncPct += num.ToFloat_10000();
                break;
            case PromType.YangDmgDec:
                mYangDmgDecPct += num.ToFloat_10000();
                break;
            case PromType.IceDmgInc:
                mIceDmgIncPct += num.ToFloat_10000();
                break;
            case PromType.IceDmgDec:
                mIceDmgDecPct += num.ToFloat_10000();
                break;
            case PromType.FireDmgInc:
                mFireDmgIncPct += num.ToFloat_10000();
                break;
            case PromType.FireDmgDec:
                mFireDmgDecPct += num.ToFloat_10000();
                break;
            case PromType.ThunderDmgInc:
                mThunderDmgIncPct += num.ToFloat_10000();
                break;
            case PromType.ThunderDmgDec:
                mThunderDmgDecPct += num.ToFloat_10000();
                break;
            case PromType.PoisonDmgInc:
                mPoisonDmgIncPct += num.ToFloat_10000();
                break;
            case PromType.PoisonDmgDec:
                mPoisonDmgDecPct += num.ToFloat_10000();
                break;
        }
    }

    /// <summary>
    /// Merges another instance into this one using only attach's offset from 1.0 for each
    /// attribute, so its neutral 1.0 is not counted a second time. With isAdd false the same
    /// offsets are subtracted, which reverses an earlier add of an unchanged attach. attach must
    /// not be null.
    /// </summary>
    public void Combine(HeroAttachPct attach, bool isAdd = true)
    {
        if (isAdd)
        {
            // Example: mHpPct 1.2 combined with attach.mHpPct 1.1 gives 1.2 + 0.1 = 1.3. Combining
            // with a fresh instance adds 0 everywhere.
            mHpPct += attach.mHpPct - 1.0f;
            mMpPct += attach.mMpPct - 1.0f;
            mAttackPct += attach.mAttackPct - 1.0f;
            mDefPhysicalPct += attach.mDefPhysicalPct - 1.0f;
            mDefMagicPct += attach.mDefMagicPct - 1.0f;
            mStrPct += attach.mStrPct - 1.0f;
            mManaPct += attach.mManaPct - 1.0f;
            mMindPct += attach.mMindPct - 1.0f;
            mConPct += attach.mConPct - 1.0f;
            mVitPct += attach.mVitPct - 1.0f;
            mLukPct += attach.mLukPct - 1.0f;
            mHitPct += attach.mHitPct - 1.0f;
            mDodgePct += attach.mDodgePct - 1.0f;
            mCritPct += attach.mCritPct - 1.0f;
            mResiliencePct += attach.mResiliencePct - 1.0f;
            mCritRatePct += attach.mCritRatePct - 1.0f;
            mToughPct += attach.mToughPct - 1.0f;
            mBlockPct += attach.mBlockPct - 1.0f;
            mBrokenPct += attach.mBrokenPct - 1.0f;
            mDmgIncPct += attach.mDmgIncPct - 1.0f;
            mDmgDecPct += attach.mDmgDecPct - 1.0f;
            mYinDmgIncPct += attach.mYinDmgIncPct - 1.0f;
            mYinDmgDecPct += attach.mYinDmgDecPct - 1.0f;
            mYangDmgIncPct += attach.mYangDmgIncPct - 1.0f;
            mYangDmgDecPct += attach.mYangDmgDecPct - 1.0f;
            mIceDmgIncPct += attach.mIceDmgIncPct - 1.0f;
            mIceDmgDecPct += attach.mIceDmgDecPct - 1.0f;
            mFireDmgIncPct += attach.mFireDmgIncPct - 1.0f;
            mFireDmgDecPct += attach.mFireDmgDecPct - 1.0f;
            mThunderDmgIncPct += attach.mThunderDmgIncPct - 1.0f;
            mThunderDmgDecPct += attach.mThunderDmgDecPct - 1.0f;
            mPoisonDmgIncPct += attach.mPoisonDmgIncPct - 1.0f;
            mPoisonDmgDecPct += attach.mPoisonDmgDecPct - 1.0f;
        }
        else
        {
            // Reverse path: with mHpPct 1.3 and attach.mHpPct 1.1 the result is 1.3 - 0.1 = 1.2.
            // Float rounding can leave a tiny residue after an add and a remove. Nothing clamps
            // the result, so removing more than was added can push a multiplier below 1.0 or below
            // 0.
            mHpPct -= attach.mHpPct - 1.0f;
            mMpPct -= attach.mMpPct - 1.0f;
            mAttackPct -= attach.mAttackPct - 1.0f;
            mDefPhysicalPct -= attach.mDefPhysicalPct - 1.0f;
            mDefMagicPct -= attach.mDefMagicPct - 1.0f;
            mStrPct -= attach.mStrPct - 1.0f;
            mManaPct -= attach.mManaPct - 1.0f;
            mMindPct -= attach.mMindPct - 1.0f;
            mConPct -= attach.mConPct - 1.0f;
            mVitPct -= attach.mVitPct - 1.0f;
            mLukPct -= attach.mLukPct - 1.0f;
            mHitPct -= attach.mHitPct - 1.0f;
            mDodgePct -= attach.mDodgePct - 1.0f;
            mCritPct -= attach.mCritPct - 1.0f;
            mResiliencePct -= attach.mResiliencePct - 1.0f;
            mCritRatePct -= attach.mCritRatePct - 1.0f;
            mToughPct -= attach.mToughPct - 1.0f;
            mBlockPct -= attach.mBlockPct - 1.0f;
            mBrokenPct -= attach.mBrokenPct - 1.0f;
            mDmgIncPct -= attach.mDmgIncPct - 1.0f;
            mDmgDecPct -= attach.mDmgDecPct - 1.0f;
            mYinDmgIncPct -= attach.mYinDmgIncPct - 1.0f;
            mYinDmgDecPct -= attach.mYinDmgDecPct - 1.0f;
            mYangDmgIncPct -= attach.mYangDmgIncPct - 1.0f;
            mYangDmgDecPct -= attach.mYangDmgDecPct - 1.0f;
            mIceDmgIncPct -= attach.mIceDmgIncPct - 1.0f;
            mIceDmgDecPct -= attach.mIceDmgDecPct - 1.0f;
            mFireDmgIncPct -= attach.mFireDmgIncPct - 1.0f;
            mFireDmgDecPct -= attach.mFireDmgDecPct - 1.0f;
            mThunderDmgIncPct -= attach.mThunderDmgIncPct - 1.0f;
            mThunderDmgDecPct -= attach.mThunderDmgDecPct - 1.0f;
            mPoisonDmgIncPct -= attach.mPoisonDmgIncPct - 1.0f;
            mPoisonDmgDecPct -= attach.mPoisonDmgDecPct - 1.0f;
        }
    }

    /// <summary>
    /// Each getter multiplies its base by the matching multiplier and rounds with Mathf.RoundToInt;
    /// all of them share this shape.
    /// </summary>
    public int GetHp(int fromValue)
    {
        // Example: fromValue 150 with mHpPct 1.3 gives 195. Mathf.RoundToInt sends halves to the
        // even integer, so 5 * 1.5 = 7.5 gives 8 but 3 * 1.5 = 4.5 gives 4. A negative multiplier
        // gives a negative result.
        return Mathf.RoundToInt(fromValue * mHpPct);
    }

    public int GetMp(int fromValue)
    {
        return Mathf.RoundToInt(fromValue * mMpPct);
    }

    public int GetAttack(int fromValue)
    {
        return Mathf.RoundToInt(fromValue * mAttackPct);
    }

    public int GetDefPhysical(int fromValue)
    {
        return Mathf.RoundToInt(fromValue * mDefPhysicalPct);
    }

    public int GetDefMagic(int fromValue)
    {
        return Mathf.RoundToInt(fromValue * mDefMagicPct);
    }

    public int GetStr(int fromValue)
    {
        return Mathf.RoundToInt(fromValue * mStrPct);
    }

    public int GetMana(int fromValue)
    {
        return Mathf.RoundToInt(fromValue * mManaPct);
    }

    public int GetMind(int fromValue)
    {
        return Mathf.RoundToInt(fromValue * mMindPct);
    }

    public int GetCon(int fromValue)
    {
        return Mathf.RoundToInt(fromValue * mConPct);
    }

    public int GetVit(int fromValue)
    {
        return Mathf.RoundToInt(fromValue * mVitPct);
    }

    public int GetLuk(int fromValue)
    {
        return Mathf.RoundToInt(fromValue * mLukPct);
    }

    public int GetHit(int fromValue)
    {
        return Mathf.RoundToInt(fromValue * mHitPct);
    }

    public int GetDodge(int fromValue)
    {
        return Mathf.RoundToInt(fromValue * mDodgePct);
    }

    public int GetCrit(int fromValue)
    {
        return Mathf.RoundToInt(fromValue * mCritPct);
    }

    public int GetResilience(int fromValue)
    {
        return Mathf.RoundToInt(fromValue * mResiliencePct);
    }

    /// <summary>
    /// Small bases lose the fraction: a base of 1 with a multiplier of 1.3 still returns 1. The
    /// multiplier only shows once the product reaches the next rounding point.
    /// </summary>
    public int GetCritRate(int fromValue)
    {
        return Mathf.RoundToInt(fromValue * mCritRatePct);
    }

    public int GetTough(int fromValue)
    {
        return Mathf.RoundToInt(fromValue * mToughPct);
    }

    public int GetBlock(int fromValue)
    {
        return Mathf.RoundToInt(fromValue * mBlockPct);
    }

    public int GetBroken(int fromValue)
    {
        return Mathf.RoundToInt(fromValue * mBrokenPct);
    }

    public int GetDmgInc(int fromValue)
    {
        return Mathf.RoundToInt(fromValue * mDmgIncPct);
    }

    public int GetDmgDec(int fromValue)
    {
        return Mathf.RoundToInt(fromValue * mDmgDecPct);
    }

    public int GetYinDmgInc(int fromValue)
    {
        return Mathf.RoundToInt(fromValue * mYinDmgIncPct);
    }

    public int GetYinDmgDec(int fromValue)
    {
        return Mathf.RoundToInt(fromValue * mYinDmgDecPct);
    }

    public int GetYangDmgInc(int fromValue)
    {
        return Mathf.RoundToInt(fromValue * mYangDmgIncPct);
    }

    public int GetYangDmgDec(int fromValue)
    {
        return Mathf.RoundToInt(fromValue * mYangDmgDecPct);
    }

    public int GetIceDmgInc(int fromValue)
    {
        return Mathf.RoundToInt(fromValue * mIceDmgIncPct);
    }

    public int GetIceDmgDec(int fromValue)
    {
        return Mathf.RoundToInt(fromValue * mIceDmgDecPct);
    }

    public int GetFireDmgInc(int fromValue)
    {
        return Mathf.RoundToInt(fromValue * mFireDmgIncPct);
    }

    public int GetFireDmgDec(int fromValue)
    {
        return Mathf.RoundToInt(fromValue * mFireDmgDecPct);
    }

    public int GetThunderDmgInc(int fromValue)
    {
        return Mathf.RoundToInt(fromValue * mThunderDmgIncPct);
    }

    public int GetThunderDmgDec(int fromValue)
    {
        return Mathf.RoundToInt(fromValue * mThunderDmgDecPct);
    }

    public int GetPoisonDmgInc(int fromValue)
    {
        return Mathf.RoundToInt(fromValue * mPoisonDmgIncPct);
    }

    public int GetPoisonDmgDec(int fromValue)
    {
        return Mathf.RoundToInt(fromValue * mPoisonDmgDecPct);
    }
}
