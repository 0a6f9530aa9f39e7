/*
 * Reads the avatar training state from a binary message in a fixed order: step byte, count byte,
 * Int64 refresh time, two byte-counted Int32 lists, then the avatar build via AvatarData.ReadFrom.
 */
using System.Collections.Generic;
using System.IO;

public class AvatarDevelopAccessor : DescObject
{
    public long NextRefreshTime;
    public int DevelopNum;
    public int CurStep;
    public AvatarData DevelopAvatarData;
    public List<int> FirstRandomList = new List<int>();
    public List<int> SecondRandomList = new List<int>();

    /// <summary>
    /// DevelopAvatarData is replaced on each call, and the two random lists are cleared before they
    /// are read again.
    /// </summary>
    public void ReadForm(BinaryReader ios)
    {
        DevelopAvatarData = new AvatarData();
        CurStep = ios.ReadByte();
        DevelopNum = ios.ReadByte();
        NextRefreshTime = ios.ReadInt64();
        int count = ios.ReadByte();
        FirstRandomList.Clear();
        for (int i = 0; i < count; ++i)
        {
            FirstRandomList.Add(ios.ReadInt32());
        }
        count = ios.ReadByte();
        SecondRandomList.Clear();
        for (int i = 0; i < count; ++i)
        {
            SecondRandomList.Add(ios.ReadInt32());
        }
        DevelopAvatarData.ReadFrom(ios);
    }
}
