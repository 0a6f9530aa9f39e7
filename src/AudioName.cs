/*
 * Names the fixed sound effects: click, level up, battle win and battle lose.
 */
using UnityEngine;

public enum AudioName
{
    Audio_Click = 0,
    Audio_LevelUp = 1,
    Audio_BattleWin = 2,
    Audio_BattleLose = 3,
}
