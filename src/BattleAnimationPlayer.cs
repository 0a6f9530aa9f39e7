/*
 * Reads the player shown in a battle animation: weapon quality and sect as single bytes, hero
 * index and head icon as 32-bit ints, then the name through NetUtils.ReadUTF.
 */
using System.IO;

public class BattleAnimationPlayer
{
    public int WeaponQuality;

    public Sect.SectType Sect;

    public int HeroIdx;

    public int HeadIcon;

    public string Name;

    public BattleAnimationPlayer()
    {
    }

    public void ReadFrom(BinaryReader ios)
    {
        this.WeaponQuality = (int)ios.ReadByte();
        this.Sect = (Sect.SectType)ios.ReadByte();
        this.HeroIdx = ios.ReadInt32();
        this.HeadIcon = ios.ReadInt32();
        this.Name = NetUtils.ReadUTF(ios);
    }
}
