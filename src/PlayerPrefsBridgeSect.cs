/*
 * The player's data of the sect: the sect's notice (pulled when the sect's activities open, again
 * after its cooldown).
 */
public partial class PlayerPrefsBridge
{
    public SectNoticeAccessor SectNoticeAccessor = new SectNoticeAccessor();
}
