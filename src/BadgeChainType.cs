/*
 * Badge chain kinds, where only Produce, value 0, is defined.
 */
using UnityEngine;

public enum BadgeChainType
{
    Produce = 0,
}
