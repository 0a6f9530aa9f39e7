/*
 * The player's data of the activities (ActivityData: the arena, the prestige tasks and the other
 * daily activities), whether the arena's win reward waits to be claimed, and the goods a reward
 * gives added to the role.
 */
using System.Collections.Generic;

public partial class PlayerPrefsBridge
{
    public ActivityAccessor ActivityData = new ActivityAccessor();

    /// <summary>The arena's win reward can be claimed: enough wins today and not claimed yet.</summary>
    public bool CanGetPVPReward()
    {
        return ActivityData.ArenaIsInit && !ActivityData.ArenaIsGotAward
            && ActivityData.ArenaWinNum >= GameConstUtils.max_pvp_reward_win_num;
    }

    /// <summary>Adds the goods a reward gave to the role: its wealth, and the goods in its bag.</summary>
    public void AddGoods(IList<GoodsDrop> drops)
    {
        foreach (GoodsDrop drop in drops)
        {
            switch (drop.MyType)
            {
                case Loot.LootType.Money:
                    AddWealth((GamePlayer.WealthType)drop.GoodsIdx, drop.Amount);
                    break;
                case Loot.LootType.Item:
                    Item item = ItemList.Find(i => i.Idx == drop.GoodsIdx);
                    if (item == null)
                    {
                        item = Item.ItemFetcher.GetItemByCopy(drop.GoodsIdx);
                        if (item == null)
                        {
                            break;
                        }
                        item.CurNum = 0;
                        ItemList.Add(item);
                    }
                    item.CurNum += drop.Amount;
                    break;
            }
        }
    }

    private void AddWealth(GamePlayer.WealthType type, int num)
    {
        switch (type)
        {
            case GamePlayer.WealthType.Gold:
                PlayerData.Gold += num;
                break;
            case GamePlayer.WealthType.Diamond:
                PlayerData.Diamond += num;
                break;
            case GamePlayer.WealthType.Potentail:
                PlayerData.Potential += num;
                break;
            case GamePlayer.WealthType.Exp:
                PlayerData.Exp += num;
                break;
            case GamePlayer.WealthType.Nimbus:
                PlayerData.Nimbus += num;
                break;
        }
    }
}
