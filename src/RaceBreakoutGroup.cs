/*
 * Models one knockout group: the players read from a binary stream, a fixed schedule that pairs
 * them by position in the list, and a store of match results keyed by round and match. ReadFrom
 * fills PlayerList. GetPkPlayer then maps schedule positions onto that list, so the order in the
 * stream decides who meets whom. BreakoutHistory records are read in the same stream style and are
 * kept with SetHistory and GetHistory.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.IO;




public class RaceBreakoutGroup
{
    public int MatchOverNum;
    /// <summary>
    /// Only ReadFrom fills this list, and it appends without clearing. GetPkPlayer indexes
    /// positions 0 to 5, so six players must be present first.
    /// </summary>
    public List<BreakoutPlayer> PlayerList = new List<BreakoutPlayer>();
    public int WinnerUid;
    public int GroupNum;

    /// <summary>
    /// Keyed by roundIndex * 1000 + matchIndex, so round 2, match 1 is key 2001. Keys stay distinct
    /// only while matchIndex is below 1000.
    /// </summary>
    private Dictionary<int, BreakoutHistory> ResultMap = new Dictionary<int, BreakoutHistory>();

    #region  对战相关

    //轮次，每轮3场，其中有1场轮空
    public static int[][] BreakoutMatchList = new int[][] 
    {
        new int[]{0,1,2,3,4,5},
        new int[]{0,2,3,4,1,5},
        new int[]{0,3,1,4,2,5},
        new int[]{0,4,1,2,3,5},
        new int[]{0,5,2,4,1,3}
    };

    public BreakoutHistory GetHistory(int roundIndex, int matchIndex)
    {
        if (ResultMap.ContainsKey(roundIndex*1000+ matchIndex))
        {
            return ResultMap[roundIndex*1000+matchIndex];
        }
        else
        {
            return null;
        }
    }

    public void SetHistory(int roundIndex, int matchIndex, BreakoutHistory result)
    {
        // Dictionary.Add throws if the same round and match are stored twice.
        ResultMap.Add(roundIndex * 1000 + matchIndex, result);
    }



    public BreakoutPlayer GetPlayerById(int playerUid)
    {
        for (int i = 0, cnt = PlayerList.Count; i < cnt; i++)
        {
            if (playerUid == PlayerList[i].PlayerUid)
                return PlayerList[i];
        }
        return null;
    }

    /// <summary>
    /// Each BreakoutMatchList row is a permutation of 0 to 5 read as three pairs, and over the five
    /// rows each of the 15 possible pairs occurs exactly once. Example: round 1, match 2 reads
    /// entries 4 and 5 of row 1, so PlayerList[1] fights PlayerList[5].
    /// </summary>
    public BreakoutPlayer[] GetPkPlayer(int curRound, int curMatchIndex)
    {
        int index = curMatchIndex * 2;
        // Rounds beyond the daily battle count minus one reuse that last row.
        curRound = Mathf.Min(GameConstUtils.num_breakout_race_daily_battle - 1, curRound);

        // With six entries per row, a match index of 3 or more has no pair.
        if (BreakoutMatchList[curRound].Length <= index+1)
        {
            //此处返回null表示轮空
            return null;
        }

        BreakoutPlayer[] ret = new BreakoutPlayer[2]; 
        int idx0 = BreakoutMatchList[curRound][index];
        int idx1 = BreakoutMatchList[curRound][index + 1];
        

        BreakoutPlayer play0 = PlayerList[idx0];
        BreakoutPlayer play1 = PlayerList[idx1];
        ret[0] = play0;
        ret[1] = play1;
        return ret;
    }
    #endregion

    

    #region 同步相关

    public class BreakoutResultElement
    {
        public int BattleIdx;
        public int WinUid;
    }

    public class BreakoutHistory
    {
        public int PlayerUid0;
        public int PlayerUid1;
        public List<BreakoutResultElement> ResultList = new List<BreakoutResultElement>();

        public void AddElement(int battleIdx,int winUid)
        {
            BreakoutResultElement ele = new BreakoutResultElement();
            ele.BattleIdx = battleIdx;
            ele.WinUid = winUid;
            ResultList.Add(ele);
        }

        public void ReadFrom(BinaryReader ios)
        {
            PlayerUid0 = ios.ReadInt32();
            PlayerUid1 = ios.ReadInt32();
            {
                int nCount = (int)ios.ReadByte();
                for (int i = 0; i < nCount; ++i)
                {
                    BreakoutResultElement ele = new BreakoutResultElement();
                    ele.BattleIdx = ios.ReadInt32();
                    ele.WinUid = ios.ReadInt32();
                    ResultList.Add(ele);
                }
            }
        }
    }

    #endregion

    #region BreakRace

    public void ReadFrom(BinaryReader ios)
    {
        GroupNum = ios.ReadByte();
        {
            //明细记录
            int nCount = (int)ios.ReadByte();
            for (int i = 0; i < nCount; ++i)
            {
                BreakoutPlayer atom = new BreakoutPlayer();
                atom.ReadFrom(ios);
                PlayerList.Add(atom);
            }
        }
    }
    #endregion 
}
