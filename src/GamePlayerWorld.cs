/*
 * GamePlayer's part of the world hub: when the spell insight that the fairy map's tab shows a
 * badge for was started (0 when none runs), and the time left until it is over.
 */
public partial class GamePlayer
{
    public long SpellLearnTime;

    /// <summary>The ms left of the spell insight; below 0 once it is over and can be taken.</summary>
    public long GetSpellLearnDownTime()
    {
        return SpellLearnTime + (IsVip() ? GameConstUtils.time_spell_learn_vip : GameConstUtils.time_spell_learn) - AppTimer.CurTimeStampMsSecond;
    }
}
