/*
 * Base of every config record and of the data holders read from the server: an index and a name.
 * Serialize reads the index (int32) and then the name (a NetUtils UTF string); subclasses call
 * base.Serialize first and read their own fields after it. Both are settable, since callers rename
 * a copied record (for example a battle hero takes the fighter's name).
 */
using System.IO;

public class DescObject
{
    private int mIdx;
    private string mName = string.Empty;

    public DescObject()
    {
    }

    /// <summary>
    /// Copies the index and name. A null origin gives an empty record, which lets a record that has
    /// only a copy constructor (Stock) be created empty before Serialize fills it.
    /// </summary>
    public DescObject(DescObject origin)
    {
        if (origin != null)
        {
            mIdx = origin.mIdx;
            mName = origin.mName;
        }
    }

    public virtual void Serialize(BinaryReader ios)
    {
        mIdx = ios.ReadInt32();
        mName = NetUtils.ReadUTF(ios);
    }

    public int Idx
    {
        get { return mIdx; }
        set { mIdx = value; }
    }

    public string Name
    {
        get { return mName; }
        set { mName = value; }
    }
}
