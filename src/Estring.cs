/*
 * A string kept encoded in memory (a password): it converts from and to a plain string, encoding
 * and decoding through TClassEx.
 */
public class Estring
{
    private readonly string mEncoded;

    public Estring(string plain)
    {
        mEncoded = TClassEx.ToEncString(plain);
    }

    public static implicit operator Estring(string plain)
    {
        return new Estring(plain);
    }

    public static implicit operator string(Estring value)
    {
        return value == null ? null : TClassEx.ToEncString(value.mEncoded);
    }

    public override string ToString()
    {
        return TClassEx.ToEncString(mEncoded);
    }
}
