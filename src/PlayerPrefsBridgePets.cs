/*
 * The role's companion bag as the loadout windows read it: every companion (copies marked when the
 * role carries them), the one at a bag place, and the bag place of a companion's row.
 */
using System.Collections.Generic;

public partial class PlayerPrefsBridge
{
    public List<Pet> GetPetAllListCopy()
    {
        List<Pet> list = new List<Pet>();
        for (int i = 0; i < PlayerData.PetInventory.Count; i++)
        {
            list.Add(GetPetByPosInventory(i, true));
        }
        return list;
    }

    /// <summary>The companion at a bag place (a copy marked IsEquiped when carried, or the bag's own); null outside the bag.</summary>
    public Pet GetPetByPosInventory(int inventoryPos, bool copy)
    {
        if (inventoryPos < 0 || inventoryPos >= PlayerData.PetInventory.Count)
        {
            return null;
        }
        Pet pet = PlayerData.PetInventory[inventoryPos];
        if (copy)
        {
            pet = new Pet(pet);
        }
        pet.IsEquiped = System.Array.IndexOf(PlayerData.PetList, inventoryPos) >= 0;
        return pet;
    }

    /// <summary>The bag place of the companion of a row, -1 when the bag has none.</summary>
    public int GetPetIndexOf(int petIdx)
    {
        return PlayerData.PetInventory.FindIndex(p => p.Idx == petIdx);
    }
}
