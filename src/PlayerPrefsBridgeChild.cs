/*
 * The player's data of the allies: the allies raised (with the role's data) and the development
 * under way (pulled when the allies' page first opens), the tower (pulled when it opens); and what the allies' pages ask of the
 * role: its hero with its attributes, and whether it has what a cost asks (CheckConsume, which
 * tells what is short unless asked not to).
 */
public partial class PlayerPrefsBridge
{
    public ChildDevelopAccessor ChildDevelopAccessor = new ChildDevelopAccessor();
    public ChildTowerAccessor ChildTowerAccessor = new ChildTowerAccessor();

    public ChildAccessor ChildAccessor
    {
        get { return PlayerData.Child; }
    }

    public Hero GetHeroWithProperties()
    {
        return PlayerData.Hero.MyHero;
    }

    public bool CheckConsume(Loot.LootType type, int id, int num, bool showTips = true)
    {
        long have = 0;
        if (type == Loot.LootType.Money)
        {
            switch ((GamePlayer.WealthType)id)
            {
                case GamePlayer.WealthType.Gold:
                    have = PlayerData.Gold;
                    break;
                case GamePlayer.WealthType.Diamond:
                    have = PlayerData.Diamond;
                    break;
                case GamePlayer.WealthType.Potentail:
                    have = PlayerData.Potential;
                    break;
                case GamePlayer.WealthType.Nimbus:
                    have = PlayerData.Nimbus;
                    break;
            }
        }
        else if (type == Loot.LootType.Item)
        {
            have = GetItemNum(id);
        }
        if (have >= num)
        {
            return true;
        }
        if (showTips)
        {
            UIRootMgr.Instance.MessageBox.ShowStatus(string.Format("{0}不足", TUtility.TryGetLootGoodsName(type, id)));
        }
        return false;
    }
}
