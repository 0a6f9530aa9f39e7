/*
 * Holds client state for sect races, the breakout stage and the eight-player knockout, and works
 * out bracket winners from it. Assigning EightPlayerList rebuilds EightBreakoutDic by replaying
 * each elapsed day through SetEightBreakoutPlayer. For each match, that method takes the pairing
 * from GetPKPlayer and records a winner under a GetRusultKey key once a player's Point meets the
 * stage threshold. Breakout group histories are stored and read per match through SetGroupHistory
 * and GetGroupHistory.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RaceAccessor : DescObject
{
    private long mBreakoutRaceNextTime;

    public int SectChallengeNum;

    public long SectChallengeFreshTime;

    public bool SectDailyRewarded;

    public bool BreakoutRewarded;

    public int RankNum;

    public int Point;

    public int SectSessionNum;

    public int BreakoutSessionNum;

    public RaceStage CurStage;

    public long SectRaceBattleEndTime;

    public long SectRaceEndTime;

    /// <summary>
    /// Static, so one value is shared by every RaceAccessor instance.
    /// </summary>
    public static long RaceSectPosFreshTime;

    public List<NetRankBotting.RankItem> RaceSectPosList;

    public List<NetRankBotting.RankItem> RaceSectPointList;

    public List<NetRankBotting.RankItem> RaceSectEndList;

    public Dictionary<int, RaceGuessInfo> GuessInfoDic = new Dictionary<int, RaceGuessInfo>();

    public long BreakoutRaceBattleEndTime;

    public long BreakoutRaceEndTime;

    public Dictionary<int, BreakoutPlayer> BreakoutDic = new Dictionary<int, BreakoutPlayer>();

    public Dictionary<int, RaceBreakoutGroup> BreakoutGroupDic = new Dictionary<int, RaceBreakoutGroup>();

    public Dictionary<int, NetRankBotting.RankItem> BreakoutEndList;

    public int BreakoutBattleDay;

    public int BreakoutTodayBattleRound;

    private long mEightRaceNextTime;

    public long NextGetChampionTime;

    public List<NetRankBotting.RankItem> ChampionList = new List<NetRankBotting.RankItem>();

    public Dictionary<int, RaceGuessInfo> EightGuessInfoDic = new Dictionary<int, RaceGuessInfo>();

    /// <summary>
    /// Winners keyed by GetRusultKey(stage, match index), rebuilt whenever EightPlayerList is
    /// assigned; a match with no entry is undecided.
    /// </summary>
    public Dictionary<int, EightPlayer> EightBreakoutDic = new Dictionary<int, EightPlayer>();

    /// <summary>
    /// Seat order matters: GetPKPlayer pairs indices 0-1, 2-3, 4-5 and 6-7 in the first round.
    /// </summary>
    private List<EightPlayer> mEightPlayerList = new List<EightPlayer>();

    public long EightRaceBattleEndTime;

    public long EightRaceEndTime;

    public int EightRaceDay;

    public int EightRaceSession;

    public int EightTodayBattleRound;

    public bool isInit;

    public NetRankBotting.OtherRoleInfo EightRaceChampion;

    public Dictionary<int, List<RaceBreakoutGroup.BreakoutHistory>> EightHistoryDic = new Dictionary<int, List<RaceBreakoutGroup.BreakoutHistory>>();

    /// <summary>
    /// Points needed to count as winner: index 0 for first-round matches, 1 for semifinals, 2 for
    /// the final.
    /// </summary>
    private int[] pointArry = new int[]
    {
        1,
        2,
        3
    };

    public RaceAccessor()
    {
    }

    /// <summary>
    /// The getter adds 60000 while the setter stores the value unchanged, so setting X and then
    /// reading gives X + 60000; EightRaceNextTime works the same way.
    /// </summary>
    public long BreakoutRaceNextTime
    {
        get
        {
            return this.mBreakoutRaceNextTime + 60000L;
        }
        set
        {
            this.mBreakoutRaceNextTime = value;
        }
    }

    public long EightRaceNextTime
    {
        get
        {
            return this.mEightRaceNextTime + 60000L;
        }
        set
        {
            this.mEightRaceNextTime = value;
        }
    }

    public List<EightPlayer> EightPlayerList
    {
        get
        {
            return this.mEightPlayerList;
        }
        // Set EightRaceDay before assigning, because this setter rebuilds EightBreakoutDic at once
        // for the current day.
        set
        {
            this.mEightPlayerList = value;
            this.FreshEightBreakoutPlayer(this.EightRaceDay);
        }
    }

    /// <summary>
    /// Packs the stage and the match into one key, e.g. stage value 1 and match 2 give 12; keys
    /// stay distinct only while pkIndex is 0 to 9.
    /// </summary>
    public static int GetRusultKey(EightRaceState state, int pkIndex)
    {
        return (int)state * 10 + pkIndex;
    }

    /// <summary>
    /// Matches history[i] to match i, where a group of N players has N/2 matches. Logs and returns
    /// for an unknown group; a list that is too short is logged and stops the loop, keeping the
    /// matches already set, and extra entries are ignored.
    /// </summary>
    public void SetGroupHistory(int group, int round, List<RaceBreakoutGroup.BreakoutHistory> history)
    {
        if (!this.BreakoutGroupDic.ContainsKey(group))
        {
            TDebug.LogError(string.Format("设置战斗回放数据失败,RaceBreakoutGroup不存在,goup:{0}", group));
            return;
        }
        for (int i = 0; i < this.BreakoutGroupDic[group].PlayerList.Count / 2; i++)
        {
            if (i > history.Count - 1)
            {
                TDebug.LogError(string.Format("同步历史战绩异常,数据越界,goup:{0},round:{1},historyLength:{2}", group, round, history.Count));
                break;
            }
            this.BreakoutGroupDic[group].SetHistory(round, i, history[i]);
        }
    }

    /// <summary>
    /// Skips matches without a history, so list positions can differ from match indices. Returns
    /// null for an unknown group or when no match has a history, never an empty list.
    /// </summary>
    public List<RaceBreakoutGroup.BreakoutHistory> GetGroupHistory(int group, int round)
    {
        if (!this.BreakoutGroupDic.ContainsKey(group))
        {
            return null;
        }
        List<RaceBreakoutGroup.BreakoutHistory> list = new List<RaceBreakoutGroup.BreakoutHistory>();
        for (int i = 0; i < this.BreakoutGroupDic[group].PlayerList.Count / 2; i++)
        {
            RaceBreakoutGroup.BreakoutHistory history = this.BreakoutGroupDic[group].GetHistory(round, i);
            if (history != null)
            {
                list.Add(history);
            }
        }
        if (list.Count <= 0)
        {
            return null;
        }
        return list;
    }

    public static bool IsEightTodayBattleEnd(int round)
    {
        return round >= GameConstUtils.num_eight_race_daily_battle;
    }

    /// <summary>
    /// Linear search returning the first player with that uid, or null.
    /// </summary>
    public EightPlayer GetEightPlayer(int uid)
    {
        for (int i = 0; i < this.EightPlayerList.Count; i++)
        {
            if (this.EightPlayerList[i].PlayerUid == uid)
            {
                return this.EightPlayerList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns both sides of one match. In the first round these are adjacent seats, e.g. pkIndex 3
    /// gives seats 6 and 7. In a semifinal, the getMaxPointPlayer pick of seats pkIndex*4 to +1
    /// meets the pick of +2 to +3. In the final, the best of seats 0-3 meets the best of 4-7, and
    /// other states leave both null. The list needs eight entries, or indexing and GetRange throw
    /// ArgumentOutOfRangeException.
    /// </summary>
    public EightPlayer[] GetPKPlayer(EightRaceState round, int pkIndex)
    {
        EightPlayer[] array = new EightPlayer[2];
        switch (round)
        {
            case EightRaceState.Eight:
                array[0] = this.EightPlayerList[pkIndex * 2];
                array[1] = this.EightPlayerList[pkIndex * 2 + 1];
                break;
            case EightRaceState.Four:
                array[0] = EightPlayer.getMaxPointPlayer(this.EightPlayerList.GetRange(pkIndex * 4, 2));
                array[1] = EightPlayer.getMaxPointPlayer(this.EightPlayerList.GetRange(pkIndex * 4 + 2, 2));
                break;
            case EightRaceState.Final:
                array[0] = EightPlayer.getMaxPointPlayer(this.EightPlayerList.GetRange(0, 4));
                array[1] = EightPlayer.getMaxPointPlayer(this.EightPlayerList.GetRange(4, 4));
                break;
        }
        return array;
    }

    /// <summary>
    /// Tests bit number round, e.g. mask 5 (binary 101) is true for rounds 0 and 2 and false for
    /// round 1; rounds above 3 are always false.
    /// </summary>
    public static bool GetResult(int battleWinLayer, int round)
    {
        return round <= 3 && (battleWinLayer & 1 << round) == 1 << round;
    }

    /// <summary>
    /// Base cost plus one step per challenge beyond the limit: with costs {10, 5}, limit 5 and
    /// SectChallengeNum 7, the result is 10 + 2 * 5 = 20.
    /// </summary>
    public int GetChallengeDiamondUse()
    {
        int result = GameConstUtils.array_sect_race_challenge_cost[0] + (this.SectChallengeNum - GameConstUtils.max_sect_race_challenge_num) * GameConstUtils.array_sect_race_challenge_cost[1];
        return result;
    }

    /// <summary>
    /// Replays days 1 up to the current day, capped at 4 since the final is the last stage; a day
    /// of 0 or less leaves the map empty. A fresh dictionary is needed because Dictionary.Add
    /// throws on a repeated key.
    /// </summary>
    private void FreshEightBreakoutPlayer(int curEightDay)
    {
        curEightDay = Mathf.Min(4, curEightDay);
        this.EightBreakoutDic = new Dictionary<int, EightPlayer>();
        for (int i = 1; i < curEightDay + 1; i++)
        {
            this.SetEightBreakoutPlayer(i);
        }
    }

    /// <summary>
    /// Day 1 settles first-round matches 0 and 1, day 2 matches 2 and 3, day 3 both semifinals and
    /// day 4 the final; other days add nothing.
    /// </summary>
    private void SetEightBreakoutPlayer(int day)
    {
        if (day <= 0)
        {
            return;
        }
        if (day <= 1)
        {
            EightPlayer[] pKPlayer = this.GetPKPlayer(EightRaceState.Eight, 0);
            EightPlayer[] pKPlayer2 = this.GetPKPlayer(EightRaceState.Eight, 1);
            if (pKPlayer.Length < 2 || pKPlayer2.Length < 2)
            {
                return;
            }
            // Either side being null skips the match. The first player is tested first, so it wins
            // if both meet the threshold, and no key is added if neither does.
            if (pKPlayer[0] != null && pKPlayer[1] != null)
            {
                int rusultKey = RaceAccessor.GetRusultKey(EightRaceState.Eight, 0);
                if (pKPlayer[0].Point >= this.pointArry[0])
                {
                    this.EightBreakoutDic.Add(rusultKey, pKPlayer[0]);
                }
                else if (pKPlayer[1].Point >= this.pointArry[0])
                {
                    this.EightBreakoutDic.Add(rusultKey, pKPlayer[1]);
                }
            }
            if (pKPlayer2[0] != null && pKPlayer2[1] != null)
            {
                int rusultKey2 = RaceAccessor.GetRusultKey(EightRaceState.Eight, 1);
                if (pKPlayer2[0].Point >= this.pointArry[0])
                {
                    this.EightBreakoutDic.Add(rusultKey2, pKPlayer2[0]);
                }
                else if (pKPlayer2[1].Point >= this.pointArry[0])
                {
                    this.EightBreakoutDic.Add(rusultKey2, pKPlayer2[1]);
                }
            }
        }
        else if (day <= 2)
        {
            EightPlayer[] pKPlayer3 = this.GetPKPlayer(EightRaceState.Eight, 2);
            EightPlayer[] pKPlayer4 = this.GetPKPlayer(EightRaceState.Eight, 3);
            if (pKPlayer3.Length < 2 || pKPlayer4.Length < 2)
            {
                return;
            }
            if (pKPlayer3[0] != null && pKPlayer3[1] != null)
            {
                int rusultKey3 = RaceAccessor.GetRusultKey(EightRaceState.Eight, 2);
                if (pKPlayer3[0].Point >= this.pointArry[0])
                {
                    this.EightBreakoutDic.Add(rusultKey3, pKPlayer3[0]);
                }
                else if (pKPlayer3[1].Point >= this.pointArry[0])
                {
                    this.EightBreakoutDic.Add(rusultKey3, pKPlayer3[1]);
                }
            }
            if (pKPlayer4[0] != null && pKPlayer4[1] != null)
            {
                int rusultKey4 = RaceAccessor.GetRusultKey(EightRaceState.Eight, 3);
                if (pKPlayer4[0].Point >= this.pointArry[0])
                {
                    this.EightBreakoutDic.Add(rusultKey4, pKPlayer4[0]);
                }
                else if (pKPlayer4[1].Point >= this.pointArry[0])
                {
                    this.EightBreakoutDic.Add(rusultKey4, pKPlayer4[1]);
                }
            }
        }
        else if (day <= 3)
        {
            EightPlayer[] pKPlayer5 = this.GetPKPlayer(EightRaceState.Four, 0);
            EightPlayer[] pKPlayer6 = this.GetPKPlayer(EightRaceState.Four, 1);
            if (pKPlayer5.Length < 2 || pKPlayer6.Length < 2)
            {
                return;
            }
            if (pKPlayer5[0] != null && pKPlayer5[1] != null)
            {
                int rusultKey5 = RaceAccessor.GetRusultKey(EightRaceState.Four, 0);
                if (pKPlayer5[0].Point >= this.pointArry[1])
                {
                    this.EightBreakoutDic.Add(rusultKey5, pKPlayer5[0]);
                }
                else if (pKPlayer5[1].Point >= this.pointArry[1])
                {
                    this.EightBreakoutDic.Add(rusultKey5, pKPlayer5[1]);
                }
            }
            if (pKPlayer6[0] != null && pKPlayer6[1] != null)
            {
                int rusultKey6 = RaceAccessor.GetRusultKey(EightRaceState.Four, 1);
                if (pKPlayer6[0].Point >= this.pointArry[1])
                {
                    this.EightBreakoutDic.Add(rusultKey6, pKPlayer6[0]);
                }
                else if (pKPlayer6[1].Point >= this.pointArry[1])
                {
                    this.EightBreakoutDic.Add(rusultKey6, pKPlayer6[1]);
                }
            }
        }
        else if (day <= 4)
        {
            EightPlayer[] pKPlayer7 = this.GetPKPlayer(EightRaceState.Final, 0);
            if (pKPlayer7.Length < 2)
            {
                return;
            }
            if (pKPlayer7[0] != null && pKPlayer7[1] != null)
            {
                int rusultKey7 = RaceAccessor.GetRusultKey(EightRaceState.Final, 0);
                if (pKPlayer7[0].Point >= this.pointArry[2])
                {
                    this.EightBreakoutDic.Add(rusultKey7, pKPlayer7[0]);
                }
                else if (pKPlayer7[1].Point >= this.pointArry[2])
                {
                    this.EightBreakoutDic.Add(rusultKey7, pKPlayer7[1]);
                }
            }
        }
    }

    /// <summary>
    /// Days 0 to 2 and any negative day give the first round, 3 the semifinal, 4 the final, and 5
    /// or more FinalEnd.
    /// </summary>
    public static EightRaceState GetEightState(int day)
    {
        if (day == 0 || day == 1 || day == 2)
        {
            return EightRaceState.Eight;
        }
        if (day == 3)
        {
            return EightRaceState.Four;
        }
        if (day == 4)
        {
            return EightRaceState.Final;
        }
        if (day >= 5)
        {
            return EightRaceState.FinalEnd;
        }
        return EightRaceState.Eight;
    }

    /// <summary>
    /// Gives a stage label using the same day split as GetEightState, and an empty string for any
    /// other day, including 5 and above.
    /// </summary>
    public static string GetEightStateStr(int day)
    {
        if (day == 0 || day == 1 || day == 2)
        {
            return "八进四";
        }
        if (day == 3)
        {
            return "半决赛";
        }
        if (day == 4)
        {
            return "总决赛";
        }
        return string.Empty;
    }
}
