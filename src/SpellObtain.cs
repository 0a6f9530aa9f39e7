/*
 * One list of ancient techniques a master can teach (功法传授): the spells, and for each, paired by
 * position, the hero level it needs and the spell that must be learned first (0 for none).
 */
using System.IO;

public class SpellObtain : DescObject
{
    private static ISpellObtainFetcher mFetcher;
    private int[] mSpell = new int[0];
    private int[] mLevel = new int[0];
    private int[] mPreSpellId = new int[0];

    public SpellObtain()
    {
    }

    public SpellObtain(SpellObtain origin)
        : base(origin)
    {
        mSpell = origin.mSpell;
        mLevel = origin.mLevel;
        mPreSpellId = origin.mPreSpellId;
    }

    /// <summary>
    /// Set once at start; later assignments are ignored.
    /// </summary>
    public static ISpellObtainFetcher SpellObtainFetcher
    {
        get { return mFetcher; }
        set { if (mFetcher == null) mFetcher = value; }
    }

    /// <summary>
    /// After the base fields: spells, levels and needed spells, each a one-byte count and int32.
    /// </summary>
    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
        mSpell = ReadInts(ios);
        mLevel = ReadInts(ios);
        mPreSpellId = ReadInts(ios);
    }

    private static int[] ReadInts(BinaryReader ios)
    {
        int size = ios.ReadByte();
        int[] result = new int[size];
        for (int i = 0; i < size; i++)
        {
            result[i] = ios.ReadInt32();
        }
        return result;
    }

    public int[] Spell { get { return mSpell; } }
    public int[] Level { get { return mLevel; } }
    public int[] PreSpellId { get { return mPreSpellId; } }
}
