/*
 * One good of a reward: its kind, its id (a GamePlayer.WealthType number for money, else the row id
 * in the kind's table) and how many. Loots are expanded into these, the server sends them for
 * rewards it gives, and GetString gives the "name×amount" text the windows show.
 */

public class GoodsDrop
{
    private int mGoodsIdx;
    private int mAmount;
    private Loot.LootType mType;

    public GoodsDrop(int goodsIdx, int amount, Loot.LootType type)
    {
        mGoodsIdx = goodsIdx;
        mAmount = amount;
        mType = type;
    }

    /// <summary>
    /// A money good of the given wealth.
    /// </summary>
    public static GoodsDrop CreateWealth(GamePlayer.WealthType wealthType, int amount)
    {
        return new GoodsDrop((int)wealthType, amount, Loot.LootType.Money);
    }

    /// <summary>
    /// "name×amount", for example 灵石×500; a good whose row is missing is named 未知物品.
    /// </summary>
    public string GetString()
    {
        return string.Format("{0}×{1}", GetGoodsName(), mAmount);
    }

    public string GetGoodsName()
    {
        string name = null;
        switch (mType)
        {
            case Loot.LootType.Money:
                name = ((GamePlayer.WealthType)mGoodsIdx).GetDesc();
                break;
            case Loot.LootType.Item:
                Item item = Item.ItemFetcher == null ? null : Item.ItemFetcher.GetItemByCopy(mGoodsIdx);
                name = item != null ? item.Name : null;
                break;
            case Loot.LootType.Equip:
                Equip equip = Equip.EquipFetcher == null ? null : Equip.EquipFetcher.GetEquipByCopy(mGoodsIdx);
                name = equip != null ? equip.Name : null;
                break;
            case Loot.LootType.Pet:
                Pet pet = Pet.PetFetcher == null ? null : Pet.PetFetcher.GetPetByCopy(mGoodsIdx);
                name = pet != null ? pet.Name : null;
                break;
            case Loot.LootType.Rune:
                Rune rune = Rune.RuneFetcher == null ? null : Rune.RuneFetcher.GetRuneByNoCopy(mGoodsIdx);
                name = rune != null ? rune.Name : null;
                break;
        }
        return string.IsNullOrEmpty(name) ? "未知物品" : name;
    }

    public int GoodsIdx { get { return mGoodsIdx; } }
    public int Amount { get { return mAmount; } }
    public Loot.LootType MyType { get { return mType; } }
}
