/*
 * The player's data of the races (大赛): the sect race, the breakout race and the eight-player race,
 * as the race replies bring it (RaceAccessor).
 */
using System.Collections.Generic;

public partial class PlayerPrefsBridge
{
    public RaceAccessor RaceAccessor = new RaceAccessor();

    /// <summary>
    /// The equipment at a place of the equipment bag, or null. No equipment bag is kept yet (the
    /// role wears none), so nothing is found.
    /// </summary>
    public Equip GetEquipByPosInInventory(int pos)
    {
        return null;
    }
}

/// <summary>The race's battle spell presets: the first round's and the later rounds', pulled once.</summary>
public partial class FormatAccessor
{
    public bool PrepareInited;
    public Dictionary<PrepareSpellType, int[]> PrepareSpellDict = new Dictionary<PrepareSpellType, int[]>();
}
