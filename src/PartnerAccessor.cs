/*
 * Keeps the client's copy of friendship progress: a score and an unlock/befriend state for each
 * NPC, a visit counter that refills over time, and the child indices that maxed friendships
 * unlock. Server data drives every change. Read loads a binary snapshot, SnapshotVisitInfo and
 * ActiveNpc overwrite the visit fields, and FreshPartnerInfo either updates a score or marks a
 * befriended NPC as claimed. After a snapshot loads, or when a score reaches the maximum,
 * FreshChildDic rescans the child definitions and appends any index that now qualifies.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class PartnerAccessor : DescObject
{
    public long VisitLastFreshTime;
    public int VisitNum;
    public int CurVisitNpc;
    public int CurVisitEvent;
    public bool isBattleEventFinished;
    public bool IsInit = false;

    // npc结交信息
    public Dictionary<int, PartnerInfo> PartnerInfos = new Dictionary<int, PartnerInfo>();
    public List<int> ChildInfos = new List<int>();

    public PartnerAccessor()
    {
    }

    /// <summary>
    /// Scalars are copied, but the new object shares the same PartnerInfos dictionary and
    /// ChildInfos list, so changes made through either object show in both. IsInit is not copied
    /// and stays false.
    /// </summary>
    public PartnerAccessor(PartnerAccessor origin)
    {
        VisitLastFreshTime = origin.VisitLastFreshTime;
        VisitNum = origin.VisitNum;
        CurVisitEvent = origin.CurVisitEvent;
        CurVisitNpc = origin.CurVisitNpc;
        isBattleEventFinished = origin.isBattleEventFinished;
        PartnerInfos = origin.PartnerInfos;
        ChildInfos = origin.ChildInfos;
    }

    public int GetVisitNum()
    {
        // Below the cap, one visit is added for each whole recovery interval since
        // VisitLastFreshTime, and the total is clamped to the cap. For example, with a cap of 5, a
        // stored value of 2 and 3.7 elapsed intervals, the result is min(2 + 3, 5) = 5. A negative
        // elapsed time counts as zero. At or above the cap, the stored value is returned
        // unchanged.
        if (VisitNum < GameConstUtils.max_recover_visit_num)
        {
            int curTime = (int)((AppTimer.CurTimeStampMsSecond - VisitLastFreshTime) / GameConstUtils.num_visit_recover_time);
            curTime = Mathf.Max(0, curTime);
            return Mathf.Min(VisitNum + curTime, GameConstUtils.max_recover_visit_num);
        }
        else
            return VisitNum;
    }

    // 计算子女信息
    public void FreshChildDic()
    {
        var childList = Child.ChildFetcher.GetChildAllByCopy();
        for (int i = 0; i < childList.Count; i++)
        {
            var child = childList[i];
            bool isMet = true;
            // A child qualifies only if every NPC in its Condition has a record, is not Lock, and
            // is at the maximum score. An empty Condition qualifies at once. Indices are only ever
            // appended, never removed.
            for (int j = 0; j < child.Condition.Length; j++)
            {
                if (!PartnerInfos.ContainsKey(child.Condition[j]) ||
                    PartnerInfos[child.Condition[j]].MPartnerState == PartnerInfo.PartnerState.Lock ||
                    PartnerInfos[child.Condition[j]].Score < GameConstUtils.max_partner_score)
                {
                    isMet = false;
                    break;
                }
            }

            if (isMet)
            {
                if (!ChildInfos.Contains(child.Idx))
                    ChildInfos.Add(child.Idx);
            }
        }
    }

    public void FreshPartnerInfo(NetPacket.S2C_SnapshotPlayerAttribute msg)
    {
        var npcId = msg.Attributes[0];
        int num = msg.Attributes[1];
        // The second attribute has two meanings. A value up to the maximum is a new score. A value
        // above the maximum means the befriend reward was claimed, which moves the state from
        // UnGot to Got. For example, if the maximum were 100, then 100 stores the score and
        // rescans children, while 101 marks the NPC Got.
        if (num <= GameConstUtils.max_partner_score)
        {
            SetNpcScore(npcId, num);
            if (num == GameConstUtils.max_partner_score)
            {
                FreshChildDic();
            }
        }
        else
        {
            if (!PartnerInfos.ContainsKey(npcId))
            {
                TDebug.LogError($"服务器同步领取状态错误，没有友情值记录id:{npcId}");
                return;
            }

            if (PartnerInfos[npcId].MPartnerState != PartnerInfo.PartnerState.UnGot)
            {
                TDebug.LogError($"服务器同步领取状态错误，仙友状态错误，ID：{npcId}，State：{PartnerInfos[npcId].MPartnerState}");
                return;
            }
            PartnerInfos[npcId].MPartnerState = PartnerInfo.PartnerState.Got;
        }
    }

    public void SnapshotVisitInfo(NetPacket.S2C_SnapshotVisitInfo msg)
    {
        VisitNum = msg.VisitNum;
        CurVisitEvent = msg.CurVisitEvent;
        CurVisitNpc = msg.CurVisitNpc;
        VisitLastFreshTime = msg.LastFreshTime;

        // New visit data starts with the battle event treated as not finished.
        isBattleEventFinished = false;
    }

    public void Read(BinaryReader ios)
    {
        // The read order must match the stream exactly: a byte, a bool, two int32 values, an
        // int64, a count byte, then that many records. Because of the bytes, VisitNum and the
        // record count are both limited to 0–255. A repeated NpcIdx makes Dictionary.Add throw.
        VisitNum = ios.ReadByte();
        isBattleEventFinished = ios.ReadBoolean();
        CurVisitNpc = ios.ReadInt32();
        CurVisitEvent = ios.ReadInt32();
        VisitLastFreshTime = ios.ReadInt64();

        PartnerInfos = new Dictionary<int, PartnerInfo>();
        int sc = ios.ReadByte();
        for (int i = 0; i < sc; i++)
        {
            var info = new PartnerInfo();
            info.Serialize(ios);
            PartnerInfos.Add(info.NpcIdx, info);
        }

        // ChildInfos is not cleared first, so indices from before the reload are kept and new ones
        // are appended.
        FreshChildDic();
    }

    public void ActiveNpc(NetPacket.S2C_SnapshotPlayerAttributeLong msg)
    {
        int npcIdx = (int)msg.Attributes[0];
        int visitNum = (int)msg.Attributes[1];
        long lastFreshTime = msg.Attributes[2];

        // An NPC becomes befriendable (UnGot) either as a fresh record with score 0 or by changing
        // its existing state. The visit count and refresh time are overwritten, which restarts
        // recovery from the server's timestamp.
        if (!PartnerInfos.ContainsKey(npcIdx))
        {
            var info = new PartnerInfo();
            info.NpcIdx = npcIdx;
            info.Score = 0;
            info.MPartnerState = PartnerInfo.PartnerState.UnGot;
            PartnerInfos.Add(info.NpcIdx, info);
        }
        else
        {
            PartnerInfos[npcIdx].MPartnerState = PartnerInfo.PartnerState.UnGot;
        }

        VisitNum = visitNum;
        VisitLastFreshTime = lastFreshTime;

        TDebug.Log($"服务器同步NPC结交，ID：{npcIdx}，visitNum：{visitNum}，freshTime:{lastFreshTime}");
    }

    // npc相关
    public int GetNpcScore(int npcIdx)
    {
        if (PartnerInfos.ContainsKey(npcIdx))
        {
            return PartnerInfos[npcIdx].Score;
        }
        return 0;
    }

    public bool GetPartnerIsLock(int npcIdx)
    {
        if (PartnerInfos.ContainsKey(npcIdx))
        {
            return PartnerInfos[npcIdx].MPartnerState == PartnerInfo.PartnerState.Lock;
        }

        // An NPC with no record counts as locked.
        return true;
    }

    public void SetNpcScore(int npcIdx, int score)
    {
        if (PartnerInfos.ContainsKey(npcIdx))
        {
            PartnerInfos[npcIdx].Score = score;
        }
        else
        {
            // A record created here keeps the enum default, Lock (0), until the server sends a
            // state.
            var info = new PartnerInfo();
            info.NpcIdx = npcIdx;
            info.Score = score;
            PartnerInfos.Add(info.NpcIdx, info);
        }
    }
}

public class PartnerInfo
{
    public enum PartnerState
    {
        Lock = 0,// 没解锁
        UnGot = 1,// 没结交，可以结交
        Got = 2// 结交之后
    }

    public int Score;
    public int NpcIdx;
    public PartnerState MPartnerState;

    public PartnerInfo()
    {
    }

    public PartnerInfo(PartnerInfo origin)
    {
        Score = origin.Score;
        NpcIdx = origin.NpcIdx;
        MPartnerState = origin.MPartnerState;
    }

    public void Serialize(BinaryReader ios)
    {
        // The field order (score byte, state byte, int32 id) must match what the server writes. A
        // score therefore fits in 0–255.
        Score = ios.ReadByte();
        MPartnerState = (PartnerState)ios.ReadByte();
        NpcIdx = ios.ReadInt32();
    }
}
