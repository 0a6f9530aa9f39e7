/*
 * The allies' tower (灵界远征): the team of three (by place: its ally and the life and spirit it
 * has left, in hundredths of a percent), whether the expedition is under way and the wave it is at,
 * whether the season still takes challenges; and the season's ranking (群雄乱战): the player's
 * rank, the ranks shown and the champion, the day's challenges, and the season reward (the rank of
 * the last season, and which season's reward was taken). The server sends it in a PullInfo of
 * ChildTowerInfo, after each change.
 */
using System.Collections.Generic;
using System.IO;

public class ChildTowerData
{
    public int Id;
    public int Hp = 10000;
    public int Mp = 10000;
}

public class ChildTowerAccessor
{
    public Dictionary<int, ChildTowerData> ChildTeamDic = new Dictionary<int, ChildTowerData>();
    public bool IsStartChallenge;
    public int CurTowerIndex;
    public bool IsCanChallenge = true;
    public int ChallengNum;
    public int CurRank;
    public NetRankBotting.RankItem ChampionRankItem = new NetRankBotting.RankItem();
    public List<NetRankBotting.RankItem> RankList = new List<NetRankBotting.RankItem>();
    public int OldRank = -1;
    public int MyRewardSession;
    public int CurRewardSession;

    /// <summary>The place's title in the team.</summary>
    public static string TitleDesc(int index)
    {
        string[] titles = { "先锋", "中军", "后卫" };
        return index >= 0 && index < titles.Length ? titles[index] : string.Empty;
    }

    public bool IsChildEquip(int childIdx)
    {
        foreach (ChildTowerData data in ChildTeamDic.Values)
        {
            if (data.Id == childIdx)
            {
                return true;
            }
        }
        return false;
    }

    public void ReadFrom(BinaryReader ios)
    {
        ChildTeamDic = new Dictionary<int, ChildTowerData>();
        int count = ios.ReadByte();
        for (int i = 0; i < count; i++)
        {
            int pos = ios.ReadByte();
            ChildTeamDic[pos] = new ChildTowerData { Id = ios.ReadInt32(), Hp = ios.ReadInt32(), Mp = ios.ReadInt32() };
        }
        IsStartChallenge = ios.ReadBoolean();
        CurTowerIndex = ios.ReadInt32();
        IsCanChallenge = ios.ReadBoolean();
        ChallengNum = ios.ReadInt32();
        CurRank = ios.ReadInt32();
        ChampionRankItem = new NetRankBotting.RankItem();
        ChampionRankItem.ReadFrom(ios);
        RankList = new List<NetRankBotting.RankItem>();
        count = ios.ReadByte();
        for (int i = 0; i < count; i++)
        {
            NetRankBotting.RankItem item = new NetRankBotting.RankItem();
            item.ReadFrom(ios);
            RankList.Add(item);
        }
        OldRank = ios.ReadInt32();
        MyRewardSession = ios.ReadInt32();
        CurRewardSession = ios.ReadInt32();
    }

    public void WriteTo(BinaryWriter ios)
    {
        ios.Write((byte)ChildTeamDic.Count);
        foreach (KeyValuePair<int, ChildTowerData> item in ChildTeamDic)
        {
            ios.Write((byte)item.Key);
            ios.Write(item.Value.Id);
            ios.Write(item.Value.Hp);
            ios.Write(item.Value.Mp);
        }
        ios.Write(IsStartChallenge);
        ios.Write(CurTowerIndex);
        ios.Write(IsCanChallenge);
        ios.Write(ChallengNum);
        ios.Write(CurRank);
        ChampionRankItem.WriteTo(ios);
        ios.Write((byte)RankList.Count);
        foreach (NetRankBotting.RankItem item in RankList)
        {
            item.WriteTo(ios);
        }
        ios.Write(OldRank);
        ios.Write(MyRewardSession);
        ios.Write(CurRewardSession);
    }
}
