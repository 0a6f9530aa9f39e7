/*
 * MessageBridge's requests and replies of the races (大赛). Each race reply carries the player's
 * race state, applied to RaceAccessor as it is read, and then its list: the sect race's spots, its
 * points ranking or its chosen disciples, the breakout winners (by group, from 0; BreakoutDic holds
 * each group's winner) or the eight players. A pull of no kind (entering the races) drops the
 * lists kept, so that each is pulled again as of now; the state brings the player's guesses. The
 * battle histories bring the battles' records, kept for their replays.
 */
using System.Collections.Generic;
using System.IO;
using NetPacket;

public partial class MessageBridge
{
    public IPacket C2S_PullRaceInfo(RaceInfoType type, bool needSelf = false)
    {
        // needSelf defaults to false. Type chooses which list S2C_PullRaceInfo fills, and
        // RaceInfoType.None drops the kept lists instead.
        return new C2S_PullRaceInfo { Type = type, NeedSelf = needSelf };
    }

    /// <summary>Reads a race pull and applies its state and its list to RaceAccessor.</summary>
    public S2C_PullRaceInfo S2C_PullRaceInfo(BinaryReader ios)
    {
        S2C_PullRaceInfo packet = Read<S2C_PullRaceInfo>(ios);
        RaceAccessor race = PlayerPrefsBridge.Instance.RaceAccessor;
        // The state is applied before the list for every type, so even a reply with no list
        // refreshes the stage, sessions, times, guesses and diamonds.
        ApplyRaceState(packet.State);
        // When HasList is false the list becomes null, and each case stores null or an empty
        // collection. For example, RaceSectPos with no list sets RaceSectPosList to null.
        List<NetRankBotting.RankItem> list = packet.HasList ? packet.List : null;
        switch (packet.Type)
        {
            case RaceInfoType.None:
                // Drops the sect spots, the sect end ranking, the breakout winners and groups, and
                // the eight players and their histories, so each is pulled again.
                // RaceSectPointList and EightRaceChampion are left as they are.
                race.RaceSectPosList = null;
                race.RaceSectEndList = null;
                race.BreakoutEndList = null;
                race.BreakoutDic.Clear();
                race.BreakoutGroupDic.Clear();
                race.EightPlayerList.Clear();
                race.EightHistoryDic.Clear();
                break;
            case RaceInfoType.RaceSectPos:
                race.RaceSectPosList = list;
                // Records when the spots were fetched, in milliseconds. The field is static on
                // RaceAccessor, so it is shared rather than held per instance.
                RaceAccessor.RaceSectPosFreshTime = AppTimer.CurTimeStampMsSecond;
                break;
            case RaceInfoType.RaceSectPointRank:
                race.RaceSectPointList = list;
                break;
            case RaceInfoType.RaceSectEndRank:
                race.RaceSectEndList = list;
                break;
            case RaceInfoType.RaceBreakoutEndWinner:
            case RaceInfoType.RaceBreakout:
                // winners stays null when there is no list, and the loop below then does not run.
                // BreakoutEndList becomes null, while BreakoutDic is always rebuilt as a new
                // dictionary, empty in that case.
                Dictionary<int, NetRankBotting.RankItem> winners = list == null ? null : new Dictionary<int, NetRankBotting.RankItem>();
                race.BreakoutDic = new Dictionary<int, BreakoutPlayer>();
                for (int i = 0; list != null && i < list.Count; i++)
                {
                    // Keys runs parallel to the list, with Keys[i] the group of list[i], so Keys
                    // must have at least as many entries as the list. For example, Keys {0, 1}
                    // with two items sets the winners of groups 0 and 1.
                    winners[packet.Keys[i]] = list[i];
                    race.BreakoutDic[packet.Keys[i]] = new BreakoutPlayer { PlayerUid = list[i].playerUid, Name = list[i].playerName, Sect = list[i].sectType, Point = list[i].num };
                }
                // Only the plain breakout pull applies groups and leaves BreakoutEndList
                // untouched. The end-winner pull stores the winners as BreakoutEndList instead,
                // and both rebuild BreakoutDic.
                if (packet.Type == RaceInfoType.RaceBreakout)
                {
                    ApplyBreakoutGroups(packet.Groups);
                    break;
                }
                race.BreakoutEndList = winners;
                break;
            case RaceInfoType.EightRace:
            case RaceInfoType.EightRaceEndWinner:
                // Here Keys[i] is the win count of list[i]. With no list the player list becomes
                // empty rather than null, and the champion is still taken from the reply.
                List<EightPlayer> players = new List<EightPlayer>();
                for (int i = 0; list != null && i < list.Count; i++)
                {
                    players.Add(new EightPlayer { PlayerUid = list[i].playerUid, Name = list[i].playerName, Sect = list[i].sectType, Point = list[i].num, WinNum = packet.Keys[i] });
                }
                race.EightPlayerList = players;
                race.EightRaceChampion = packet.Champion;
                break;
        }
        return packet;
    }

