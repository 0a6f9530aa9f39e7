/*
 * One action of a battle record as the battle log reads it: the kind of log line that narrates it
 * and its parts (who acts, on whom, with which spell, for how much damage), each kept as text under
 * its BattleDescType and read back as a number with GetValueTryInt.
 */
public class RecordActionStr
{
    public PVELoggerType LoggerType;

    private readonly string[] mValues = new string[(int)BattleDescType.max];

    public RecordActionStr(PVELoggerType loggerType)
    {
        LoggerType = loggerType;
    }

    public void SetValue(BattleDescType type, object value)
    {
        mValues[(int)type] = value == null ? null : value.ToString();
    }

    /// <summary>The part as a number; 0 when it is not set or not a number.</summary>
    public int GetValueTryInt(BattleDescType type)
    {
        int value;
        return int.TryParse(mValues[(int)type], out value) ? value : 0;
    }
}
