/*
 * The role's part in battle: its hero (the hero row at the role's level, HeroDataMgr) and its career
 * counts, which the server keeps with the role: they come with the role's data (ReadFrom) and
 * again with each battle's record.
 */
public partial class GamePlayer
{
    private HeroDataMgr mHero;

    public CareerAccessor Career = new CareerAccessor();

    public HeroDataMgr Hero
    {
        get
        {
            if (mHero == null || mHero.MyHero == null || mHero.MyHero.Idx != HeroIdx)
            {
                mHero = new HeroDataMgr(HeroIdx, Level);
            }
            mHero.SetLevel(Level);
            return mHero;
        }
    }
}
