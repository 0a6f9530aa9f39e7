/*
 * The battle system's entry. EnterPVE asks the server for a battle against an enemy and shows the
 * report it sends back on Window_Battle, as it shows the report of a battle the server fights for
 * another request once the caller set its end callback; ReplayBattle shows a report again, from
 * the battle still shown or from the saved ones. A report is the records of a battle's matches (BattleRecordStr):
 * its bytes stay in BattleReportDic while the battle shows, so that it can be saved, and its records
 * in a BattleRecordAccessor, one a match; CurRecord is the match on show. When the window closes,
 * BattleEnd hands the result (1 won, 0 lost) to the end callback the caller set; a replay calls
 * none. An action takes less time as PLAY_TIME_RATIO and PLAY_TIME_SCALE grow.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NetPacket;
using UnityEngine;

public class BattleMgr
{
    public static float PLAY_TIME_RATIO = 1f;
    public static float PLAY_TIME_SCALE = 1f;
    public static Dictionary<int, List<byte>> BattleReportDic = new Dictionary<int, List<byte>>();

    private static BattleMgr mInstance;

    public static BattleMgr Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new BattleMgr();
            }
            return mInstance;
        }
    }

    private readonly BattleRecordAccessor mRecordAccessor = new BattleRecordAccessor();
    private Action<int> mPveEndCallback;
    private bool mIsReplay;

    public BattleRecordStr CurRecord { get; private set; }

    public void EnterPVE(BattleType battleType, int enemyId, PVESceneType sceneType, int param = 0, Action<int> onEnd = null)
    {
        mPveEndCallback = onEnd;
        UIRootMgr.Instance.IsLoading = true;
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.EnterPVE, S2C_EnterPVE);
        GameClient.Instance.SendMessage(MessageBridge.Instance.C2S_EnterPVE(battleType, enemyId, sceneType, param));
    }

    /// <summary>
    /// The end callback of the battle to come; a battle the server fights for another request (a
    /// godhood challenge) sends its report as an EnterPVE frame, which is then shown.
    /// </summary>
    public void SetPveEndCallback(Action<int> onEnd)
    {
        mPveEndCallback = onEnd;
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.EnterPVE, S2C_EnterPVE);
    }

    private void S2C_EnterPVE(BinaryReader ios)
    {
        UIRootMgr.Instance.IsLoading = false;
        GameClient.Instance.RegisterNetCodeHandler(NetCode_S.EnterPVE, null);
        S2C_EnterPVE msg = MessageBridge.Instance.S2C_EnterPVE(ios);
        if (msg.Records.Count == 0)
        {
            return;
        }
        MemoryStream report = new MemoryStream();
        BattleRecordStr.WriteReport(new BinaryWriter(report), msg.Records);
        BattleReportDic[msg.Records[0].BattleIdx] = new List<byte>(report.ToArray());
        ShowReport(msg.Records, false);
    }

    public void ReplayBattle(int battleIdx)
    {
        byte[] report = BattleReportDic.ContainsKey(battleIdx) ? BattleReportDic[battleIdx].ToArray() : BattleSave.GetBattleReport(battleIdx);
        if (report == null)
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("获取战报失败", Color.black);
            return;
        }
        List<BattleRecordStr> records = BattleRecordStr.ReadReport(new BinaryReader(new MemoryStream(report)));
        if (records.Count == 0)
        {
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("获取战报失败", Color.black);
            return;
        }
        BattleReportDic[battleIdx] = new List<byte>(report);
        ShowReport(records, true);
    }

    private void ShowReport(List<BattleRecordStr> records, bool isReplay)
    {
        foreach (BattleRecordStr record in records)
        {
            mRecordAccessor.BattleRecordPool[GetRecordKey(record.BattleIdx, record.CurMatchIndex)] = record;
        }
        CurRecord = records[0];
        mIsReplay = isReplay;
        PLAY_TIME_SCALE = 1f;
        UIRootMgr.Instance.OpenWindow<Window_Battle>(WinName.Window_Battle).OpenWindow(isReplay);
    }

    private static string GetRecordKey(int battleIdx, int matchIndex)
    {
        return string.Format("{0}_{1}", battleIdx, matchIndex);
    }

    /// <summary>1 when the challenger (the player's side) won the match on show, 0 when it lost, -1 with no result yet.</summary>
    public int GetWinnerFlag()
    {
        if (CurRecord == null || !CurRecord.HasWinner)
        {
            return -1;
        }
        return CurRecord.Winner == 0 ? 1 : 0;
    }

    /// <summary>Whether the battle on show has another match after the current one.</summary>
    public bool HaveNextMatch()
    {
        return CurRecord != null && CurRecord.IsMultiMatch
            && mRecordAccessor.BattleRecordPool.ContainsKey(GetRecordKey(CurRecord.BattleIdx, CurRecord.CurMatchIndex + 1));
    }

    /// <summary>Goes on to the battle's next match.</summary>
    public void NextMatch()
    {
        CurRecord = mRecordAccessor.BattleRecordPool[GetRecordKey(CurRecord.BattleIdx, CurRecord.CurMatchIndex + 1)];
    }

    /// <summary>Drops the battle on show, all its matches; with removeReport its report leaves BattleReportDic too (a saved one stays saved).</summary>
    public void RemoveCurRecord(bool removeReport)
    {
        if (CurRecord == null)
        {
            return;
        }
        int battleIdx = CurRecord.BattleIdx;
        foreach (KeyValuePair<string, BattleRecordStr> pair in new List<KeyValuePair<string, BattleRecordStr>>(mRecordAccessor.BattleRecordPool))
        {
            if (pair.Value.BattleIdx == battleIdx)
            {
                mRecordAccessor.BattleRecordPool.Remove(pair.Key);
            }
        }
        if (removeReport)
        {
            BattleReportDic.Remove(battleIdx);
        }
        CurRecord = null;
    }

    /// <summary>The battle window closed: the caller's end callback gets 1 for a win, 0 for a loss.</summary>
    public void BattleEnd(BattleResultType result)
    {
        PLAY_TIME_SCALE = 1f;
        if (mIsReplay)
        {
            mIsReplay = false;
            return;
        }
        Action<int> onEnd = mPveEndCallback;
        mPveEndCallback = null;
        if (onEnd != null)
        {
            onEnd(result == BattleResultType.Win ? 1 : 0);
        }
    }
}
