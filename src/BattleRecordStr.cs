/*
 * The record of one match of a battle, as the server sends it and as a report keeps it: the battle
 * and match, the winner, both fighters (the challenger, side 0, and the defier, side 1) as they
 * enter, and the rounds (NetBattleRound: both sides' life at the round's end and the actions, each
 * under its side's uid, SideUid).
 * GetRoundActions turns a round into the actions the battle log narrates. A report is the records
 * of a battle's matches one after another, after their count (ReadReport, WriteReport).
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class BattleRecordStr
{
    public int BattleIdx;
    public BattleType MyBattleType;
    public PVESceneType SceneType;
    public bool IsMultiMatch;
    public int CurMatchIndex;
    /// <summary>The side that won: 0 the challenger, 1 the defier, -1 not decided.</summary>
    public int Winner = -1;

    public int ChallengerIdx;
    public string ChallengerName = string.Empty;
    public PVEHeroType ChallengerHeroType;
    public int ChallengerHeadIconIdx;
    public Sect.SectType ChallengerSect;
    public int ChallengerWeaponQuality;
    public bool ChallengerIsVip;
    public int ChallengerMaxHp;
    public int ChallengerMaxMp;
    public int ChallengerHp;
    public int ChallengerMp;
    /// <summary>The fighters the side has left after this match's one.</summary>
    public int ChallengerRemain;
    public List<int> ChallengerPets = new List<int>();

    public int DefierIdx;
    public string DefierName = string.Empty;
    public PVEHeroType DefierHeroType;
    public int DefierHeadIconIdx;
    public Sect.SectType DefierSect;
    public int DefierWeaponQuality;
    public bool DefierIsVip;
    public int DefierMaxHp;
    public int DefierMaxMp;
    public int DefierHp;
    public int DefierMp;
    public int DefierRemain;
    public List<int> DefierPets = new List<int>();

    public List<NetBattleRound> RoundList = new List<NetBattleRound>();

    public bool HasWinner
    {
        get { return Winner >= 0; }
    }

    /// <summary>The uid an NPC or ally challenger acts under in the rounds: 0 is the player's own, which the battle calls 你.</summary>
    public const int NpcChallengerUid = 2;

    /// <summary>The uid a side (0 the challenger, 1 the defier) of the hero type acts under in the rounds.</summary>
    public static int SideUid(int side, PVEHeroType heroType)
    {
        return side == 0 && heroType != PVEHeroType.Player ? NpcChallengerUid : side;
    }

    /// <summary>
    /// The actions of round index. An action by one side strikes the other; what the struck side
    /// lost over the round is shared among the strikes on it. An action whose skill is no attack
    /// spell is a pause (DoIdle).
    /// </summary>
    public List<RecordActionStr> GetRoundActions(int index)
    {
        NetBattleRound round = RoundList[index];
        int[] lost = new int[2];
        lost[0] = (index == 0 ? ChallengerHp : RoundList[index - 1].MyRoundOverHp) - round.MyRoundOverHp;
        lost[1] = (index == 0 ? DefierHp : RoundList[index - 1].EnemyRoundOverHp) - round.EnemyRoundOverHp;
        int[] strikes = new int[2];
        foreach (NetRoleAction action in round.ActionList)
        {
            if (IsAttack(action))
            {
                strikes[action.ActionRoleId == 1 ? 0 : 1]++;
            }
        }
        List<RecordActionStr> list = new List<RecordActionStr>();
        int[] dealt = new int[2];
        foreach (NetRoleAction action in round.ActionList)
        {
            int self = action.ActionRoleId;
            int aim = self == 1 ? 0 : 1;
            RecordActionStr record = new RecordActionStr(IsAttack(action) ? PVELoggerType.DoAttackSpell : PVELoggerType.DoIdle);
            record.SetValue(BattleDescType.self, self);
            record.SetValue(BattleDescType.aim, aim);
            record.SetValue(BattleDescType.spell, action.SkillId);
            if (IsAttack(action))
            {
                int dmg = Mathf.Max(0, lost[aim]) / strikes[aim];
                dealt[aim]++;
                if (dealt[aim] == strikes[aim])
                {
                    dmg += Mathf.Max(0, lost[aim]) % strikes[aim];
                }
                record.SetValue(BattleDescType.dmg, dmg);
            }
            list.Add(record);
        }
        return list;
    }

    private static bool IsAttack(NetRoleAction action)
    {
        Spell spell = Spell.SpellFetcher.GetSpellByNoCopy(action.SkillId);
        return spell != null && spell.Type == Spell.SpellTypeEnum.Atk;
    }

    public void ReadFrom(BinaryReader ios)
    {
        BattleIdx = ios.ReadInt32();
        MyBattleType = (BattleType)ios.ReadByte();
        SceneType = (PVESceneType)ios.ReadByte();
        IsMultiMatch = ios.ReadBoolean();
        CurMatchIndex = ios.ReadByte();
        Winner = ios.ReadSByte();

        ChallengerIdx = ios.ReadInt32();
        ChallengerName = NetUtils.ReadUTF(ios);
        ChallengerHeroType = (PVEHeroType)ios.ReadByte();
        ChallengerHeadIconIdx = ios.ReadInt32();
        ChallengerSect = (Sect.SectType)ios.ReadByte();
        ChallengerWeaponQuality = ios.ReadByte();
        ChallengerIsVip = ios.ReadBoolean();
        ChallengerMaxHp = ios.ReadInt32();
        ChallengerMaxMp = ios.ReadInt32();
        ChallengerHp = ios.ReadInt32();
        ChallengerMp = ios.ReadInt32();
        ChallengerRemain = ios.ReadByte();
        ChallengerPets = ReadPets(ios);

        DefierIdx = ios.ReadInt32();
        DefierName = NetUtils.ReadUTF(ios);
        DefierHeroType = (PVEHeroType)ios.ReadByte();
        DefierHeadIconIdx = ios.ReadInt32();
        DefierSect = (Sect.SectType)ios.ReadByte();
        DefierWeaponQuality = ios.ReadByte();
        DefierIsVip = ios.ReadBoolean();
        DefierMaxHp = ios.ReadInt32();
        DefierMaxMp = ios.ReadInt32();
        DefierHp = ios.ReadInt32();
        DefierMp = ios.ReadInt32();
        DefierRemain = ios.ReadByte();
        DefierPets = ReadPets(ios);

        RoundList = new List<NetBattleRound>();
        int num = ios.ReadByte();
        for (int i = 0; i < num; i++)
        {
            NetBattleRound round = new NetBattleRound();
            round.Serialize(ios);
            RoundList.Add(round);
        }
    }

    public void WriteTo(BinaryWriter ios)
    {
        ios.Write(BattleIdx);
        ios.Write((byte)MyBattleType);
        ios.Write((byte)SceneType);
        ios.Write(IsMultiMatch);
        ios.Write((byte)CurMatchIndex);
        ios.Write((sbyte)Winner);

        ios.Write(ChallengerIdx);
        NetUtils.WriteUTF(ios, ChallengerName);
        ios.Write((byte)ChallengerHeroType);
        ios.Write(ChallengerHeadIconIdx);
        ios.Write((byte)ChallengerSect);
        ios.Write((byte)ChallengerWeaponQuality);
        ios.Write(ChallengerIsVip);
        ios.Write(ChallengerMaxHp);
        ios.Write(ChallengerMaxMp);
        ios.Write(ChallengerHp);
        ios.Write(ChallengerMp);
        ios.Write((byte)ChallengerRemain);
        WritePets(ios, ChallengerPets);

        ios.Write(DefierIdx);
        NetUtils.WriteUTF(ios, DefierName);
        ios.Write((byte)DefierHeroType);
        ios.Write(DefierHeadIconIdx);
        ios.Write((byte)DefierSect);
        ios.Write((byte)DefierWeaponQuality);
        ios.Write(DefierIsVip);
        ios.Write(DefierMaxHp);
        ios.Write(DefierMaxMp);
        ios.Write(DefierHp);
        ios.Write(DefierMp);
        ios.Write((byte)DefierRemain);
        WritePets(ios, DefierPets);

        ios.Write((byte)RoundList.Count);
        foreach (NetBattleRound round in RoundList)
        {
            ios.Write(round.MyRoundOverHp);
            ios.Write(round.EnemyRoundOverHp);
            ios.Write((byte)round.ActionList.Count);
            foreach (NetRoleAction action in round.ActionList)
            {
                ios.Write(action.ActionRoleId);
                ios.Write(action.SkillId);
            }
        }
    }

    private static List<int> ReadPets(BinaryReader ios)
    {
        List<int> pets = new List<int>();
        int num = ios.ReadByte();
        for (int i = 0; i < num; i++)
        {
            pets.Add(ios.ReadInt32());
        }
        return pets;
    }

    private static void WritePets(BinaryWriter ios, List<int> pets)
    {
        ios.Write((byte)pets.Count);
        foreach (int pet in pets)
        {
            ios.Write(pet);
        }
    }

    public static List<BattleRecordStr> ReadReport(BinaryReader ios)
    {
        List<BattleRecordStr> records = new List<BattleRecordStr>();
        int num = ios.ReadByte();
        for (int i = 0; i < num; i++)
        {
            BattleRecordStr record = new BattleRecordStr();
            record.ReadFrom(ios);
            records.Add(record);
        }
        return records;
    }

    public static void WriteReport(BinaryWriter ios, List<BattleRecordStr> records)
    {
        ios.Write((byte)records.Count);
        foreach (BattleRecordStr record in records)
        {
            record.WriteTo(ios);
        }
    }
}
