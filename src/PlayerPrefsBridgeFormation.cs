/*
 * The player's rune bag (符篆, pulled with PullInfo RuneInventory when the formation's rune page
 * first needs it) and the spell bag as the master's techniques read it: every spell the role has,
 * and the one it has of a spell book.
 */
using System.Collections.Generic;

public partial class PlayerPrefsBridge
{
    public bool IsRuneInventoryInit;
    public List<Rune> RuneList = new List<Rune>();

    /// <summary>Every rune of the bag that is left, as copies with their counts.</summary>
    public List<Rune> GetRuneAllListCopy()
    {
        List<Rune> list = new List<Rune>();
        foreach (Rune rune in RuneList)
        {
            if (rune.CurNum > 0)
            {
                list.Add(rune.Clone());
            }
        }
        return list;
    }

    /// <summary>Sets the count of a rune of the bag (a rune not there yet is added).</summary>
    public void SetRuneNum(int idx, int num)
    {
        Rune rune = RuneList.Find(r => r.Idx == idx);
        if (rune == null)
        {
            rune = Rune.RuneFetcher.GetRuneByCopy(idx);
            if (rune == null)
            {
                return;
            }
            RuneList.Add(rune);
        }
        rune.CurNum = num;
    }

    /// <summary>The spell bag itself (not a copy).</summary>
    public List<Spell> GetSpellAllListNoCopy()
    {
        return PlayerData.Hero.SpellList;
    }

    /// <summary>
    /// The Idx of the spell the bag holds of spell idx's book (the ids of a book's states differ in
    /// their last digit only), or 0 when it holds none.
    /// </summary>
    public int GetSpellByBaseIdx(int idx)
    {
        Spell spell = PlayerData.Hero.SpellList.Find(s => s.Idx / 10 == idx / 10);
        return spell == null ? 0 : spell.Idx;
    }

    /// <summary>A spell learned: into the spell bag, in place of an earlier state of its book.</summary>
    public void AddSpell(int idx)
    {
        Spell spell = Spell.SpellFetcher.GetSpellByCopy(idx);
        if (spell == null)
        {
            return;
        }
        List<Spell> spells = PlayerData.Hero.SpellList;
        int pos = spells.FindIndex(s => s.Idx / 10 == idx / 10);
        if (pos >= 0)
        {
            spells[pos] = spell;
        }
        else
        {
            spells.Add(spell);
        }
    }
}
