/*
 * Holds the client's state for a staged avatar tournament: stage, stage timestamps, point-race
 * rank and challenges, knockout round and bracket, reward bit masks, champion details and the
 * player's avatar build. Other code fills the fields. The methods here derive values from them,
 * such as the overall round, bracket size and reward flags, and keep one-minute timestamps for
 * rank pulls and champion refreshes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class AvatarAccessor : DescObject
{
    public AvatarRaceStage RaceStage;

    public long DevelopStartTime;
    public long DevelopBattleEndTime;
    public long DevelopEndTime;

    public long RacePointStartTime;
    public long RacePointBattleEndTime;
    public long RacePointEndTime;

    public long RaceMatchBattleEndTime;
    public long RaceMatchEndTime;

    public bool IsStageInit = false;
    public bool IsAvatarInit = false;

    long mChampionFreshTime;
    public bool IsChampionInit = false;


    public NetRankBotting.RankItem CurEnemy;
    public int PointRank;
    public int ChallengeNum;
    public int Points;
    public long NextReFreshTime;
    public bool IsPointRaceInit = false;
    long mNextPullRankTime;


    public long RaceMatchNextBattleTime;
    public int RaceMatchTodayBattleRound;
    public int RaceMatchGradeIndex;
    public int MyRaceGrade;
    public int MyRaceGroupState;
    public string MyRaceEnemyName = String.Empty;
    public long MyRaceMatchBattleTime;
    public Sect.SectType MyRaceEnemySect;
    public int CanGetRewardCode;
    public int GotRewardCode;
    public bool IsSelfChampion = false;
    public string ChampionName;
    public Sect.SectType ChampionSect;

    public bool isMatchEndInit;


    public AvatarData AvatarData = new AvatarData();
    public List<int> ChampionSpell = new List<int>();
    public List<int> ChampionPet = new List<int>();
    public List<NetRankBotting.RankItem> ChampionItem = new List<NetRankBotting.RankItem>();

    public List<BreakoutPlayer> EightPlayerList = new List<BreakoutPlayer>();


    public Dictionary<int, RaceBreakoutGroup.BreakoutHistory> BattleHistory = new Dictionary<int, RaceBreakoutGroup.BreakoutHistory>();

    public long ChampionFreshTime { get { return mChampionFreshTime; } }

    /// <summary>
    /// Maps grade index and today's round to an overall round. Below 5 it is today's round, at 5 it
    /// adds 4, at 6 it adds 6, and above 6 it is the configured maximum; grade 6 with round 1 gives
    /// 7.
    /// </summary>
    public int EightRaceRound
    {
        get
        {
            if (RaceMatchGradeIndex < 5)
            {
                return RaceMatchTodayBattleRound;
            }
            else if (RaceMatchGradeIndex == 5)
            {
                return RaceMatchTodayBattleRound + 4;
            }
            else if (RaceMatchGradeIndex == 6)
            {
                return RaceMatchTodayBattleRound + 6;
            }
            else
            {
                return GameConstUtils.max_round_avatar_eight;
            }
        }
    }

    /// <summary>
    /// mNextPullRankTime starts at 0, so this is true at first; ResetNextPullRankTime then pushes
    /// it 60000 ms ahead.
    /// </summary>
    public bool IsPullRank { get { return AppTimer.CurTimeStampMsSecond > mNextPullRankTime; } }

    public void ResetNextPullRankTime()
    {
        mNextPullRankTime = AppTimer.CurTimeStampMsSecond + 60000;
    }
    public void ResetChampionFreshTime()
    {
        mChampionFreshTime = AppTimer.CurTimeStampMsSecond + 60000;
    }

    /// <summary>
    /// A fresh instance is needed because ReadFrom appends to its lists and adds dictionary keys,
    /// which would duplicate entries or throw on reuse.
    /// </summary>
    public void ReadAvatarData(BinaryReader ios)
    {
        AvatarData = new AvatarData();
        AvatarData.ReadFrom(ios);
    }

    /// <summary>
    /// Halves 128 per index: 0 gives 128, 3 gives 16 and 7 gives 1.
    /// </summary>
    public int GetRaceMatchGrade(int index)
    {
        return 128 / (int)Mathf.Pow(2, index);
    }

    public string GetEightPlayerName(int uid)
    {
        for (int i = 0, count = EightPlayerList.Count; i < count; i++)
        {
            if (EightPlayerList[i].PlayerUid == uid)
            {
                return EightPlayerList[i].Name;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Index 0 tests bit 3 and index 3 tests bit 0. With GotRewardCode 10 (binary 1010), index 0 is
    /// true and index 1 is false.
    /// </summary>
    public bool IsGotReward(int index)
    {
        int v = 1 << (3 - index);
        return (v & GotRewardCode) > 0;
    }

    public bool IsCanGetReward(int index)
    {
        int v = 1 << (3 - index);
        return (v & CanGetRewardCode) > 0;
    }

    public static string GetStageName(AvatarRaceStage stage)
    {
        if (stage == AvatarRaceStage.Develop || stage == AvatarRaceStage.DevelopEnd)
        {
            return "化身培养";
        }
        else if (stage == AvatarRaceStage.RacePoint || stage == AvatarRaceStage.RacePointEnd)
        {
            return "化身排位";
        }
        else if (stage == AvatarRaceStage.RaceMatch || stage == AvatarRaceStage.RaceMatchEnd)
        {
            return "化身争霸";
        }
        return "未知阶段";
    }
}
