/*
 * Holds activity-panel state as public fields: prestige task data per prestige type, tower
 * progress, the arena opponent snapshot with its counters, and resource-map fields.
 * InitPVPAccessor fills the arena fields from a server snapshot and then sets ArenaIsInit, so
 * callers can tell server data from defaults. GetReaminGetTaskNum derives the remaining prestige
 * tasks from a VIP-dependent cap.
 */
using System.Collections.Generic;
using LitJson;
using NetPacket;

// 活动数据在活动面板用来显示
public class ActivityAccessor : DescObject
{
    public enum ActivityType
    {
        None = 0,        //无
        PrestigeTask,    //声望任务
        Tower,           //镇妖塔
        DailyDungeon,     //日常副本
        Arena,           //竞技场

    }

    /// <summary>
    /// Keyed by prestige type, so each type holds at most one PrestigeItem.
    /// </summary>
    public Dictionary<PrestigeLevel.PrestigeType, PrestigeItem> PrestigesDic =
        new Dictionary<PrestigeLevel.PrestigeType, PrestigeItem>();
    public int TowerFloorIndex;
    public int TowerFailNum;
    public long TowerNextRefreshTime;
    public int ArenaChallangeNum;
    public int ArenaWinNum;
    public string ArenaHeroName;
    public int ArenaHeroIcon;
    public Hero.Sex ArenaHeroSex;
    public int ArenaPlayerId;
    public Sect.SectType ArenaHeroSect;
    public int ArenaHeroLevel;
    public int ArenaWeaponQuality;
    public int ArenaFreshNum;
    public bool ArenaIsGotAward;
    public long ArenaNextFreshTime;
    public NetRankBotting.RankItem[] pvpResMapPlayer = new NetRankBotting.RankItem[0];
    public int[] pvpResMapUid = new int[0];
    public List<int> pvpResSectPoint = new List<int>();
    public bool ArenaIsInit = false;
    // 资源争夺战
    public long resMapRefresh;
    public int resMapMoveIndex;
    public int resMapNum;
    public int resMapAction;
    public int resMapEvent;
    public int pvpResMapNum;
    public int pvpResMapPoint;
    public bool pvpResMapIsDead;
    public int pvpResMapReviveNum;
    public int pvpResMapRewardSession;
    public int pvpResMapSession;
    /// <summary>
    /// A millisecond timestamp read through NextPVPResSectFreshTime; it starts at 0 and is set by
    /// ResetPVPResSectFreshTime.
    /// </summary>
    public long mNextPVPResSectFreshTime = 0;
    public long NextPVPResSectFreshTime { get { return mNextPVPResSectFreshTime; } }
    public void ResetPVPResSectFreshTime()
    {
        // Schedules the next refresh 60 * 1000 ms (60 seconds) after the current millisecond
        // timestamp: a timestamp of 1,000,000 gives 1,060,000.
        mNextPVPResSectFreshTime = AppTimer.CurTimeStampMsSecond + 60 * 1000;
    }
    public long TaskNextRefreshTime;
    public bool IsInitPrestigeTask = false;
    public int PrestigeTaskNum;
    public bool IsTaskFinish;
    public ActivityAccessor()
    {
    }

    /// <summary>
    /// Copies only the prestige dictionary and the three tower fields, and every other field keeps
    /// its default. The dictionary is the same object as in origin, so entries added or removed
    /// through either accessor show in both.
    /// </summary>
    public ActivityAccessor(ActivityAccessor origin)
    {
        PrestigesDic = origin.PrestigesDic;
        TowerFloorIndex = origin.TowerFloorIndex;
        TowerFailNum = origin.TowerFailNum;
        TowerNextRefreshTime = origin.TowerNextRefreshTime;
       
    }

    public void InitPVPAccessor(NetPacket.S2C_SnaphotPVPActivity msg)
    {
        // The sex and sect numbers are cast straight to enums; a number with no named member is
        // kept as that number.
        ArenaHeroSex = (Hero.Sex)msg.PlayerSex;
        ArenaHeroSect = (Sect.SectType)msg.PlayerSect;
        ArenaHeroLevel = msg.PlayerLevel;
        ArenaHeroIcon = msg.IconIdx;
        ArenaHeroName = msg.PlayerName;
        ArenaChallangeNum = msg.ChallangeNum;
        ArenaWinNum = msg.WinNum;
        ArenaPlayerId = msg.PlayerId;
        ArenaWeaponQuality = msg.WeaponQuality;
        ArenaFreshNum = msg.FreshNum;
        ArenaIsGotAward = msg.IsGotAward;
        ArenaNextFreshTime = msg.NextFreshTime;
        ArenaIsInit = true;
    }
    public enum PVPResMapState
    {
        None,
        Opening,
        End
    }
    /// <summary>
    /// Remaining count is the VIP-dependent maximum minus the tasks already taken: with a cap of 5
    /// and PrestigeTaskNum 2 it returns 3.
    /// </summary>
    public int GetReaminGetTaskNum()
    {
        return
          VipAdditionExt.getValueByVip(VipAddition.MAX_PRESTIGE_TASK_NUM, PlayerPrefsBridge.Instance.PlayerData.IsVip()) - PrestigeTaskNum;
    }
}
