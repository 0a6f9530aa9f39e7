/*
 * The player's allies: those raised (ChildDic, sent with the role's data), the one levelling up and
 * when it is done, and the expedition (盟友探险): when it started, whether jade paid for it and the
 * income per minute it locked in. The level-up and expedition come in a PullInfo of
 * ChildTravelInfo (IsTravelInfoInit); the lobby's new-message flag says something waits there
 * before it was pulled.
 */
using System.Collections.Generic;
using System.IO;

public class ChildAccessor
{
    public Dictionary<int, ChildData> ChildDic = new Dictionary<int, ChildData>();

    public bool IsTravelInfoInit;
    /// <summary>A level-up or expedition is over and waits to be collected (told with the role's data).</summary>
    public bool IsChildNewMsg;
    /// <summary>The ally levelling up, 0 for none, and when its level-up is done (ms).</summary>
    public int CurLevelUpChild;
    public long LevelUpFinishTime;
    /// <summary>When the running expedition started (ms), 0 for none.</summary>
    public long TravelStartTime;
    public bool TravelCostDiamond;
    /// <summary>The income per minute the running expedition locked in.</summary>
    public int TravelIncomeExp;
    public int TravelIncomPotential;

    public long getChildTravelStartTime()
    {
        return TravelStartTime;
    }

    /// <summary>The base income per minute of an expedition now: 0 exp, 1 potential; from the allies' levels.</summary>
    public int GetTravelIncom(int type)
    {
        int income = 0;
        foreach (ChildData data in ChildDic.Values)
        {
            income += data.Level;
        }
        return type == 0 ? income * 2 : income;
    }

    public bool IsChildLevelUpFinish
    {
        get { return CurLevelUpChild != 0 && LevelUpFinishTime <= AppTimer.CurTimeStampMsSecond; }
    }

    public bool IsChildTravelFinish
    {
        get { return TravelStartTime > 0 && TravelStartTime + GameConstUtils.num_time_child_travel_cost <= AppTimer.CurTimeStampMsSecond; }
    }

    /// <summary>Every ally of the Child table: raised ones as they are, unlocked ones (in childInfos) not yet raised, the rest locked.</summary>
    public Dictionary<int, ChildData> GetChildDic(List<int> childInfos)
    {
        Dictionary<int, ChildData> dic = new Dictionary<int, ChildData>();
        foreach (Child child in Child.ChildFetcher.GetChildAllByCopy())
        {
            ChildData data;
            if (ChildDic.TryGetValue(child.Idx, out data))
            {
                dic[child.Idx] = data;
            }
            else
            {
                dic[child.Idx] = new ChildData(child.Idx, childInfos.Contains(child.Idx) ? Child.DevelopState.UnDevelop : Child.DevelopState.Lock);
            }
        }
        return dic;
    }

    /// <summary>Whether an ally carries the companion, and which.</summary>
    public bool IsPetEquip(int petIdx, out int childIdx)
    {
        foreach (ChildData data in ChildDic.Values)
        {
            for (int i = 0; i < data.PetList.Length; i++)
            {
                if (data.PetList[i] == petIdx)
                {
                    childIdx = data.Idx;
                    return true;
                }
            }
        }
        childIdx = 0;
        return false;
    }

    public void SetChild(ChildData data)
    {
        ChildDic[data.Idx] = data;
    }

    /// <summary>The raised allies (count, then each) and the new-message flag.</summary>
    public void ReadFrom(BinaryReader ios)
    {
        ChildDic = new Dictionary<int, ChildData>();
        int count = ios.ReadByte();
        for (int i = 0; i < count; i++)
        {
            ChildData data = new ChildData();
            data.ReadFrom(ios);
            ChildDic[data.Idx] = data;
        }
        IsChildNewMsg = ios.ReadBoolean();
    }

    public void WriteTo(BinaryWriter ios)
    {
        ios.Write((byte)ChildDic.Count);
        foreach (ChildData data in ChildDic.Values)
        {
            data.WriteTo(ios);
        }
        ios.Write(IsChildNewMsg);
    }
}
