/*
 * The role's allies (盟友), sent after the role's other data (ReadChildFrom).
 */
using System.IO;

public partial class GamePlayer
{
    public ChildAccessor Child = new ChildAccessor();

    private void ReadChildFrom(BinaryReader ios)
    {
        Child.ReadFrom(ios);
    }

    private void WriteChildTo(BinaryWriter ios)
    {
        Child.WriteTo(ios);
    }
}