    /// <summary>
    /// Adds or replaces each group under its GroupNum. Groups missing from the packet are kept, so
    /// only a RaceInfoType.None pull clears them.
    /// </summary>
    private void ApplyBreakoutGroups(S2C_PullBreakoutSingleGroup packet)
    {
        RaceAccessor race = PlayerPrefsBridge.Instance.RaceAccessor;
        foreach (RaceBreakoutGroup group in packet.Groups)
        {
            race.BreakoutGroupDic[group.GroupNum] = group;
        }
    }

    /// <summary>
    /// Copies every state field into RaceAccessor, replacing both guess dictionaries whole, then
    /// marks the accessor as initialised and sets the role's diamonds from the state.
    /// </summary>
    private void ApplyRaceState(RaceState state)
    {
        RaceAccessor race = PlayerPrefsBridge.Instance.RaceAccessor;
        race.GuessInfoDic = state.GuessInfoDic;
        race.EightGuessInfoDic = state.EightGuessInfoDic;
        race.CurStage = state.CurStage;
        race.SectSessionNum = state.SectSessionNum;
        race.BreakoutSessionNum = state.BreakoutSessionNum;
        race.EightRaceSession = state.EightRaceSession;
        race.SectChallengeNum = state.SectChallengeNum;
        race.SectDailyRewarded = state.SectDailyRewarded;
        race.BreakoutRewarded = state.BreakoutRewarded;
        race.RankNum = state.RankNum;
        race.Point = state.Point;
        race.SectRaceBattleEndTime = state.SectRaceBattleEndTime;
        race.SectRaceEndTime = state.SectRaceEndTime;
        race.BreakoutRaceBattleEndTime = state.BreakoutRaceBattleEndTime;
        race.BreakoutRaceEndTime = state.BreakoutRaceEndTime;
        race.EightRaceBattleEndTime = state.EightRaceBattleEndTime;
        race.EightRaceEndTime = state.EightRaceEndTime;
        race.EightRaceDay = state.EightRaceDay;
        race.EightTodayBattleRound = state.EightTodayBattleRound;
        race.EightRaceNextTime = state.EightRaceNextTime;
        race.BreakoutBattleDay = state.BreakoutBattleDay;
        race.BreakoutTodayBattleRound = state.BreakoutTodayBattleRound;
        race.BreakoutRaceNextTime = state.BreakoutRaceNextTime;
        race.isInit = true;
        PlayerPrefsBridge.Instance.PlayerData.Diamond = state.Diamond;
    }

    public IPacket C2S_RaceEnterPVE(int index, bool useDiamond)
    {
        return new C2S_RaceEnterPVE { Index = index, UseDiamond = useDiamond };
    }

    /// <summary>Reads a sect race challenge and applies the state, the spots and the role's titles after it.</summary>
    public S2C_RaceEnterPVE S2C_RaceEnterPVE(BinaryReader ios)
    {
        S2C_RaceEnterPVE packet = Read<S2C_RaceEnterPVE>(ios);
        ApplyRaceState(packet.State);
        // After a challenge the sect spots are replaced from the reply, but RaceSectPosFreshTime
        // is not stamped, unlike in a RaceSectPos pull.
        PlayerPrefsBridge.Instance.RaceAccessor.RaceSectPosList = packet.PosList;
        // The role's titles are replaced whole by the reply's list.
        PlayerPrefsBridge.Instance.PlayerData.TitleList = packet.TitleList;
        return packet;
    }

    public IPacket C2S_RaceSectDailyReward()
    {
        return new C2S_RaceSectDailyReward();
    }

