/*
 * One prestige task, read as a state byte cast to TaskState followed by a 32-bit Idx.
 */
using System.IO;

public class PrestigeTaskItem
{
    public enum TaskState
    {
        None,
        Doing,
        Done
    };

    public int Idx;
    public TaskState State;

    public PrestigeTaskItem()
    {
    }

    public PrestigeTaskItem(PrestigeTaskItem origin)
    {
    }

    public void ReadFrom(BinaryReader ios)
    {
        State = (TaskState) ios.ReadByte();
        Idx = ios.ReadInt32();
    }
}
