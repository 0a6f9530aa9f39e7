/*
 * The ally development (培养) under way: which ally, the events met and the choices taken (with
 * whether each went well), the event now waiting, the attributes it has reached and the results it
 * fixed (birth, disposition, fate), and how it ended. Also the day's counts: developments started
 * (DevelopNum picks the cost) and spells comprehended (ObtainSpellNum against the free ones). The
 * server sends it in a PullInfo of ChildDevelopInfo (IsInit) and with each development reply.
 */
using System.Collections.Generic;
using System.IO;

public enum DevelopOverType
{
    Not,        // 培养中
    WaitFinish, // 培养完成，等待选择是否替换
    Dead,       // 培养失败
    Finish,     // 培养完成
}

public class ChildDevelopAccessor
{
    public bool IsInit;
    public int ChildIdx;
    public int BirthIdx;
    public int DispostionIdx;
    public int FateIdx;
    public int Step;
    public int CurEventIdx;
    public DevelopOverType OverType;
    public List<int> EventList = new List<int>();
    public List<int> ResultList = new List<int>();
    public List<bool> SuccessList = new List<bool>();
    public Dictionary<PromType, int> PromDic = new Dictionary<PromType, int>();
    public int DevelopNum;
    public int ObtainSpellNum;

    public Dictionary<PromType, int> getPomDic()
    {
        return PromDic;
    }

    public int GetPromValue(PromType type)
    {
        int value;
        return PromDic.TryGetValue(type, out value) ? value : 0;
    }

    public void ReadFrom(BinaryReader ios)
    {
        ChildIdx = ios.ReadInt32();
        BirthIdx = ios.ReadInt32();
        DispostionIdx = ios.ReadInt32();
        FateIdx = ios.ReadInt32();
        Step = ios.ReadByte();
        CurEventIdx = ios.ReadInt32();
        OverType = (DevelopOverType)ios.ReadByte();
        EventList = new List<int>();
        ResultList = new List<int>();
        SuccessList = new List<bool>();
        int count = ios.ReadByte();
        for (int i = 0; i < count; i++)
        {
            EventList.Add(ios.ReadInt32());
            ResultList.Add(ios.ReadInt32());
            SuccessList.Add(ios.ReadBoolean());
        }
        PromDic = ChildData.ReadPromDic(ios);
        DevelopNum = ios.ReadByte();
        ObtainSpellNum = ios.ReadByte();
        IsInit = true;
    }

    public void WriteTo(BinaryWriter ios)
    {
        ios.Write(ChildIdx);
        ios.Write(BirthIdx);
        ios.Write(DispostionIdx);
        ios.Write(FateIdx);
        ios.Write((byte)Step);
        ios.Write(CurEventIdx);
        ios.Write((byte)OverType);
        ios.Write((byte)EventList.Count);
        for (int i = 0; i < EventList.Count; i++)
        {
            ios.Write(EventList[i]);
            ios.Write(ResultList[i]);
            ios.Write(SuccessList[i]);
        }
        ChildData.WritePromDic(ios, PromDic);
        ios.Write((byte)DevelopNum);
        ios.Write((byte)ObtainSpellNum);
    }
}