    public S2C_RaceSectDailyReward S2C_RaceSectDailyReward(BinaryReader ios)
    {
        S2C_RaceSectDailyReward packet = Read<S2C_RaceSectDailyReward>(ios);
        ApplyRaceState(packet.State);
        return packet;
    }

    public IPacket C2S_PullBreakoutSingleGroup(List<int> groups)
    {
        return new C2S_PullBreakoutSingleGroup { Groups = groups };
    }

    public S2C_PullBreakoutSingleGroup S2C_PullBreakoutSingleGroup(BinaryReader ios)
    {
        S2C_PullBreakoutSingleGroup packet = Read<S2C_PullBreakoutSingleGroup>(ios);
        ApplyBreakoutGroups(packet);
        return packet;
    }

    public IPacket C2S_PullBreakoutHistory(int group, int round)
    {
        return new C2S_PullBreakoutHistory { Group = group, Round = round };
    }

    public S2C_PullBreakoutHistory S2C_PullBreakoutHistory(BinaryReader ios)
    {
        S2C_PullBreakoutHistory packet = Read<S2C_PullBreakoutHistory>(ios);
        // Reports are kept before the history is stored, so every battle listed can be replayed.
        // An empty history list leaves the group's kept history for that round as it was.
        KeepReports(packet.Reports);
        if (packet.HistoryList.Count > 0)
        {
            PlayerPrefsBridge.Instance.RaceAccessor.SetGroupHistory(packet.Group, packet.Round, packet.HistoryList);
        }
        return packet;
    }

    public IPacket C2S_PullEightHistory(int day)
    {
        return new C2S_PullEightHistory { Day = day };
    }

    public S2C_PullEightHistory S2C_PullEightHistory(BinaryReader ios)
    {
        S2C_PullEightHistory packet = Read<S2C_PullEightHistory>(ios);
        KeepReports(packet.Reports);
        // Unlike the breakout history, an empty list is still stored here, replacing what was kept
        // for that day.
        PlayerPrefsBridge.Instance.RaceAccessor.EightHistoryDic[packet.Day] = packet.HistoryList;
        return packet;
    }

    /// <summary>Keeps each battle's record as its report, which a replay shows (BattleMgr.ReplayBattle).</summary>
    private static void KeepReports(List<BattleRecordStr> records)
    {
        foreach (BattleRecordStr record in records)
        {
            // Each record is written as a report of its own, a list of one record, and stored as
            // bytes under its BattleIdx, replacing any earlier report of the same battle.
            MemoryStream report = new MemoryStream();
            BattleRecordStr.WriteReport(new BinaryWriter(report), new List<BattleRecordStr> { record });
            BattleMgr.BattleReportDic[record.BattleIdx] = new List<byte>(report.ToArray());
        }
    }

    public IPacket C2S_GuessBreakoutWinner(int playerUid, int group)
    {
        // The parameters are (playerUid, group), the reverse order of C2S_GuessEightRaceWinner's
        // (resultKey, playerUid). Both build C2S_GuessRaceWinner, and IsEight tells them apart.
        return new C2S_GuessRaceWinner { IsEight = false, Key = group, PlayerUid = playerUid };
    }

    public S2C_GuessBreakoutWinner S2C_GuessBreakoutWinner(BinaryReader ios)
    {
        S2C_GuessBreakoutWinner packet = Read<S2C_GuessBreakoutWinner>(ios);
        // The guess is stored under the reply's Key, which for the breakout is the group,
        // replacing any earlier guess for it.
        PlayerPrefsBridge.Instance.RaceAccessor.GuessInfoDic[packet.Key] = GuessInfo(packet);
        return packet;
    }

    public IPacket C2S_GuessEightRaceWinner(int resultKey, int playerUid)
    {
        return new C2S_GuessRaceWinner { IsEight = true, Key = resultKey, PlayerUid = playerUid };
    }

    public S2C_GuessEightRaceWinner S2C_GuessEightRaceWinner(BinaryReader ios)
    {
        S2C_GuessEightRaceWinner packet = Read<S2C_GuessEightRaceWinner>(ios);
        PlayerPrefsBridge.Instance.RaceAccessor.EightGuessInfoDic[packet.Key] = GuessInfo(packet);
        return packet;
    }

