/*
 * Names the fixed sound effects: click, level up, battle win and battle lose, and a retreat's
 * failure (0) and success (1).
 */
using UnityEngine;

public enum AudioName
{
    Audio_Click = 0,
    Audio_LevelUp = 1,
    Audio_BattleWin = 2,
    Audio_BattleLose = 3,
    Sound_Retreate0 = 4,
    Sound_Retreate1 = 5,
}
