/*
 * Holds a timed level cap's index, role count, cancel time and start/init flags. SetNextFreshTime
 * places the next refresh 20000 past the current AppTimer timestamp.
 */
using UnityEngine;

public class LevelLimitAccessor : DescObject {

    public int LimitIdx;
    public int LimitRoleNum;
    public long CancelLimitTime;
    public bool IsLimitStart = false;
    public bool IsInit = false;
    public long NextFreshTime;
    public void SetNextFreshTime()
    {
        NextFreshTime = AppTimer.CurTimeStampMsSecond + 20000;
    }
}
