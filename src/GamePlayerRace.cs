/*
 * The role's equipment (法宝): the equipment bag (its hero's EquipList, in bag order) and the worn
 * slots as the race windows read them: each slot's place in the equipment bag, -1 for an empty slot
 * (the weapon is slot 0). Sent after the companions (ReadEquipFrom): the slots, then the bag's
 * equipment ids.
 */
using System.Collections.Generic;
using System.IO;

public partial class GamePlayer
{
    public int[] EquipList = { -1, -1, -1, -1, -1, -1 };

    private void ReadEquipFrom(BinaryReader ios)
    {
        for (int i = 0; i < EquipList.Length; i++)
        {
            EquipList[i] = ios.ReadInt32();
        }
        List<Equip> equips = Hero.EquipList;
        equips.Clear();
        int num = ios.ReadByte();
        for (int i = 0; i < num; i++)
        {
            Equip equip = Equip.EquipFetcher.GetEquipByCopy(ios.ReadInt32());
            if (equip != null)
            {
                equips.Add(equip);
            }
        }
    }

    private void WriteEquipTo(BinaryWriter ios)
    {
        foreach (int pos in EquipList)
        {
            ios.Write(pos);
        }
        ios.Write((byte)Hero.EquipList.Count);
        foreach (Equip equip in Hero.EquipList)
        {
            ios.Write(equip.Idx);
        }
    }
}
