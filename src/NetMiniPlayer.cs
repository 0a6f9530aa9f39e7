/*
 * Reads a compact player record after the base data: byte sect id, 16-bit level, 64-bit birth
 * time.
 */
using System.IO;

public class NetMiniPlayer : DescObject
{
    public short Level;

    public int Age;

    public int SectId;

    public long BirthTime;

    public NetMiniPlayer()
    {
    }

    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
        this.SectId = (int)ios.ReadByte();
        this.Level = ios.ReadInt16();
        this.BirthTime = (long)0;
        this.Age = 0;
        this.BirthTime = ios.ReadInt64();
        // Values below 1000000 are copied into Age as they are; larger ones leave Age at 0, reset
        // above.
        if (this.BirthTime < (long)1000000)
        {
            this.Age = (int)this.BirthTime;
        }
    }
}
