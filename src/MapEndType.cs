/*
 * Reasons a map run ends: the player exits, a trigger ends it, death, or an event fails; stored as
 * bytes.
 */
using UnityEngine;

public enum MapEndType : byte
{
    PlayerExit = 0,
    TriggerEnd = 1,
    Dead = 2,
    EventFailEnd = 3,
}
