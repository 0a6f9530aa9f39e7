/*
 * Reads one action as a byte role id followed by a 32-bit skill id.
 */
using System.IO;

public class NetRoleAction
{
    public byte ActionRoleId;

    public int SkillId;

    public NetRoleAction()
    {
    }

    public void Serialize(BinaryReader ios)
    {
        this.ActionRoleId = ios.ReadByte();
        this.SkillId = ios.ReadInt32();
    }
}
