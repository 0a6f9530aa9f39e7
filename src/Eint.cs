/*
 * An int kept encoded in memory, so a memory scanner does not find the plain value. It converts
 * from and to int, and compares and prints as its value.
 */
public struct Eint
{
    private const int Key = 0x5A3C96E1;
    private int mEncoded;

    public static implicit operator Eint(int value)
    {
        Eint e;
        e.mEncoded = value ^ Key;
        return e;
    }

    public static implicit operator int(Eint value)
    {
        return value.mEncoded ^ Key;
    }

    public override string ToString()
    {
        return ((int)this).ToString();
    }
}
