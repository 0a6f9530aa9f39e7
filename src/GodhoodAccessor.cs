/*
 * Holds client-side state for god challenges: the challenger list and challenger count per god
 * index, plus challenge counters and a refresh time. Challenger entries are read from a binary
 * stream by GodhoodPlayer.ReadFrom. GetGodChallengePlayers fills in NPC names and level names from
 * the god's NpcId table, or builds a full NPC list when no entry exists for that god.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using LitJson;

public class GodhoodAccessor : DescObject
{
	public bool IsGodhoodInit = false;         // 神靠是否初始化
	public int[] GodhoodPrepareSpells = {};    // 神靠准备技能
	public Dictionary<int, List<GodhoodPlayer>> GodhoodInfos = new Dictionary<int, List<GodhoodPlayer>>();    // 神靠挑战用户
	public Dictionary<int, int> GodhoodNums = new Dictionary<int, int>();    // 神靠挑战数量
	public int GodChallengeNum = 0;            // 神靠挑战次数
	public long NextGetNumsTime = 0;           // 下次刷新神靠挑战人数时间
	public bool IsGodChallenge = false;

	public GodhoodAccessor()
	{
	}

	public int GetGodhoodPlayerNum(int godIdx)
	{
		// An unknown god index counts as 0 challengers instead of throwing.
		if (!GodhoodNums.ContainsKey(godIdx))
		{
			return 0;
		}
		return GodhoodNums[godIdx];
	}

    public List<GodhoodPlayer> GetGodChallengePlayers(int godIdx)
    {
        God god = God.GodFetcher.GetGodByCopy(godIdx);
        List<GodhoodPlayer> list = new List<GodhoodPlayer>();
        if (GodhoodInfos.ContainsKey(godIdx))
        {
            // This is the stored list itself, so the name fixes below also change the entries kept
            // in GodhoodInfos.
            list = GodhoodInfos[godIdx];
            for (int i = 0; i < list.Count; i++)
            {
                // A negative uid marks an NPC slot, which takes the NPC at the same position, e.g.
                // slot 2 uses god.NpcId[2].
                if (list[i].uid < 0)
                {
                    if (i < god.NpcId.Length)
                    {
                        Hero npc = Hero.HeroFetcher.GetHeroByCopy(god.NpcId[i]);
                        list[i].name = npc != null ? npc.Name : "获取失败";
                        list[i].levelName = npc != null ? HeroLevelUp.GetStateName(npc.Level) : "获取失败";
                    }
                    else
                    { 
                        list[i].name = "获取失败";
                        list[i].levelName = "获取失败";
                    }
                }
            }
        }
        else
        {
            // With no stored entry, god.TotalNum NPC slots with uid -1 are built; this list is not
            // added to GodhoodInfos.
            for (int i = 0; i < god.TotalNum; i++)
            {
                GodhoodPlayer player = new GodhoodPlayer();
                if (i < god.NpcId.Length)
                {
                    Hero npc = Hero.HeroFetcher.GetHeroByCopy(god.NpcId[i]);
                    player.name = npc != null ? npc.Name : "获取失败";
                    player.levelName = npc != null ? HeroLevelUp.GetStateName(npc.Level) : "获取失败";
                }
                else
                {
                    player.name = "获取失败";
                    player.levelName = "获取失败";
                }  
                player.uid = -1;
                list.Add(player);
            }
        }
        return list;
    }
}

public class GodhoodPlayer
{
    public int uid = 0;
    public string name;
    public string levelName;

    public GodhoodPlayer()
	{ }
	public void ReadFrom(BinaryReader ios)
	{
        // Fields are read in stream order: Int16 level, Int32 uid, then the UTF name. A level of 0
        // or below skips the lookup and gives the failure text.
        int level = ios.ReadInt16();
        HeroLevelUp heroLevel = null;
        if (level > 0)
            heroLevel = HeroLevelUp.LevelUpFetcher.GetLevelUpByNoCopy(level);
        this.uid = ios.ReadInt32();
        this.levelName = heroLevel != null ? heroLevel.Name : "获取失败";
        this.name = NetUtils.ReadUTF(ios);
	}
}
