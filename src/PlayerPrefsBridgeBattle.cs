/*
 * The player's data that battles read: the career counts, the spells the hero carries (for a battle
 * fought by hand) and the player as a battle animation shows it.
 */
using System.Collections.Generic;

public partial class PlayerPrefsBridge
{
    public CareerAccessor CareerAccessor
    {
        get { return PlayerData.Career; }
    }

    public List<Spell> GetSpellAssemInfo()
    {
        return PlayerData.Hero.SpellList;
    }

    public BattleAnimationPlayer getSelfBattleAniPlayer()
    {
        BattleAnimationPlayer player = new BattleAnimationPlayer();
        player.HeroIdx = PlayerData.HeroIdx;
        player.HeadIcon = PlayerData.HeadIconIdx;
        player.Sect = PlayerData.MySect;
        player.Name = PlayerData.Name;
        return player;
    }
}
