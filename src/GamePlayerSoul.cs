/*
 * The role's spell comprehension (技能领悟): when it started (0: none runs). It takes
 * time_spell_learn, or time_spell_learn_vip for a role with a month card. The server sends it after
 * the store's data (ReadSoulFrom).
 */
using System.IO;

public partial class GamePlayer
{
    public long SpellLearnTime;

    /// <summary>The ms left of the comprehension that runs (0 or less: its time is over).</summary>
    public long GetSpellLearnDownTime()
    {
        int time = IsVip() ? GameConstUtils.time_spell_learn_vip : GameConstUtils.time_spell_learn;
        return SpellLearnTime + time - AppTimer.CurTimeStampMsSecond;
    }

    private void ReadSoulFrom(BinaryReader ios)
    {
        SpellLearnTime = ios.ReadInt64();
    }

    private void WriteSoulTo(BinaryWriter ios)
    {
        ios.Write(SpellLearnTime);
    }
}
