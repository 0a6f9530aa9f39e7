/*
 * The battle reports the player saved, kept in the player's PlayerPrefs under a key of the server
 * and the role: the list of saved battle ids, and for each battle its entry (BattleSaveItem) with
 * the report's bytes after it. The window that saves checks the cap itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class BattleSave
{
    private static string ListKey
    {
        get
        {
            PlayerPrefsBridge prefs = PlayerPrefsBridge.Instance;
            return string.Format("BattleSave_{0}_{1}", prefs.CurServerId, (int)prefs.PlayerData.PlayerUid);
        }
    }

    private static string ItemKey(int battleIdx)
    {
        return string.Format("{0}_{1}", ListKey, battleIdx);
    }

    private static List<int> GetIdxList()
    {
        List<int> list = new List<int>();
        foreach (string s in PlayerPrefs.GetString(ListKey).Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
        {
            list.Add(s.ToInt());
        }
        return list;
    }

    private static void SetIdxList(List<int> list)
    {
        PlayerPrefs.SetString(ListKey, string.Join("|", list.ConvertAll(i => i.ToString()).ToArray()));
    }

    public static bool IsBattleSaved(int battleIdx)
    {
        return GetIdxList().Contains(battleIdx);
    }

    public static int GetSaveCount()
    {
        return GetIdxList().Count;
    }

    public static void SaveBattleSave(BattleSaveItem item, byte[] report)
    {
        List<int> list = GetIdxList();
        if (list.Contains(item.BattleIdx))
        {
            return;
        }
        MemoryStream stream = new MemoryStream();
        BinaryWriter ios = new BinaryWriter(stream);
        item.WriteTo(ios);
        ios.Write(report);
        PlayerPrefs.SetString(ItemKey(item.BattleIdx), Convert.ToBase64String(stream.ToArray()));
        list.Add(item.BattleIdx);
        SetIdxList(list);
    }

    /// <summary>The saved battles, in the order they were saved.</summary>
    public static List<BattleSaveItem> GetSaveBattleList()
    {
        List<BattleSaveItem> items = new List<BattleSaveItem>();
        foreach (int battleIdx in GetIdxList())
        {
            BinaryReader ios = OpenItem(battleIdx);
            if (ios != null)
            {
                BattleSaveItem item = new BattleSaveItem();
                item.ReadFrom(ios);
                items.Add(item);
            }
        }
        return items;
    }

    /// <summary>The saved report of the battle, or null when it is not saved.</summary>
    public static byte[] GetBattleReport(int battleIdx)
    {
        BinaryReader ios = OpenItem(battleIdx);
        if (ios == null)
        {
            return null;
        }
        new BattleSaveItem().ReadFrom(ios);
        return ios.ReadBytes((int)(ios.BaseStream.Length - ios.BaseStream.Position));
    }

    public static void DeleteBattleSave(int battleIdx)
    {
        List<int> list = GetIdxList();
        list.Remove(battleIdx);
        SetIdxList(list);
        PlayerPrefs.DeleteKey(ItemKey(battleIdx));
    }

    private static BinaryReader OpenItem(int battleIdx)
    {
        if (!GetIdxList().Contains(battleIdx) || !PlayerPrefs.HasKey(ItemKey(battleIdx)))
        {
            return null;
        }
        byte[] bytes = Convert.FromBase64String(PlayerPrefs.GetString(ItemKey(battleIdx)));
        return new BinaryReader(new MemoryStream(bytes));
    }
}

/// <summary>
/// A saved battle as the list of saved reports shows it: who fought, who won, where, and when it
/// was saved (seconds of the game clock).
/// </summary>
public class BattleSaveItem
{
    public int BattleIdx;
    public string ChallengerName = string.Empty;
    public string DefierName = string.Empty;
    public int Winner;
    public PVESceneType SceneType;
    public BattleType MyBattleType;
    public long SaveTime;

    public BattleSaveItem()
    {
    }

    public BattleSaveItem(int battleIdx, string challengerName, string defierName, int winner, PVESceneType sceneType, BattleType battleType, int saveTime)
    {
        BattleIdx = battleIdx;
        ChallengerName = challengerName;
        DefierName = defierName;
        Winner = winner;
        SceneType = sceneType;
        MyBattleType = battleType;
        SaveTime = saveTime;
    }

    public bool IsChallengerWin
    {
        get { return Winner == 0; }
    }

    public void ReadFrom(BinaryReader ios)
    {
        BattleIdx = ios.ReadInt32();
        ChallengerName = NetUtils.ReadUTF(ios);
        DefierName = NetUtils.ReadUTF(ios);
        Winner = ios.ReadSByte();
        SceneType = (PVESceneType)ios.ReadByte();
        MyBattleType = (BattleType)ios.ReadByte();
        SaveTime = ios.ReadInt64();
    }

    public void WriteTo(BinaryWriter ios)
    {
        ios.Write(BattleIdx);
        NetUtils.WriteUTF(ios, ChallengerName);
        NetUtils.WriteUTF(ios, DefierName);
        ios.Write((sbyte)Winner);
        ios.Write((byte)SceneType);
        ios.Write((byte)MyBattleType);
        ios.Write(SaveTime);
    }
}
