/*
 * Badge state: not yet open, showing a badge, or normal with no badge.
 */
using UnityEngine;

public enum BadgeStatus
{
    NoOpen = 0,
    ShowBadge = 1,
    Normal = 2
}
