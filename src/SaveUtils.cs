/*
 * The player's own saved keys: a key is kept in PlayerPrefs under the role's uid, so roles on one
 * device keep their own.
 */
using UnityEngine;

public static class SaveUtils
{
    public static void DeleteKeyInPlayer(string key)
    {
        PlayerPrefs.DeleteKey(PlayerPrefsBridge.Instance.PlayerData.PlayerUid + "_" + key);
    }
}
