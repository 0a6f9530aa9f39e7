/*
 * One spell level (Idx is the level); the row is its id and name.
 */
using System.IO;

public class SpellLevelUp : DescObject
{
    private static ISpellLevelUpFetcher mFetcher;

    public SpellLevelUp()
    {
    }

    public SpellLevelUp(SpellLevelUp origin)
        : base(origin)
    {
    }

    /// <summary>
    /// Set once at start; later assignments are ignored.
    /// </summary>
    public static ISpellLevelUpFetcher SpellLevelUpFetcher
    {
        get { return mFetcher; }
        set { if (mFetcher == null) mFetcher = value; }
    }

    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
    }
}
