/*
 * The kinds of line in a battle log, used to pick the PVEDialogue that narrates an action. The six
 * Do... kinds are a fighter's main action of a round (see PVEDialogueExtension.IsMainSpell).
 */
public enum PVELoggerType
{
    None,
    DoAttackSpell,  // 攻击招式
    DoHealSpell,    // 治疗招式
    DoStateSpell,   // 状态招式
    DoSignstSpell,  // 印记招式
    DoLifeRemoval,  // 吸取生命
    DoIdle,         // 调息
}
