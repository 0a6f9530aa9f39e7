/*
 * The role's spell bag (its hero's SpellList: the spells it learned, one state of each book). The
 * server sends it after the allies' data (ReadFormationFrom), as the spells' ids.
 */
using System.Collections.Generic;
using System.IO;

public partial class GamePlayer
{
    private void ReadFormationFrom(BinaryReader ios)
    {
        List<Spell> spells = Hero.SpellList;
        spells.Clear();
        int num = ios.ReadByte();
        for (int i = 0; i < num; i++)
        {
            Spell spell = Spell.SpellFetcher.GetSpellByCopy(ios.ReadInt32());
            if (spell != null)
            {
                spells.Add(spell);
            }
        }
    }

    private void WriteFormationTo(BinaryWriter ios)
    {
        List<Spell> spells = Hero.SpellList;
        ios.Write((byte)spells.Count);
        foreach (Spell spell in spells)
        {
            ios.Write(spell.Idx);
        }
    }
}
