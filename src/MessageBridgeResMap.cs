/*
 * MessageBridge's requests and replies of the sacred lands: entering one, a dice move, a raid on a
 * contest map and leaving; each reply puts the walk's state into ActivityData (and the goods and
 * jade into the role's data) before the map window reads it.
 */
using System.IO;
using NetPacket;

public partial class MessageBridge
{
    public IPacket C2S_EnterResMap(bool useDiamond, int mapId)
    {
        return new C2S_EnterResMap { UseDiamond = useDiamond, MapId = mapId };
    }

    public S2C_EnterResMap S2C_EnterResMap(BinaryReader ios)
    {
        S2C_EnterResMap packet = Read<S2C_EnterResMap>(ios);
        ActivityAccessor activity = PlayerPrefsBridge.Instance.ActivityData;
        // The move index is set on every entry, before the branch on the kind of map.
        activity.resMapMoveIndex = packet.MoveIndex;
        if (packet.IsPVP)
        {
            // A PVP map keeps its entry count, points, death and revive state, and players in pvp
            // fields, apart from the plain map's fields.
            activity.pvpResMapNum = packet.EnterNum;
            activity.pvpResMapPoint = packet.Point;
            activity.pvpResMapIsDead = packet.IsDead;
            activity.pvpResMapReviveNum = packet.ReviveNum;
            activity.pvpResMapPlayer = packet.Players.ToArray();
            // pvpResMapUid is built from the same Players in the same order, so pvpResMapUid[i] is
            // the uid of pvpResMapPlayer[i].
            activity.pvpResMapUid = packet.Players.ConvertAll(p => p.playerUid).ToArray();
        }
        else if (MapData.MapDataFetcher.GetMapDataByCopy(packet.MapId)?.Type == MapData.MapType.FestivitySearchMap)
        {
            // A festivity search map counts its entries on FestivityAccessor instead of resMapNum.
            // An unknown MapId gives null through ?., which does not equal the type, so it falls
            // to the plain branch.
            PlayerPrefsBridge.Instance.FestivityAccessor.SearchMapNum = packet.EnterNum;
            activity.resMapAction = packet.ActionNum;
            activity.resMapEvent = packet.Event;
        }
        else
        {
            activity.resMapNum = packet.EnterNum;
            activity.resMapAction = packet.ActionNum;
            activity.resMapEvent = packet.Event;
        }
        // Every entry replaces DungeonMapData with a fresh accessor, dropping the previous walk's
        // dungeon data.
        PlayerPrefsBridge.Instance.DungeonMapData = new DungeonMapAccessor();
        return packet;
    }

    public IPacket C2S_ResMapDice(bool useDiamond)
    {
        return new C2S_ResMapDice { UseDiamond = useDiamond };
    }

    public S2C_ResMapDice S2C_ResMapDice(BinaryReader ios)
    {
        S2C_ResMapDice packet = Read<S2C_ResMapDice>(ios);
        ActivityAccessor activity = PlayerPrefsBridge.Instance.ActivityData;
        activity.resMapMoveIndex = packet.MoveIndex;
        activity.resMapAction = packet.ActionNum;
        activity.resMapEvent = packet.Event;
        // Diamonds are set from the reply, while goods are added to what is held.
        PlayerPrefsBridge.Instance.PlayerData.Diamond = packet.Diamond;
        PlayerPrefsBridge.Instance.AddGoods(packet.GoodsList);
        return packet;
    }

    public IPacket C2S_ResMapEnd()
    {
        return new C2S_ResMapEnd();
    }

    public S2C_ResMapEnd S2C_ResMapEnd(BinaryReader ios)
    {
        // Only reads the end reply; no walk state in ActivityData is cleared here.
        return Read<S2C_ResMapEnd>(ios);
    }

    public IPacket C2S_PVPResMapEnterPVE(bool useDiamond)
    {
        return new C2S_PVPResMapEnterPVE { UseDiamond = useDiamond };
    }

    public S2C_PVPResMapEnterPVE S2C_PVPResMapEnterPVE(BinaryReader ios)
    {
        S2C_PVPResMapEnterPVE packet = Read<S2C_PVPResMapEnterPVE>(ios);
        ActivityAccessor activity = PlayerPrefsBridge.Instance.ActivityData;
        activity.resMapMoveIndex = packet.MoveIndex;
        activity.pvpResMapPoint = packet.Point;
        activity.pvpResMapIsDead = packet.IsDead;
        activity.pvpResMapReviveNum = packet.ReviveNum;
        PlayerPrefsBridge.Instance.PlayerData.Diamond = packet.Diamond;
        // As with the dice move, diamonds are set from the reply and the won goods are added.
        PlayerPrefsBridge.Instance.AddGoods(packet.GoodsList);
        return packet;
    }

    public IPacket C2S_PVPResMapEnd()
    {
        return new C2S_PVPResMapEnd();
    }

    public S2C_PVPResMapEnd S2C_PVPResMapEnd(BinaryReader ios)
    {
        // Only reads the PVP end reply, leaving the pvp fields as they are.
        return Read<S2C_PVPResMapEnd>(ios);
    }
}
