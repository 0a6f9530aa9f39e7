/// <summary>
/// Holds one flag, JustPassNewerMap, that callers set and read; the constructor and Init set no
/// state at all.
/// </summary>
public class GuideAccessor
{
    private bool mJustPassNewerMap;

    public GuideAccessor()
    {
    }

    public bool JustPassNewerMap
    {
        get
        {
            return this.mJustPassNewerMap;
        }
        set
        {
            this.mJustPassNewerMap = value;
        }
    }

    public void Init()
    {
    }
}
