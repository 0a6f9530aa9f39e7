/*
 * The requests and replies of the store and of payment (see MessageBridge.cs): buying goods of a
 * shop, whose reply gives the goods and sets the wealth left; the pay order of a recharge; the app
 * store's receipt for verification; and the first-charge reward, whose reply gives its goods and
 * marks it taken.
 */
using System.IO;
using NetPacket;

public partial class MessageBridge
{
    public IPacket C2S_BuyProduct(int goodsId, int storeId, int num)
    {
        return new C2S_BuyProduct { GoodsId = goodsId, StoreId = storeId, Num = num };
    }

    public S2C_BuyProduct S2C_BuyProduct(BinaryReader ios)
    {
        S2C_BuyProduct packet = Read<S2C_BuyProduct>(ios);
        PlayerPrefsBridge.Instance.AddGoods(packet.TranslateList);
        GamePlayer player = PlayerPrefsBridge.Instance.PlayerData;
        player.Gold = packet.Gold;
        player.Diamond = packet.Diamond;
        return packet;
    }

    public S2C_CreatePayOrder S2C_CreatePayOrder(BinaryReader ios)
    {
        return Read<S2C_CreatePayOrder>(ios);
    }

    public IPacket C2S_VerifyPayOrder(string productId, string transactionId, string store, string payload)
    {
        return new C2S_VerifyPayOrder { ProductId = productId, TransactionId = transactionId, Store = store, Payload = payload };
    }

    public IPacket C2S_GetFirstChargeReward()
    {
        return new C2S_GetFirstChargeReward();
    }

    public S2C_GetFirstChargeReward S2C_GetFirstChargeReward(BinaryReader ios)
    {
        S2C_GetFirstChargeReward packet = Read<S2C_GetFirstChargeReward>(ios);
        PlayerPrefsBridge.Instance.AddGoods(packet.Drops);
        PlayerPrefsBridge.Instance.PlayerData.FirstChargeState = 2;
        return packet;
    }
}
