/*
 * Holds the task state of one prestige type. ReadFrom fills it from a binary stream in a fixed
 * field order and records the position and Idx of any task in the Doing state.
 */
using System.IO;

public class PrestigeItem
{
    public int TaskNum;
    public int TaskFreeFreshNum;
    public long TaskStartTime;
    public int CurTaskIdx;
    /// <summary>
    /// -1 means no Doing task was read. ReadFrom never resets this field or CurTaskIdx, so with no
    /// Doing task they keep earlier values, and with several Doing tasks the last one wins.
    /// </summary>
    public int CurTaskPos = -1;
    public PrestigeTaskItem[] TaskList;
    public PrestigeLevel.PrestigeType prestigeType = PrestigeLevel.PrestigeType.Max;

    public PrestigeItem()
    {
    }

    public PrestigeItem(PrestigeItem origin)
    {
    }

    public void ReadFrom(BinaryReader ios)
    {
        TaskNum = ios.ReadByte();
        prestigeType = (PrestigeLevel.PrestigeType) ios.ReadByte();
        TaskFreeFreshNum = ios.ReadByte();
        TaskStartTime = ios.ReadInt64();
        // The counts and the type are single bytes (0 to 255). TaskStartTime is a little-endian
        // 64-bit value.
        int len = ios.ReadByte();
        TaskList = new PrestigeTaskItem[len];
        for (int i = 0; i < len; i++)
        {
            PrestigeTaskItem ele = new PrestigeTaskItem();
            ele.ReadFrom(ios);
            if (ele.State == PrestigeTaskItem.TaskState.Doing)
            {
                CurTaskPos = i;
                CurTaskIdx = ele.Idx;
            }
            TaskList[i] = ele;
        }
    }

    /// <summary>
    /// Free refreshes left: the VIP-dependent cap minus TaskFreeFreshNum.
    /// </summary>
    public int GetRemainFreeFresh()
    {
        return
            VipAdditionExt.getValueByVip(VipAddition.MAX_PRESTIGE_TASK_FREE_FRESH, PlayerPrefsBridge.Instance.PlayerData.IsVip()) - TaskFreeFreshNum;
    }
}
