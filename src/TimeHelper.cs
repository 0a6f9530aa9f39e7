/*
 * Time unit factors: how many milliseconds a second holds.
 */
public static class TimeHelper
{
    public const long Sec_2_MSec = 1000;
}