    private static RaceGuessInfo GuessInfo(S2C_GuessRaceWinner packet)
    {
        // Besides building the guess, this sets the role's diamonds from the reply, so both guess
        // readers update diamonds through this call.
        PlayerPrefsBridge.Instance.PlayerData.Diamond = packet.Diamond;
        return new RaceGuessInfo(packet.GuessUid, packet.GuessName) { IsRewarded = packet.IsRewarded };
    }

    public IPacket C2S_GetBreakoutGuessReward(int index)
    {
        return new C2S_GetRaceReward { Code = NetCode_S.GetBreakoutGuessReward, Key = index };
    }

    public S2C_GetBreakoutGuessReward S2C_GetBreakoutGuessReward(BinaryReader ios)
    {
        S2C_GetBreakoutGuessReward packet = Read<S2C_GetBreakoutGuessReward>(ios);
        RaceGuessInfo info;
        // A reward for a guess that is not kept locally still updates diamonds. Only a known guess
        // is marked as rewarded.
        if (PlayerPrefsBridge.Instance.RaceAccessor.GuessInfoDic.TryGetValue(packet.Key, out info))
        {
            info.IsRewarded = true;
        }
        PlayerPrefsBridge.Instance.PlayerData.Diamond = packet.Diamond;
        return packet;
    }

    public IPacket C2S_GetEightRaceGuessReward(int key)
    {
        return new C2S_GetRaceReward { Code = NetCode_S.GetEightRaceGuessReward, Key = key };
    }

    public S2C_GetEightRaceGuessReward S2C_GetEightRaceGuessReward(BinaryReader ios)
    {
        S2C_GetEightRaceGuessReward packet = Read<S2C_GetEightRaceGuessReward>(ios);
        RaceGuessInfo info;
        if (PlayerPrefsBridge.Instance.RaceAccessor.EightGuessInfoDic.TryGetValue(packet.Key, out info))
        {
            info.IsRewarded = true;
        }
        PlayerPrefsBridge.Instance.PlayerData.Diamond = packet.Diamond;
        return packet;
    }

    public IPacket C2S_GetBreakoutReward()
    {
        return new C2S_GetRaceReward { Code = NetCode_S.GetBreakoutReward };
    }

    public S2C_GetBreakoutReward S2C_GetBreakoutReward(BinaryReader ios)
    {
        S2C_GetBreakoutReward packet = Read<S2C_GetBreakoutReward>(ios);
        // The flag is set for any reply read here, and diamonds are taken from the reply, not
        // added to.
        PlayerPrefsBridge.Instance.RaceAccessor.BreakoutRewarded = true;
        PlayerPrefsBridge.Instance.PlayerData.Diamond = packet.Diamond;
        return packet;
    }

    public IPacket C2S_PrepareSpell(PrepareSpellType type, int[] spells)
    {
        return new C2S_PrepareSpell { Type = type, Spells = spells };
    }

    public S2C_PrepareSpell S2C_PrepareSpell(BinaryReader ios)
    {
        S2C_PrepareSpell packet = Read<S2C_PrepareSpell>(ios);
        // Replaces the spells of one preset type only, and the other types are kept.
        PlayerPrefsBridge.Instance.FormatAccessor.PrepareSpellDict[packet.Type] = packet.Spells;
        return packet;
    }

    /// <summary>The race kinds of a PullInfo reply: the saved spell presets and the champions.</summary>
    private void ApplyRacePullInfo(PullInfoType type, BinaryReader ios)
    {
        PlayerPrefsBridge prefs = PlayerPrefsBridge.Instance;
        switch (type)
        {
            case PullInfoType.PrepareSpell:
                // The pull replaces the whole preset table, so types missing from it are dropped.
                // PrepareInited is set only after every preset is stored.
                prefs.FormatAccessor.PrepareSpellDict.Clear();
                foreach (C2S_PrepareSpell preset in Read<PullPrepareSpell>(ios).Presets)
                {
                    prefs.FormatAccessor.PrepareSpellDict[preset.Type] = preset.Spells;
                }
                prefs.FormatAccessor.PrepareInited = true;
                break;
            case PullInfoType.GetEightChampionList:
                PullEightChampions champions = Read<PullEightChampions>(ios);
                prefs.RaceAccessor.ChampionList = champions.Champions;
                // The champion list and the time of the next fetch are both taken from the same
                // reply.
                prefs.RaceAccessor.NextGetChampionTime = champions.NextTime;
                break;
        }
    }
}
