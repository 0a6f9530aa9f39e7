// Stand-in for the game server: the loadout's companions and presets (see Server.cs). A new role
// owns the three companions of the first stage (StartPets), none carried. A companion goes into
// the role's slot of its kind once the role has its carry level; an ally's slot of its kind holds
// the companion's row. Feeding raises a companion one level in its stage for its level's cost
// (PetLevelUp: gold and material); at the stage's last level it evolves, once the role has the
// realm the stage asks (NextState), for the stage's own cost, into the row of its next stage,
// PetStageStep above it, at the first level. Switching to a preset takes the spell bar and the
// equipment as they come (six places each) and the companions when each is in the bag, of its
// slot's kind and within the role's level; a part refused leaves that part as it was.
using System.Collections.Generic;
using System.IO;
using NetPacket;

public partial class GameServerStandIn
{
    public const int PetNone = 930240001;
    public const int PetWrongSlot = 930240002;
    public const int PetMaxLevel = 930240003;
    public const int PetChildNone = 930240004;
    public const int PetStageStep = 100;
    public static readonly int[] StartPets = { 3001, 3002, 3003 };

    private bool HandlePets(Session s, NetCode_S code, BinaryReader ios)
    {
        int status;
        switch (code)
        {
            case NetCode_S.EquipPet:
                status = s.Role == null ? NoAccount : EquipPet(s, Read<C2S_EquipPet>(ios));
                break;
            case NetCode_S.ChildEquipPet:
                status = s.Role == null ? NoAccount : ChildEquipPet(s, Read<C2S_ChildEquipPet>(ios));
                break;
            case NetCode_S.PetLevelUp:
                status = s.Role == null ? NoAccount : PetLevelUp(s, Read<C2S_PetLevelUp>(ios).InventoryPos);
                break;
            case NetCode_S.BatchAssem:
                status = s.Role == null ? NoAccount : BatchAssem(s, Read<C2S_BatchAssem>(ios));
                break;
            default:
                return false;
        }
        if (status != 0)
        {
            s.Refuse(code, status);
        }
        return true;
    }

    private static void NewPetRole(GamePlayer p)
    {
        foreach (int idx in StartPets)
        {
            Pet pet = Config.GetPetByCopy(idx);
            if (pet != null)
            {
                p.PetInventory.Add(pet);
            }
        }
    }

    private static Pet BagPet(GamePlayer p, int pos)
    {
        return pos >= 0 && pos < p.PetInventory.Count ? p.PetInventory[pos] : null;
    }

    /// <summary>0 when the bag place may go into the slot (-1 always may), else the refusal.</summary>
    private static int PetFits(GamePlayer p, int pos, int equipPos)
    {
        if (pos == -1)
        {
            return 0;
        }
        Pet pet = BagPet(p, pos);
        if (pet == null)
        {
            return PetNone;
        }
        if ((int)pet.Type != equipPos)
        {
            return PetWrongSlot;
        }
        return pet.TakeLevel > p.Level ? ServerStatusCode.GLOBAL_WARN_CODE_DENG_JI_BU_ZU : 0;
    }

    private int EquipPet(Session s, C2S_EquipPet req)
    {
        GamePlayer p = s.Role.Player;
        if (req.EquipPos < 0 || req.EquipPos >= GamePlayer.PetSlotNum)
        {
            return PetWrongSlot;
        }
        int status = PetFits(p, req.InventoryPos, req.EquipPos);
        if (status != 0)
        {
            return status;
        }
        p.PetList[req.EquipPos] = req.InventoryPos;
        s.Send(new S2C_EquipPet { EquipPos = req.EquipPos, InventoryPos = req.InventoryPos });
        return 0;
    }

