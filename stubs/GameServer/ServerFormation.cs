// Stand-in for the game server: the formation's pages and the masters' techniques (see Server.cs).
// A new role's rune bag holds StartRuneNum of each rune of RuneIdx. A rune goes into the place of
// its sub type (red, yellow, blue or the big place) while the bag holds more of it than the place
// has, the place has a free slot (the Formation row's RuneLarge for the big place, RuneSmall for
// the others) and, for a rune with a TypeValue, no rune of that TypeValue is in the place yet. An
// ally goes into the formation when the role has raised it and a slot is free (PartnerSlot). A
// technique of a SpellObtain row is learned once the role's level and the spell before it (of the
// row's PreSpellId, that state or a later one of its book) are reached; a book already learned is
// refused. A learned technique goes into the role's spell bag (its hero's SpellList).
using System.Collections.Generic;
using System.IO;
using NetPacket;

public partial class GameServerStandIn
{
    public const int RuneNone = 930250001;
    public const int RuneFull = 930250002;
    public const int RuneOnlyOne = 930250003;
    public const int RuneNotEquipped = 930250004;
    public const int AssemChildNone = 930250005;
    public const int AssemChildFull = 930250006;
    public const int AssemChildNotEquipped = 930250007;
    public const int SpellObtainNone = 930250008;
    public const int SpellObtained = 930250009;
    public const int SpellObtainLevelShort = 930250010;
    public const int SpellObtainPreShort = 930250011;

    public const int StartRuneNum = 2;
    public static readonly int[] RuneIdx = { 2501, 2502, 2503, 2504, 2505 };

    /// <summary>A role's rune bag: counts by rune Idx.</summary>
    public class FormationState
    {
        public Dictionary<int, int> Runes = new Dictionary<int, int>();
    }

    private readonly Dictionary<Role, FormationState> mFormations = new Dictionary<Role, FormationState>();

    public FormationState GetFormation(Role role)
    {
        FormationState state;
        if (!mFormations.TryGetValue(role, out state))
        {
            state = new FormationState();
            foreach (int idx in RuneIdx)
            {
                state.Runes[idx] = StartRuneNum;
            }
            mFormations[role] = state;
        }
        return state;
    }

    private bool HandleFormation(Session s, NetCode_S code, BinaryReader ios)
    {
        switch (code)
        {
            case NetCode_S.AssemRune:
            case NetCode_S.AssemChild:
            case NetCode_S.SpellObtain:
                break;
            default:
                return false;
        }
        if (s.Role == null)
        {
            s.Refuse(code, NoAccount);
            return true;
        }
        int status;
        switch (code)
        {
            case NetCode_S.AssemRune:
                status = AssemRune(s, Read<C2S_AssemRune>(ios));
                break;
            case NetCode_S.AssemChild:
                status = AssemChild(s, Read<C2S_AssemChild>(ios));
                break;
            default:
                status = SpellObtain(s, Read<C2S_SpellObtain>(ios));
                break;
        }
        if (status != 0)
        {
            s.Refuse(code, status);
        }
        return true;
    }

    /// <summary>Answers the rune page's pull: the rune bag.</summary>
    private bool PullFormationInfo(Session s, C2S_PullInfo req)
    {
        if (req.Type != PullInfoType.RuneInventory)
        {
            return false;
        }
        PullRuneInventory bag = new PullRuneInventory { Runes = new Dictionary<int, int>(GetFormation(s.Role).Runes) };
        s.Send(new S2C_PullInfo { Type = req.Type, Info = bag });
        return true;
    }

    private int AssemRune(Session s, C2S_AssemRune req)
    {
        FormatAccessor format = s.Role.Player.Format;
        Rune rune = Config.GetRuneByCopy(req.RuneIdx);
        List<int> place;
        if (rune == null || rune.Type != Rune.RuneType.Rune || !format.RuneDic.TryGetValue(rune.SubType, out place))
        {
            return RuneNone;
        }
        if (req.IsEquip)
        {
            int num;
            GetFormation(s.Role).Runes.TryGetValue(rune.Idx, out num);
            if (num <= place.FindAll(r => r == rune.Idx).Count)
            {
                return RuneNone;
            }
            Formation formation = Config.GetFormationByCopy(format.FormatId);
            int slots = formation == null ? 0 : rune.SubType == Rune.RuneSubType.Big ? formation.RuneLarge : formation.RuneSmall;
            if (place.Count >= slots)
            {
                return RuneFull;
            }
            if (rune.TypeValue > 0 && place.Exists(r => Config.GetRuneByCopy(r).TypeValue == rune.TypeValue))
            {
                return RuneOnlyOne;
            }
            place.Add(rune.Idx);
        }
        else if (!place.Remove(rune.Idx))
        {
            return RuneNotEquipped;
        }
        s.Send(new S2C_AssemRune { Place = rune.SubType, Runes = new List<int>(place) });
        return 0;
    }

    private int AssemChild(Session s, C2S_AssemChild req)
    {
        GamePlayer p = s.Role.Player;
        List<int> list = p.Format.ChildList;
        if (req.IsEquip)
        {
            ChildData data;
            if (!p.Child.ChildDic.TryGetValue(req.ChildIdx, out data) || data.State != Child.DevelopState.Develop || list.Contains(req.ChildIdx))
            {
                return AssemChildNone;
            }
            Formation formation = Config.GetFormationByCopy(p.Format.FormatId);
            if (formation == null || list.Count >= formation.PartnerSlot)
            {
                return AssemChildFull;
            }
            list.Add(req.ChildIdx);
        }
        else if (!list.Remove(req.ChildIdx))
        {
            return AssemChildNotEquipped;
        }
        s.Send(new S2C_AssemChild { ChildList = new List<int>(list) });
        return 0;
    }

    private int SpellObtain(Session s, C2S_SpellObtain req)
    {
        SpellObtain row = Config.GetSpellObtainByCopy(req.SpellObtainId);
        int col = req.Column;
        if (row == null || col < 0 || col >= row.Spell.Length || col >= row.Level.Length || col >= row.PreSpellId.Length)
        {
            return SpellObtainNone;
        }
        List<Spell> spells = s.Role.Player.Hero.SpellList;
        int spellIdx = row.Spell[col];
        Spell spell = Config.GetSpellByCopy(spellIdx);
        if (spell == null)
        {
            return SpellObtainNone;
        }
        if (spells.Exists(learned => learned.Idx / 10 == spellIdx / 10))
        {
            return SpellObtained;
        }
        if (s.Role.Player.Level < row.Level[col])
        {
            return SpellObtainLevelShort;
        }
        int pre = row.PreSpellId[col];
        if (pre > 0 && !spells.Exists(learned => learned.Idx / 10 == pre / 10 && learned.Idx >= pre))
        {
            return SpellObtainPreShort;
        }
        spells.Add(spell);
        s.Send(new S2C_SpellObtain { SpellIdx = spellIdx });
        return 0;
    }
}
