/*
 * MessageBridge's requests and replies of the avatar training and the avatar race. The avatar's
 * state comes in PullInfo replies (ApplyAvatarPullInfo) and in the training's replies, whose
 * handlers do not read them (ApplyAvatar); both run from ApplyToPrefs. A training run read again
 * is a new AvatarDevelopAccessor. A knockout round's battle reports go to BattleMgr's reports,
 * from which its replays play.
 */
using System.Collections.Generic;
using System.IO;
using NetPacket;

public partial class MessageBridge
{
    /// <summary>
    /// Called from the default case of ApplyToPrefs with the same reader, after ApplyCave and
    /// before ApplyFormation. A code that is not listed here reads nothing, so the stream is left
    /// where ApplyCave left it.
    /// </summary>
    private void ApplyAvatar(NetCode_S code, BinaryReader ios)
    {
        PlayerPrefsBridge prefs = PlayerPrefsBridge.Instance;
        switch (code)
        {
            // Starting or resetting the run replaces the whole stored run with the one in the
            // reply. The avatar itself stays as it was.
            case NetCode_S.StartAvatarDeveLop:
                prefs.AvatarDevelopAccessor = Read<S2C_StartAvatarDeveLop>(ios).Develop;
                break;
            case NetCode_S.ResetAvatarDevelop:
                prefs.AvatarDevelopAccessor = Read<S2C_ResetAvatarDevelop>(ios).Develop;
                break;
            // Ending the run stores the final run and also the reply's Avatar, whether or not the
            // player chose to replace the avatar.
            case NetCode_S.AvatarDeveLopEndChoose:
                S2C_AvatarDeveLopEndChoose end = Read<S2C_AvatarDeveLopEndChoose>(ios);
                prefs.AvatarDevelopAccessor = end.Develop;
                prefs.AvatarAccessor.AvatarData = end.Avatar;
                break;
        }
    }

    /// <summary>
    /// Called from the default case of ApplyPullInfo with the same reader, after ApplyCavePullInfo.
    /// A kind that is not listed here reads nothing.
    /// </summary>
    private void ApplyAvatarPullInfo(PullInfoType type, BinaryReader ios)
    {
        AvatarAccessor accessor = PlayerPrefsBridge.Instance.AvatarAccessor;
        switch (type)
        {
            // The values in Times are used by position: 0 to 2 are the training's start, battle
            // end and end; 3 to 5 are the point race's; 6 and 7 are the match's battle end and
            // end. So the reply must carry at least eight.
            case PullInfoType.AvatarData:
                PullAvatarData data = Read<PullAvatarData>(ios);
                accessor.RaceStage = data.RaceStage;
                accessor.DevelopStartTime = data.Times[0];
                accessor.DevelopBattleEndTime = data.Times[1];
                accessor.DevelopEndTime = data.Times[2];
                accessor.RacePointStartTime = data.Times[3];
                accessor.RacePointBattleEndTime = data.Times[4];
                accessor.RacePointEndTime = data.Times[5];
                accessor.RaceMatchBattleEndTime = data.Times[6];
                accessor.RaceMatchEndTime = data.Times[7];
                accessor.IsStageInit = true;
                // The run goes to PlayerPrefsBridge's AvatarDevelopAccessor, the same property
                // that ApplyAvatar sets, not to this accessor.
                PlayerPrefsBridge.Instance.AvatarDevelopAccessor = data.Develop;
                accessor.AvatarData = data.Avatar;
                accessor.IsAvatarInit = true;
                break;
            case PullInfoType.AvatarRacePointRank:
                PullAvatarRacePoint point = Read<PullAvatarRacePoint>(ios);
                accessor.PointRank = point.PointRank;
                accessor.Points = point.Points;
                accessor.ChallengeNum = point.ChallengeNum;
                accessor.NextReFreshTime = point.NextReFreshTime;
                accessor.CurEnemy = point.CurEnemy;
                accessor.IsPointRaceInit = true;
                // This is called only after the new rank, points and enemy are stored.
                accessor.ResetNextPullRankTime();
                break;
            case PullInfoType.AvatarRaceMatch:
                PullAvatarRaceMatch match = Read<PullAvatarRaceMatch>(ios);
                accessor.RaceMatchNextBattleTime = match.RaceMatchNextBattleTime;
                accessor.RaceMatchTodayBattleRound = match.RaceMatchTodayBattleRound;
                accessor.RaceMatchGradeIndex = match.RaceMatchGradeIndex;
                accessor.MyRaceGrade = match.MyRaceGrade;
                accessor.MyRaceGroupState = match.MyRaceGroupState;
                accessor.MyRaceEnemyName = match.MyRaceEnemyName;
                accessor.MyRaceMatchBattleTime = match.MyRaceMatchBattleTime;
                accessor.MyRaceEnemySect = match.MyRaceEnemySect;
                accessor.CanGetRewardCode = match.CanGetRewardCode;
                accessor.GotRewardCode = match.GotRewardCode;
                accessor.IsSelfChampion = match.IsSelfChampion;
                accessor.ChampionName = match.ChampionName;
                accessor.ChampionSect = match.ChampionSect;
                accessor.EightPlayerList = match.EightPlayerList;
                accessor.isMatchEndInit = true;
                break;
            case PullInfoType.AvatarChampionHistory:
                PullAvatarChampions champions = Read<PullAvatarChampions>(ios);
                accessor.ChampionItem = champions.ChampionItem;
                accessor.ChampionSpell = champions.ChampionSpell;
                accessor.ChampionPet = champions.ChampionPet;
                accessor.IsChampionInit = true;
                // This is called only after the three champion lists are stored.
                accessor.ResetChampionFreshTime();
                break;
            case PullInfoType.AvatarBattleHistory:
                PullAvatarBattleHistory history = Read<PullAvatarBattleHistory>(ios);
                // The history is kept under its round number, so pulling the same round again
                // replaces the earlier one.
                accessor.BattleHistory[history.Round] = history.History;
                // Report i is paired with ResultList[i] by position, so ResultList needs at least
                // as many entries as Reports. Each report is copied into a new list and stored
                // under that battle's index, replacing any report already kept there.
                for (int i = 0; i < history.Reports.Count; i++)
                {
                    BattleMgr.BattleReportDic[history.History.ResultList[i].BattleIdx] = new List<byte>(history.Reports[i]);
                }
                break;
        }
    }

