/*
 * The role's data of the store: whether it made its first charge and took the first-charge reward.
 * The server sends it after the cave's data (ReadStoreFrom).
 */
using System.IO;

public partial class GamePlayer
{
    /// <summary>0: no charge made yet; 1: charged, the first-charge reward waits; 2: the reward taken.</summary>
    public int FirstChargeState;

    private void ReadStoreFrom(BinaryReader ios)
    {
        FirstChargeState = ios.ReadByte();
    }

    private void WriteStoreTo(BinaryWriter ios)
    {
        ios.Write((byte)FirstChargeState);
    }
}
