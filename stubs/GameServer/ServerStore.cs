// Stand-in for the game server: the store and payment (see Server.cs). Goods of a shop are bought
// for their price (each cost of the Commodity row times the count, in spirit stones, jade or bag
// goods), refused when the role is short, and the buyer gets the good's loot that many times. A pay
// order is made for any recharge, with an unsigned order text (no key here) and no payment behind
// it: every order stays unpaid, so a receipt sent for verification is refused and no charge ever
// arrives. The first-charge reward is given once, to a role that has charged (FirstChargeState 1).
using System.Collections.Generic;
using System.IO;
using NetPacket;

public partial class GameServerStandIn
{
    public const int FirstChargeNotMade = 930120001;
    public const int FirstChargeTaken = 930120002;
    public const int GoodsUnknown = 930120003;
    public const int OrderUnpaid = 930120004;

    private int mNextOrderIdx = 1;

    private bool HandleStore(Session s, NetCode_S code, BinaryReader ios)
    {
        switch (code)
        {
            case NetCode_S.BuyProduct:
                BuyProduct(s, Read<C2S_BuyProduct>(ios));
                return true;
            case NetCode_S.CreatePayOrder:
                CreatePayOrder(s, Read<C2S_CreatePayOrder>(ios));
                return true;
            case NetCode_S.VerifyPayOrder:
                C2S_VerifyPayOrder verify = Read<C2S_VerifyPayOrder>(ios);
                Log(string.Format("verify pay: product {0}, transaction {1}, store {2}: no such paid order", verify.ProductId, verify.TransactionId, verify.Store));
                s.Refuse(NetCode_S.VerifyPayOrder, OrderUnpaid);
                return true;
            case NetCode_S.GetFirstChargeReward:
                GetFirstChargeReward(s);
                return true;
        }
        return false;
    }

    private void BuyProduct(Session s, C2S_BuyProduct req)
    {
        if (s.Role == null)
        {
            s.Refuse(NetCode_S.BuyProduct, NoAccount);
            return;
        }
        Shop shop = Config.GetShopByCopy(req.StoreId);
        Commodity goods = Config.GetCommodityByCopy(req.GoodsId);
        if (shop == null || goods == null || System.Array.IndexOf(shop.Commodity, req.GoodsId) < 0 || req.Num < 1)
        {
            s.Refuse(NetCode_S.BuyProduct, GoodsUnknown);
            return;
        }
        int status = FestivalExchangeCheck(s.Role, req.StoreId, req.GoodsId, req.Num);
        if (status == 0)
        {
            status = PayCost(s.Role, goods, req.Num);
        }
        if (status != 0)
        {
            s.Refuse(NetCode_S.BuyProduct, status);
            return;
        }
        List<GoodsDrop> drops = new List<GoodsDrop>();
        foreach (GoodsDrop drop in Loot.GetGoodsDropList(new List<int> { goods.ComId }))
        {
            GoodsDrop bought = new GoodsDrop(drop.GoodsIdx, drop.Amount * req.Num, drop.MyType);
            AddGoods(s.Role, bought);
            drops.Add(bought);
        }
        GamePlayer p = s.Role.Player;
        FestivalExchangeBought(s, req.StoreId, req.GoodsId, req.Num);
        s.Send(new S2C_BuyProduct { TranslateList = drops, Gold = p.Gold, Diamond = p.Diamond });
    }

    /// <summary>Takes the price of num goods from the role: 0, or the refusal when it is short (nothing taken).</summary>
    private static int PayCost(Role role, Commodity goods, int num)
    {
        GamePlayer p = role.Player;
        for (int i = 0; i < goods.SellType.Length; i++)
        {
            long cost = (long)goods.GetCostNum(i) * num;
            if (goods.SellType[i] == Loot.LootType.Money)
            {
                GamePlayer.WealthType type = goods.GetCostType(i);
                if (type == GamePlayer.WealthType.Diamond && p.Diamond < cost)
                {
                    return ServerStatusCode.GLOBAL_WARN_CODE_ZHUAN_SHI_BU_ZU;
                }
                if (type == GamePlayer.WealthType.Gold && p.Gold < cost)
                {
                    return ServerStatusCode.GLOBAL_WARN_CODE_JIN_BI_BU_ZU;
                }
            }
            else if (goods.SellType[i] == Loot.LootType.Item)
            {
                NetSnapshotItem item = role.Items.Find(it => it.Idx == goods.SellId[i]);
                if (item == null || item.Num < cost)
                {
                    return ServerStatusCode.GLOBAL_WARN_CODE_DAO_JU_BU_ZU;
                }
            }
        }
        for (int i = 0; i < goods.SellType.Length; i++)
        {
            int cost = goods.GetCostNum(i) * num;
            if (goods.SellType[i] == Loot.LootType.Money)
            {
                if (goods.GetCostType(i) == GamePlayer.WealthType.Diamond)
                {
                    p.Diamond -= cost;
                }
                else if (goods.GetCostType(i) == GamePlayer.WealthType.Gold)
                {
                    p.Gold -= cost;
                }
            }
            else if (goods.SellType[i] == Loot.LootType.Item)
            {
                role.Items.Find(it => it.Idx == goods.SellId[i]).Num -= cost;
            }
        }
        return 0;
    }

    private void CreatePayOrder(Session s, C2S_CreatePayOrder order)
    {
        Recharge recharge = Config.GetRechargeByCopy(order.RechargeId);
        if (s.Role == null || recharge == null)
        {
            s.Refuse(NetCode_S.CreatePayOrder, s.Role == null ? NoAccount : GoodsUnknown);
            return;
        }
        string orderIdx = string.Format("{0}{1:D6}", s.Role.Player.PlayerUid, mNextOrderIdx++);
        Log(string.Format("pay order {0}: channel {1}, recharge {2}, server {3} (unpaid)", orderIdx, order.Channel, order.RechargeId, order.ServerIdx));
        s.Send(new S2C_CreatePayOrder
        {
            Channel = order.Channel,
            RechargeId = order.RechargeId,
            OrderIdx = orderIdx,
            OrderInfo = string.Format("out_trade_no={0}&subject={1}&total_fee={2}", orderIdx, recharge.Name, recharge.Price),
        });
    }

    private void GetFirstChargeReward(Session s)
    {
        if (s.Role == null)
        {
            s.Refuse(NetCode_S.GetFirstChargeReward, NoAccount);
            return;
        }
        GamePlayer p = s.Role.Player;
        if (p.FirstChargeState != 1)
        {
            s.Refuse(NetCode_S.GetFirstChargeReward, p.FirstChargeState == 0 ? FirstChargeNotMade : FirstChargeTaken);
            return;
        }
        List<GoodsDrop> drops = Loot.GetGoodsDropList(new List<int> { GameConstUtils.id_first_charge_reward });
        foreach (GoodsDrop drop in drops)
        {
            AddGoods(s.Role, drop);
        }
        p.FirstChargeState = 2;
        s.Send(new S2C_GetFirstChargeReward { Drops = drops });
    }
}