    /// <summary>
    /// The reply to this request is applied in the StartAvatarDeveLop case of ApplyAvatar before
    /// its handler runs.
    /// </summary>
    public IPacket C2S_StartAvatarDeveLop()
    {
        return new C2S_StartAvatarDeveLop();
    }

    /// <summary>
    /// The reply to this request is applied in the ResetAvatarDevelop case of ApplyAvatar.
    /// </summary>
    public IPacket C2S_ResetAvatarDevelop()
    {
        return new C2S_ResetAvatarDevelop();
    }

    /// <summary>
    /// The two picks are sent as they are given. The reply is read by S2C_AvatarDevelopChoose
    /// below.
    /// </summary>
    public IPacket C2S_AvatarDevelopChoose(byte choose1, byte choose2)
    {
        return new C2S_AvatarDevelopChoose { Choose1 = choose1, Choose2 = choose2 };
    }

    /// <summary>The run after the picks; a finished run taken at once is the player's avatar now.</summary>
    public S2C_AvatarDevelopChoose S2C_AvatarDevelopChoose(BinaryReader ios)
    {
        S2C_AvatarDevelopChoose packet = Read<S2C_AvatarDevelopChoose>(ios);
        PlayerPrefsBridge.Instance.AvatarDevelopAccessor = packet.Develop;
        // Without isReplace, only the run is stored and the current avatar is kept.
        if (packet.isReplace)
        {
            PlayerPrefsBridge.Instance.AvatarAccessor.AvatarData = packet.Avatar;
        }
        return packet;
    }

    /// <summary>
    /// Whatever this flag is, ApplyAvatar stores the Avatar that the reply carries.
    /// </summary>
    public IPacket C2S_AvatarDeveLopEndChoose(bool isReplace)
    {
        return new C2S_AvatarDeveLopEndChoose { IsReplace = isReplace };
    }

    public IPacket C2S_GetAvatarRaceReward(int index)
    {
        return new C2S_GetAvatarRaceReward { Index = index };
    }

    public S2C_GetAvatarRaceReward S2C_GetAvatarRaceReward(BinaryReader ios)
    {
        // The reply's GotRewardCode replaces the accessor's value as a whole. The reply's goods
        // are then added through AddGoods.
        S2C_GetAvatarRaceReward packet = Read<S2C_GetAvatarRaceReward>(ios);
        PlayerPrefsBridge.Instance.AvatarAccessor.GotRewardCode = packet.GotRewardCode;
        PlayerPrefsBridge.Instance.AddGoods(packet.GoodsList);
        return packet;
    }
}
