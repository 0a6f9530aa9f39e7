/*
 * The red-dot badge on an element (a tab, an entry, a button) that has something new or waiting:
 * one badge element (view UI/BadgeTips) under the element, made the first time and then shown or
 * hidden. FreshWindow redraws the badges of an open window; CheckIdToBadge shows the badge of an
 * entry whose id is the one, or one of those, that wait.
 */
using System.Collections.Generic;
using UnityEngine;

public static class BadgeTips
{
    private const string BadgeName = "BadgeTips";

    /// <summary>Shows the badge on the element, at the offset from the element's anchor.</summary>
    public static void SetBadgeView(Transform parent, float x = -15, float y = -25)
    {
        if (parent == null)
        {
            return;
        }
        Transform badge = parent.Find(BadgeName);
        if (badge == null)
        {
            GameObject go = Object.Instantiate(Resources.Load<GameObject>("UI/" + BadgeName), parent);
            go.name = BadgeName;
            badge = go.transform;
        }
        RectTransform rect = badge as RectTransform;
        if (rect != null)
        {
            rect.anchoredPosition = new Vector2(x, y);
        }
        badge.gameObject.SetActive(true);
    }

    public static void SetBadgeViewFalse(Transform parent)
    {
        Transform badge = parent == null ? null : parent.Find(BadgeName);
        if (badge != null)
        {
            badge.gameObject.SetActive(false);
        }
    }

    /// <summary>Redraws the badges of the window, when it is open.</summary>
    public static void FreshWindow(WinName winName)
    {
        WindowBase win = UIRootMgr.Instance.GetOpenListWindow(winName);
        if (win != null)
        {
            win.FreshBadge();
        }
    }

    /// <summary>Shows the badge when the entry's id is the waiting one; returns whether it did.</summary>
    public static bool CheckIdToBadge(Transform parent, int id, int badgeId)
    {
        if (id != badgeId)
        {
            return false;
        }
        SetBadgeView(parent);
        return true;
    }

    /// <summary>Shows the badge when the entry's id is among the waiting ones; returns whether it did.</summary>
    public static bool CheckIdToBadge(Transform parent, int id, List<int> badgeIds)
    {
        if (badgeIds == null || !badgeIds.Contains(id))
        {
            return false;
        }
        SetBadgeView(parent);
        return true;
    }
}
