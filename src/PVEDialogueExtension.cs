/// <summary>
/// Reports whether a battle log entry type is a main spell action: the six listed types give true,
/// and every other value gives false.
/// </summary>
public static class PVEDialogueExtension 
{
    public static bool IsMainSpell(this PVELoggerType ty)
    {
        switch (ty)
        {
            case PVELoggerType.DoAttackSpell:
            case PVELoggerType.DoHealSpell:
            case PVELoggerType.DoStateSpell:
            case PVELoggerType.DoSignstSpell:
            case PVELoggerType.DoLifeRemoval:
            case PVELoggerType.DoIdle:
                return true;
        }
        return false;
    }
}
