/*
 * Holds a sect notice's author, text and times, plus a fixed refresh cooldown that all instances
 * share.
 */

public class SectNoticeAccessor : DescObject
{
    public string PlayerName;
    public long SetTime;
    public string Content;
    public long NextFreshTime;

    private static long mFreshCD = 10 * 1000;
    public static long FreshCD
    {
        get { return mFreshCD; }
    }
}
