/*
 * MessageBridge's requests and replies of the loadout's companions and presets: each reply puts
 * the change into the role's data (slots, allies' slots, the bag, gold and goods) before the
 * window reads it; an ally's slot changed is told to the pages showing it (SnapShotChildPetEquip).
 */
using System.IO;
using NetPacket;

public partial class MessageBridge
{
    public IPacket C2S_EquipPet(int inventoryPos, int equipPos)
    {
        return new C2S_EquipPet { InventoryPos = inventoryPos, EquipPos = equipPos };
    }

    public S2C_EquipPet S2C_EquipPet(BinaryReader ios)
    {
        S2C_EquipPet packet = Read<S2C_EquipPet>(ios);
        PlayerPrefsBridge.Instance.PlayerData.PetList[packet.EquipPos] = packet.InventoryPos;
        return packet;
    }

    public IPacket C2S_ChildEquipPet(int equipPos, int childIdx, int inventoryPos)
    {
        return new C2S_ChildEquipPet { EquipPos = equipPos, ChildIdx = childIdx, InventoryPos = inventoryPos };
    }

    public S2C_ChildEquipPet S2C_ChildEquipPet(BinaryReader ios)
    {
        S2C_ChildEquipPet packet = Read<S2C_ChildEquipPet>(ios);
        ChildData data;
        if (PlayerPrefsBridge.Instance.ChildAccessor.ChildDic.TryGetValue(packet.ChildIdx, out data))
        {
            data.PetList[packet.EquipPos] = packet.PetIdx;
        }
        PlayerPrefsBridge.Instance.OnSnapShot(PrefsSnapShotEventType.SnapShotChildPetEquip);
        return packet;
    }

    public IPacket C2S_PetLevelUp(int inventoryPos)
    {
        return new C2S_PetLevelUp { InventoryPos = inventoryPos };
    }

    /// <summary>The companion at its place takes its new row and level; an ally carrying the old row carries the new.</summary>
    public S2C_PetLevelUp S2C_PetLevelUp(BinaryReader ios)
    {
        S2C_PetLevelUp packet = Read<S2C_PetLevelUp>(ios);
        PlayerPrefsBridge prefs = PlayerPrefsBridge.Instance;
        GamePlayer player = prefs.PlayerData;
        Pet pet = Pet.PetFetcher.GetPetByCopy(packet.NewPetIdx);
        if (pet != null && packet.InventoryPos >= 0 && packet.InventoryPos < player.PetInventory.Count)
        {
            pet.CurLevel = packet.CurLevel;
            player.PetInventory[packet.InventoryPos] = pet;
        }
        foreach (ChildData data in prefs.ChildAccessor.ChildDic.Values)
        {
            for (int i = 0; i < data.PetList.Length; i++)
            {
                if (data.PetList[i] == packet.OldPetIdx)
                {
                    data.PetList[i] = packet.NewPetIdx;
                }
            }
        }
        player.Gold = packet.Gold;
        prefs.SetItems(packet.Items);
        return packet;
    }

    public IPacket C2S_BatchAssem(int[] spellList, int[] equipList, int[] petList)
    {
        return new C2S_BatchAssem { SpellList = spellList, EquipList = equipList, PetList = petList };
    }

    public S2C_BatchAssem S2C_BatchAssem(BinaryReader ios)
    {
        S2C_BatchAssem packet = Read<S2C_BatchAssem>(ios);
        GamePlayer player = PlayerPrefsBridge.Instance.PlayerData;
        packet.SpellList.CopyTo(player.SpellList, 0);
        packet.EquipList.CopyTo(player.EquipList, 0);
        packet.PetList.CopyTo(player.PetList, 0);
        return packet;
    }
}
