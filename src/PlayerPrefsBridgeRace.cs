/*
 * The player's data of the races (大赛): the sect race, the breakout race and the eight-player race,
 * as the race replies bring it (RaceAccessor).
 */
using System.Collections.Generic;

public partial class PlayerPrefsBridge
{
    public RaceAccessor RaceAccessor = new RaceAccessor();

    /// <summary>The equipment at a place of the equipment bag (from 0), or null.</summary>
    public Equip GetEquipByPosInInventory(int pos)
    {
        List<Equip> equips = PlayerData.Hero.EquipList;
        return pos >= 0 && pos < equips.Count ? equips[pos] : null;
    }
}

/// <summary>The race's battle spell presets: the first round's and the later rounds', pulled once.</summary>
public partial class FormatAccessor
{
    public bool PrepareInited;
    public Dictionary<PrepareSpellType, int[]> PrepareSpellDict = new Dictionary<PrepareSpellType, int[]>();
}
