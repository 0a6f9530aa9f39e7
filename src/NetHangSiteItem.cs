/*
 * Reads one idle-site reward entry: base data, two strings, three 32-bit incomes and a one-byte
 * material income, in that order.
 */
using System.IO;

public class NetHangSiteItem : DescObject
{
    public string IconString;

    public string SiteName;

    public int IncomeExp;

    public int IncomePoten;

    public int IncomeStone;

    public byte IncomeMaterial;

    public NetHangSiteItem()
    {
    }

    public override void Serialize(BinaryReader ios)
    {
        // Base fields come first in the stream, so this call must run before the reads below.
        base.Serialize(ios);
        this.IconString = ios.ReadString();
        this.SiteName = ios.ReadString();
        this.IncomeExp = ios.ReadInt32();
        this.IncomePoten = ios.ReadInt32();
        this.IncomeStone = ios.ReadInt32();
        this.IncomeMaterial = ios.ReadByte();
    }
}
