/*
 * Stores up to several loadout presets per player in PlayerPrefs. Each preset index keeps three
 * strings of '|'-separated ints, one each for skills, gear and pets. SaveScheme writes these
 * strings and GetScheme reads them back as fixed-size arrays. GetAssemKeyStr builds every key from
 * the player uid, the kind and the index, so presets of different players on one device never
 * share a key. A name key per preset and a last-used index per player are stored alongside.
 * GetEquipsInScheme and GetIsInScheme scan the gear strings of presets 0 to 2 to tell whether any
 * of them uses an item.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public class AssemScheme
{

    /// <summary>
    /// Selects which of the three per-preset keys GetAssemKeyStr builds.
    /// </summary>
    public enum SubType
    {
        Spell,
        Equip,
        Pet,
    }
    public AssemScheme()
    {
    }

    /// <summary>
    /// Each non-null list is joined with '|' and written over its key. A null list leaves that key
    /// as it was. An empty array writes an empty string, which GetScheme and IsSchemeSaved treat as
    /// nothing saved. Example: spellList {12, 7, 30} is stored as "12|7|30".
    /// </summary>
    public static void SaveScheme(int playerUid, int index, int[] spellList, int[] equipList, int[] petList)
    {
        StringBuilder sbuilder = new StringBuilder();
        if (spellList != null)
        {
            for (int i = 0; i < spellList.Length; i++)
            {
                // The first value gets no leading separator, so splitting the stored string
                // returns exactly the values that were written.
                if (i == 0)
                {
                    sbuilder.Append(spellList[i]);
                }
                else
                {
                    sbuilder.AppendFormat("|{0}", spellList[i]);
                }
            }
            string spellKey = GetAssemKeyStr(playerUid, AssemScheme.SubType.Spell, index);
            PlayerPrefs.SetString(spellKey, sbuilder.ToString());
        }
        if (equipList != null)
        {
            sbuilder = new StringBuilder();
            for (int i = 0; i < equipList.Length; i++)
            {
                if (i == 0)
                {
                    sbuilder.Append(equipList[i]);
                }
                else
                {
                    sbuilder.AppendFormat("|{0}", equipList[i]);
                }
            }
            string equipKey = GetAssemKeyStr(playerUid, AssemScheme.SubType.Equip, index);
            PlayerPrefs.SetString(equipKey, sbuilder.ToString());
        }
        if (petList != null)
        {
            sbuilder = new StringBuilder();
            for (int i = 0; i < petList.Length; i++)
            {
                if (i == 0)
                {
                    sbuilder.Append(petList[i]);
                }
                else
                {
                    sbuilder.AppendFormat("|{0}", petList[i]);
                }
            }
            string petKey = GetAssemKeyStr(playerUid, AssemScheme.SubType.Pet, index);
            PlayerPrefs.SetString(petKey, sbuilder.ToString());
        }
    }

    /// <summary>
    /// Collects the distinct gear values across presets 0, 1 and 2 only, so presets saved at other
    /// indexes are not scanned. Pieces that fail to parse are skipped, and the order follows first
    /// appearance.
    /// </summary>
    public static List<int> GetEquipsInScheme(int playerUid)
    {
        List<int> result = new List<int>();
        for (int schemeIdx = 0; schemeIdx < 3; ++schemeIdx)
        {
            string equipStr = PlayerPrefs.GetString(GetAssemKeyStr(playerUid, AssemScheme.SubType.Equip, schemeIdx), string.Empty);
            if (equipStr == string.Empty)
            {
                continue;
            }
            string[] equips = equipStr.Split('|');
            int equipParser = 0;
            for (int i = 0; i < equips.Length; ++i)
            {
                if (i < equips.Length && Int32.TryParse(equips[i], out equipParser) && !result.Contains(equipParser))
                {
                    result.Add(equipParser);
                }
            }
        }
        return result;
    }
    /// <summary>
    /// True when inventoryPos equals any gear value stored in presets 0 to 2. It rereads
    /// PlayerPrefs on every call.
    /// </summary>
    public static bool GetIsInScheme(int playerUid, int inventoryPos)
    {
        var list = GetEquipsInScheme(playerUid);
        return list.Contains(inventoryPos);
    }

    /// <summary>
    /// Always returns all three kinds: six skill slots, six gear slots and three pet slots. Every
    /// slot that is missing, unparsable or beyond the stored count holds -1, and stored values past
    /// the slot count are dropped. Example: stored skills "5|x" give {5, -1, -1, -1, -1, -1}.
    /// </summary>
    public static Dictionary<AssemScheme.SubType, int[]> GetScheme(int playerUid, int index)
    {
        Dictionary<AssemScheme.SubType, int[]> result = new Dictionary<AssemScheme.SubType, int[]>();
        int iLen = 6;
        int[] spells = new int[iLen];
        string spellStr = PlayerPrefs.GetString(GetAssemKeyStr(playerUid, AssemScheme.SubType.Spell, index), string.Empty);
        if (spellStr != string.Empty)
        {
            string[] spellStrs = spellStr.Split('|');
            int spellParser = 0;
            for (int i = 0; i < iLen; ++i)
            {
                if (i < spellStrs.Length)
                {
                    if (Int32.TryParse(spellStrs[i], out spellParser))
                    {
                        spells[i] = spellParser;
                    }
                    else
                    {
                        spells[i] = -1;
                    }
                }
                else
                {
                    spells[i] = -1;
                }
            }
        }
        else
        {
            for (int i = 0; i < iLen; ++i)
            {
                spells[i] = -1;
            }
        }
        result.Add(AssemScheme.SubType.Spell, spells);
        iLen = 6;
        int[] equips = new int[iLen];
        string equipStr = PlayerPrefs.GetString(GetAssemKeyStr(playerUid, AssemScheme.SubType.Equip, index), string.Empty);
        if (equipStr != string.Empty)
        {
            string[] equipStrs = equipStr.Split('|');
            int equipParser = 0;
            for (int i = 0; i < iLen; ++i)
            {
                if (i < equipStrs.Length)
                {
                    if (Int32.TryParse(equipStrs[i], out equipParser))
                    {
                        equips[i] = equipParser;
                    }
                    else
                    {
                        equips[i] = -1;
                    }
                }
                else
                {
                    equips[i] = -1;
                }
            }
        }
        else
        {
            for (int i = 0; i < iLen; ++i)
            {
                equips[i] = -1;
            }
        }
        result.Add(AssemScheme.SubType.Equip, equips);

        iLen = 3;
        int[] pets = new int[iLen];
        string petStr = PlayerPrefs.GetString(GetAssemKeyStr(playerUid, AssemScheme.SubType.Pet, index), string.Empty);
        if (petStr != string.Empty)
        {
            string[] petStrs = petStr.Split('|');
            int petParser = 0;
            for (int i = 0; i < iLen; ++i)
            {
                if (i < petStrs.Length)
                {
                    if (Int32.TryParse(petStrs[i], out petParser))
                    {
                        pets[i] = petParser;
                    }
                    else
                    {
                        pets[i] = -1;
                    }
                }
                else
                {
                    pets[i] = -1;
                }
            }
        }
        else
        {
            for (int i = 0; i < iLen; ++i)
            {
                pets[i] = -1;
            }
        }
        result.Add(AssemScheme.SubType.Pet, pets);
        return result;
    }

    /// <summary>
    /// A preset counts as saved when any one of its three strings is non-empty, so saving only pets
    /// is enough.
    /// </summary>
    public static bool IsSchemeSaved(int playerUid, int index)
    {
        string spellStr = PlayerPrefs.GetString(GetAssemKeyStr(playerUid, AssemScheme.SubType.Spell, index), string.Empty);
        string petStr = PlayerPrefs.GetString(GetAssemKeyStr(playerUid, AssemScheme.SubType.Pet, index), string.Empty);
        string equipStr = PlayerPrefs.GetString(GetAssemKeyStr(playerUid, AssemScheme.SubType.Equip, index), string.Empty);
        return (spellStr != string.Empty || petStr != string.Empty || equipStr != string.Empty);
    }

    public static void SetSchemeName(int playerUid, int index, string name)
    {
        // Name keys follow the same uid-then-index pattern with their own stem, so they never
        // collide with the preset content keys.
        PlayerPrefs.SetString(string.Format("{0}SchemeName{1}", playerUid, index), name);
    }

    public static string GetSchemeName(int playerUid, int index)
    {
        // With no stored name, the default is a fixed prefix followed by
        // TUtility.GetRankNumStrLower of the one-based index.
        return PlayerPrefs.GetString(string.Format("{0}SchemeName{1}", playerUid, index), string.Format("方案{0}", TUtility.GetRankNumStrLower(index + 1)));
    }

    public static void SaveSchemeIndex(int playerUid, int index)
    {
        PlayerPrefs.SetInt(string.Format("SchemeIndex{0}", playerUid), index);
    }

    public static int GetSchemeIndex(int playerUid)
    {
        // Defaults to preset 0 when no index was ever saved for this player.
        return PlayerPrefs.GetInt(string.Format("SchemeIndex{0}", playerUid), 0);
    }

    /// <summary>
    /// Builds keys such as "42EquipScheme1" for uid 42 and index 1. Any SubType value outside the
    /// three cases yields an empty key.
    /// </summary>
    static string GetAssemKeyStr(int playerUid, AssemScheme.SubType type, int index)
    {
        switch (type)
        {
            case AssemScheme.SubType.Equip:
                return string.Format("{0}EquipScheme{1}", playerUid, index);
            case AssemScheme.SubType.Pet:
                return string.Format("{0}PetScheme{1}", playerUid, index);
            case AssemScheme.SubType.Spell:
                return string.Format("{0}SpellScheme{1}", playerUid, index);
        }
        return string.Empty;
    }
}
