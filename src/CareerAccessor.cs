/*
 * The role's career counts, as the server keeps them with the role: battles fought and won, deaths
 * in the plot dungeons and on travels, retreats and their failures, defeats by the heart demon and
 * the thunder tribulation, and the elite race's entries and titles. The server sends them with the
 * role's data and with each battle's record.
 */
using System.IO;

public class CareerAccessor
{
    public int BattleCount;
    public int BattleWinCount;
    public int PlotBattleLose;
    public int TravelBattleLose;
    public int RetreatCount;
    public int RetreatLose;
    public int XinMoLose;
    public int LeiJieLose;
    public int RaceCount;
    public int RaceChampion;

    public void ReadFrom(BinaryReader ios)
    {
        BattleCount = ios.ReadInt32();
        BattleWinCount = ios.ReadInt32();
        PlotBattleLose = ios.ReadInt32();
        TravelBattleLose = ios.ReadInt32();
        RetreatCount = ios.ReadInt32();
        RetreatLose = ios.ReadInt32();
        XinMoLose = ios.ReadInt32();
        LeiJieLose = ios.ReadInt32();
        RaceCount = ios.ReadInt32();
        RaceChampion = ios.ReadInt32();
    }

    public void WriteTo(BinaryWriter ios)
    {
        ios.Write(BattleCount);
        ios.Write(BattleWinCount);
        ios.Write(PlotBattleLose);
        ios.Write(TravelBattleLose);
        ios.Write(RetreatCount);
        ios.Write(RetreatLose);
        ios.Write(XinMoLose);
        ios.Write(LeiJieLose);
        ios.Write(RaceCount);
        ios.Write(RaceChampion);
    }
}