    private int ChildEquipPet(Session s, C2S_ChildEquipPet req)
    {
        GamePlayer p = s.Role.Player;
        ChildData child;
        if (!p.Child.ChildDic.TryGetValue(req.ChildIdx, out child))
        {
            return PetChildNone;
        }
        if (req.EquipPos < 0 || req.EquipPos >= child.PetList.Length)
        {
            return PetWrongSlot;
        }
        Pet pet = BagPet(p, req.InventoryPos);
        if (req.InventoryPos != -1 && pet == null)
        {
            return PetNone;
        }
        if (pet != null && (int)pet.Type != req.EquipPos)
        {
            return PetWrongSlot;
        }
        child.PetList[req.EquipPos] = pet == null ? -1 : pet.Idx;
        s.Send(new S2C_ChildEquipPet { EquipPos = req.EquipPos, ChildIdx = req.ChildIdx, PetIdx = child.PetList[req.EquipPos] });
        return 0;
    }

    private int PetLevelUp(Session s, int pos)
    {
        GamePlayer p = s.Role.Player;
        Pet pet = BagPet(p, pos);
        if (pet == null)
        {
            return PetNone;
        }
        int level = pet.Level + pet.CurLevel;
        Pet next = pet;
        int item, itemNum, gold;
        if (pet.CurLevel < pet.LevelMax)
        {
            PetLevelUp cost = Config.GetPetLevelUpByCopy(level);
            if (cost == null)
            {
                return PetMaxLevel;
            }
            item = cost.Scinece;
            itemNum = cost.Number;
            gold = cost.CostGold;
        }
        else
        {
            next = pet.NextState == 0 ? null : Config.GetPetByCopy(pet.Idx + PetStageStep);
            if (next == null)
            {
                return PetMaxLevel;
            }
            if (p.Level < pet.NextState)
            {
                return ServerStatusCode.GLOBAL_WARN_CODE_DENG_JI_BU_ZU;
            }
            item = pet.Science;
            itemNum = pet.ScienceNum;
            gold = pet.CostGold;
        }
        if (p.Gold < gold)
        {
            return ServerStatusCode.GLOBAL_WARN_CODE_JIN_BI_BU_ZU;
        }
        if (itemNum > 0 && ItemNum(s.Role, item) < itemNum)
        {
            return ServerStatusCode.GLOBAL_WARN_CODE_DAO_JU_BU_ZU;
        }
        p.Gold -= gold;
        if (itemNum > 0)
        {
            TakeItem(s.Role, item, itemNum);
        }
        if (next == pet)
        {
            pet.CurLevel++;
        }
        else
        {
            next.CurLevel = 0;
            p.PetInventory[pos] = next;
            foreach (ChildData child in p.Child.ChildDic.Values)
            {
                for (int i = 0; i < child.PetList.Length; i++)
                {
                    if (child.PetList[i] == pet.Idx)
                    {
                        child.PetList[i] = next.Idx;
                    }
                }
            }
        }
        s.Send(new S2C_PetLevelUp
        {
            OldPetIdx = pet.Idx,
            NewPetIdx = next.Idx,
            Level = level,
            InventoryPos = pos,
            CurLevel = next.CurLevel,
            Gold = p.Gold,
            Items = s.Role.Items,
        });
        return 0;
    }

    private int BatchAssem(Session s, C2S_BatchAssem req)
    {
        GamePlayer p = s.Role.Player;
        bool spellOk = req.SpellList.Length == p.SpellList.Length;
        bool equipOk = req.EquipList.Length == p.EquipList.Length;
        bool petOk = req.PetList.Length == p.PetList.Length;
        for (int i = 0; petOk && i < req.PetList.Length; i++)
        {
            petOk = PetFits(p, req.PetList[i], i) == 0;
        }
        if (spellOk)
        {
            req.SpellList.CopyTo(p.SpellList, 0);
        }
        if (equipOk)
        {
            req.EquipList.CopyTo(p.EquipList, 0);
        }
        if (petOk)
        {
            req.PetList.CopyTo(p.PetList, 0);
        }
        s.Send(new S2C_BatchAssem
        {
            EquipSpellResult = spellOk,
            EquipEquipResult = equipOk,
            EquipPetResult = petOk,
            SpellList = p.SpellList,
            EquipList = p.EquipList,
            PetList = p.PetList,
        });
        return 0;
    }
}
