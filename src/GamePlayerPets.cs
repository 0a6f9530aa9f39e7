/*
 * The role's companions (伙伴): the bag of companions it owns, each at its stage's row with its
 * level in the stage, and the three carry slots, one a kind (Pet.PetTypeEnum), each holding a bag
 * place or -1. Sent after the role's other data (ReadPetsFrom).
 */
using System.Collections.Generic;
using System.IO;

public partial class GamePlayer
{
    public const int PetSlotNum = 3;

    /// <summary>The carry slots by kind: the bag place of the companion carried, -1 for none.</summary>
    public int[] PetList = { -1, -1, -1 };
    /// <summary>The companions owned, in bag order; CurLevel is each one's level in its stage.</summary>
    public List<Pet> PetInventory = new List<Pet>();

    private void ReadPetsFrom(BinaryReader ios)
    {
        for (int i = 0; i < PetSlotNum; i++)
        {
            PetList[i] = ios.ReadInt32();
        }
        PetInventory = new List<Pet>();
        int num = ios.ReadByte();
        for (int i = 0; i < num; i++)
        {
            int idx = ios.ReadInt32();
            int curLevel = ios.ReadInt16();
            Pet pet = Pet.PetFetcher.GetPetByCopy(idx);
            if (pet != null)
            {
                pet.CurLevel = curLevel;
                PetInventory.Add(pet);
            }
        }
    }

    private void WritePetsTo(BinaryWriter ios)
    {
        for (int i = 0; i < PetSlotNum; i++)
        {
            ios.Write(PetList[i]);
        }
        ios.Write((byte)PetInventory.Count);
        foreach (Pet pet in PetInventory)
        {
            ios.Write(pet.Idx);
            ios.Write((short)pet.CurLevel);
        }
    }
}
