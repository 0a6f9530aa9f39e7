/*
 * The badges the guide puts on the game's places, kept per role in PlayerPrefs.
 * A place (GuidePointUI, or a place's key with an index, such as a skill type's tab) shows its
 * badge until the role first visits it: its status is ShowBadge until the window sets it Normal.
 * Once badges mark the ids of a kind (OnceBadgeType: a feature, a travel site newly open) that
 * the role has not looked at yet, and go the first time the role opens the thing. A kind starts
 * with the badge of the kind itself (id 0: the feature, new to a new role).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuideMgr
{
    private static GuideMgr mInstance;

    public static GuideMgr Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new GuideMgr();
            }
            return mInstance;
        }
    }

    private static string RoleKey(string key)
    {
        return string.Format("{0}Guide{1}", (int)PlayerPrefsBridge.Instance.PlayerData.PlayerUid, key);
    }

    public BadgeStatus GetUIStatus(GuidePointUI point)
    {
        return GetUIStatus(point.ToString());
    }

    public BadgeStatus GetUIStatus(string key)
    {
        return (BadgeStatus)PlayerPrefs.GetInt(RoleKey(key), (int)BadgeStatus.ShowBadge);
    }

    /// <summary>Sets the place's status; when it changed, onChanged runs (the window redraws its badges).</summary>
    public void SetUIStatus(GuidePointUI point, BadgeStatus status, Action onChanged = null)
    {
        SetUIStatus(point.ToString(), status, onChanged);
    }

    public void SetUIStatus(string key, BadgeStatus status, Action onChanged = null)
    {
        if (GetUIStatus(key) == status)
        {
            return;
        }
        PlayerPrefs.SetInt(RoleKey(key), (int)status);
        if (onChanged != null)
        {
            onChanged();
        }
    }

    private static string OnceKey(OnceBadgeType type)
    {
        return RoleKey("Once" + type);
    }

    /// <summary>The ids of the kind whose badge the role has not looked at yet.</summary>
    public List<int> GetOnceBadge(OnceBadgeType type)
    {
        List<int> ids = new List<int>();
        foreach (string s in PlayerPrefs.GetString(OnceKey(type), "0").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
        {
            ids.Add(int.Parse(s));
        }
        return ids;
    }

    /// <summary>Takes the id's badge down; returns whether it was up. With isFreshBadge the open windows redraw their badges.</summary>
    public bool RemoveOnceBadge(OnceBadgeType type, int id, bool isFreshBadge = true)
    {
        List<int> ids = GetOnceBadge(type);
        if (!ids.Remove(id))
        {
            return false;
        }
        PlayerPrefs.SetString(OnceKey(type), string.Join(",", ids.ConvertAll(i => i.ToString()).ToArray()));
        if (isFreshBadge)
        {
            UIRootMgr.Instance.FreshBadgeInOpenWindow();
        }
        return true;
    }
}
