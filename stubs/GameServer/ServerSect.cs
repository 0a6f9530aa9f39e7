// Stand-in for the game server: the sect (see Server.cs). A role without a sect joins one whose
// own map is open at its level and gets the sect's joining gift; each sect keeps one notice, which
// only the holder of the sect race's first title (id_race_sect_first_title, ServerRace.cs) may
// publish; the formation climbs its Formation rows, each step at the row's role level and for the
// next row's spirit stones. The sacred-land contest's points, session and entries come from
// ServerResMap.cs; once a session of the contest has closed, each member of a sect may take its
// sect reward (PVPResSectRewardLoot, a constant of the stand-in, as no table names it) once.
using System.Collections.Generic;
using System.IO;
using NetPacket;

public partial class GameServerStandIn
{
    public const int SectAlreadyJoined = 930170001;
    public const int SectLevelShort = 930170002;
    public const int SectClosed = 930170003;
    public const int SectNoticeNoTitle = 930170004;
    public const int FormatMaxLevel = 930170005;
    public const int FormatLevelShort = 930170006;
    public const int FormatGoldShort = 930170007;
    public const int SectRewardNotOpen = 930170008;
    public const int SectRewardTaken = 930170009;
    public const int PVPResSectRewardLoot = 3121;

    private readonly Dictionary<Sect.SectType, S2C_SetSectNotice> mSectNotices = new Dictionary<Sect.SectType, S2C_SetSectNotice>();

    private bool HandleSect(Session s, NetCode_S code, BinaryReader ios)
    {
        switch (code)
        {
            case NetCode_S.SetSect:
                SetSect(s, Read<C2S_SetSect>(ios).Sect);
                return true;
            case NetCode_S.SetSectNotice:
                SetSectNotice(s, Read<C2S_SetSectNotice>(ios).Content);
                return true;
            case NetCode_S.FormatLevelUp:
                FormatLevelUp(s);
                return true;
            case NetCode_S.PVPResMapSectReward:
                int status = s.Role == null ? NoAccount : PVPResMapSectReward(s);
                if (status != 0)
                {
                    s.Refuse(code, status);
                }
                return true;
        }
        return false;
    }

    /// <summary>Answers the sect's pulls: its notice, and the sacred-land contest's sect points.</summary>
    private bool PullSectInfo(Session s, C2S_PullInfo req)
    {
        switch (req.Type)
        {
            case PullInfoType.GetSectNotice:
                s.Send(new S2C_PullInfo { Type = req.Type, Info = SectNotice(s.Role.Player.MySect) });
                return true;
            case PullInfoType.PVPResMapSectPoint:
                s.Send(new S2C_PullInfo { Type = req.Type, Info = PVPResSectPoints(s.Role) });
                return true;
        }
        return false;
    }

    private S2C_SetSectNotice SectNotice(Sect.SectType sect)
    {
        S2C_SetSectNotice notice;
        if (!mSectNotices.TryGetValue(sect, out notice))
        {
            notice = new S2C_SetSectNotice();
        }
        return notice;
    }

    private void SetSect(Session s, Sect.SectType sectType)
    {
        if (s.Role == null)
        {
            s.Refuse(NetCode_S.SetSect, NoAccount);
            return;
        }
        GamePlayer p = s.Role.Player;
        if (p.MySect != Sect.SectType.None)
        {
            s.Refuse(NetCode_S.SetSect, SectAlreadyJoined);
            return;
        }
        Sect sect = sectType == Sect.SectType.None ? null : Config.GetSectByCopy(sectType);
        MapData map = sect == null || sect.LimitMap == 0 ? null : Config.GetMapDataByCopy(sect.LimitMap);
        if (map == null)
        {
            s.Refuse(NetCode_S.SetSect, SectClosed);
            return;
        }
        if (p.Level < map.OpenLevel)
        {
            s.Refuse(NetCode_S.SetSect, SectLevelShort);
            return;
        }
        p.MySect = sectType;
        List<GoodsDrop> drops = Loot.GetGoodsDropList(new List<int> { sect.JoinGift });
        foreach (GoodsDrop drop in drops)
        {
            AddGoods(s.Role, drop);
        }
        s.Send(new S2C_SetSect { Sect = sectType, GoodsList = drops });
    }

    private void SetSectNotice(Session s, string content)
    {
        if (s.Role == null)
        {
            s.Refuse(NetCode_S.SetSectNotice, NoAccount);
            return;
        }
        GamePlayer p = s.Role.Player;
        if (p.MySect == Sect.SectType.None || !p.GetTilteExist(GameConstUtils.id_race_sect_first_title))
        {
            s.Refuse(NetCode_S.SetSectNotice, SectNoticeNoTitle);
            return;
        }
        S2C_SetSectNotice notice = new S2C_SetSectNotice { PlayerName = p.Name, SetTime = Now, Content = content };
        mSectNotices[p.MySect] = notice;
        s.Send(notice);
    }

    /// <summary>The sect reward of the contest's last session, once it has closed, once a session.</summary>
    private int PVPResMapSectReward(Session s)
    {
        int session = PVPResMapSession();
        ResMapState state = ResMap(s.Role);
        if (s.Role.Player.MySect == Sect.SectType.None || session == 0 || PVPResMapOpen())
        {
            return SectRewardNotOpen;
        }
        if (state.RewardSession == session)
        {
            return SectRewardTaken;
        }
        List<GoodsDrop> drops = Loot.GetGoodsDropList(new List<int> { PVPResSectRewardLoot });
        foreach (GoodsDrop drop in drops)
        {
            AddGoods(s.Role, drop);
        }
        state.RewardSession = session;
        s.Send(new S2C_PVPResMapSectReward { RewardSession = session, GoodsList = drops });
        return 0;
    }

    private void FormatLevelUp(Session s)
    {
        if (s.Role == null)
        {
            s.Refuse(NetCode_S.FormatLevelUp, NoAccount);
            return;
        }
        GamePlayer p = s.Role.Player;
        Formation cur = Config.GetFormationByCopy(p.Format.FormatId);
        Formation next = cur == null || cur.Next == 0 ? null : Config.GetFormationByCopy(cur.Next);
        if (next == null)
        {
            s.Refuse(NetCode_S.FormatLevelUp, FormatMaxLevel);
            return;
        }
        if (p.Level < cur.Level)
        {
            s.Refuse(NetCode_S.FormatLevelUp, FormatLevelShort);
            return;
        }
        if (p.Gold < next.GoldCost)
        {
            s.Refuse(NetCode_S.FormatLevelUp, FormatGoldShort);
            return;
        }
        p.Gold -= next.GoldCost;
        p.Format.FormatId = next.Idx;
        s.Send(new S2C_FormatLevelUp { FormatId = p.Format.FormatId, Gold = p.Gold });
    }
}
