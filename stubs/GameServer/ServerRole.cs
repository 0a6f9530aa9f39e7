// Stand-in for the game server: roles (see Server.cs). A new role starts at level 1 with its sex's
// hero, the first head icon, some spirit stones and jade, a pill, its cave (ServerCave.cs), and no
// name until the player gives one.
using System;
using System.Collections.Generic;
using System.IO;
using NetPacket;

public partial class GameServerStandIn
{
    public class Role
    {
        public GamePlayer Player = new GamePlayer();
        public List<NetSnapshotItem> Items = new List<NetSnapshotItem>();
    }

    public const int StartGold = 1000;
    public const int StartDiamond = 100;
    public const int MaxNameLength = 6;
    public const int RebirthCost = 50;

    private int mNextRoleUid = 10001;

    private bool HandleRole(Session s, NetCode_S code, BinaryReader ios)
    {
        switch (code)
        {
            case NetCode_S.CreateRole:
                CreateRole(s, Read<C2S_CreateRole>(ios).Sex);
                return true;
            case NetCode_S.EnterGame:
                EnterGame(s, Read<C2S_EnterGame>(ios).RoleUid);
                return true;
            case NetCode_S.SetPlayerName:
                SetPlayerName(s, Read<C2S_SetPlayerName>(ios));
                return true;
            case NetCode_S.SetIcon:
                SetIcon(s, Read<C2S_SetIcon>(ios).Icon);
                return true;
            case NetCode_S.HeroRebirth:
                s.Send(new S2C_HeroRebirth { PayDiamond = RebirthCost });
                return true;
            case NetCode_S.HeroRebirthVerity:
                Rebirth(s, Read<C2S_HeroRebirthVerity>(ios).Sex);
                return true;
        }
        return false;
    }

    private Func<long> mClock;

    /// <summary>The game clock (ms since 1970): the wall clock, or the game's once FollowClock linked it.</summary>
    private long Now
    {
        get { return mClock == null ? DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() : mClock(); }
    }

    /// <summary>
    /// Runs the server's clock on the game's: from now on it moves as seconds() moves (the engine's
    /// real-time clock of the player it serves), so the game time the player lets pass passes here too;
    /// from startMs when given (a test's fixed time), else from now.
    /// </summary>
    public void FollowClock(Func<double> seconds, long? startMs = null)
    {
        long start = startMs ?? Now;
        double at = seconds();
        mClock = () => start + (long)((seconds() - at) * 1000);
    }

    private Role NewRole(Hero.Sex sex)
    {
        Role role = new Role();
        GamePlayer p = role.Player;
        p.PlayerUid = mNextRoleUid++;
        p.Sex = sex;
        p.HeroIdx = sex == Hero.Sex.Man ? 10001 : 10002;
        p.Level = 1;
        p.HeadIconIdx = 1;
        p.IconList = new List<int> { 1, 2, 3, 4 };
        p.Gold = StartGold;
        p.Diamond = StartDiamond;
        p.BirthTime = Now;
        role.Items.Add(new NetSnapshotItem { Pos = 0, Idx = 101, Num = 1 });
        NewCaveRole(p);
        NewPetRole(p);
        return role;
    }

    private void CreateRole(Session s, Hero.Sex sex)
    {
        if (s.Account == null)
        {
            s.Refuse(NetCode_S.CreateRole, NoAccount);
            return;
        }
        Role role = NewRole(sex);
        s.Account.Roles.Add(role);
        s.Send(new S2C_CreateRole { RoleUid = role.Player.PlayerUid });
    }

    private void EnterGame(Session s, int uid)
    {
        Role role = s.Account == null ? null : s.Account.Roles.Find(r => r.Player.PlayerUid == uid);
        if (role == null)
        {
            s.Refuse(NetCode_S.EnterGame, NoAccount);
            return;
        }
        s.Role = role;
        SendMapEvents(s);
        s.Send(new S2C_EnterGame { Player = role.Player, Items = role.Items, ServerTime = Now });
    }

    private bool NameUsed(string name)
    {
        foreach (Account a in Accounts.Values)
        {
            foreach (Role r in a.Roles)
            {
                if (r.Player.Name == name)
                {
                    return true;
                }
            }
        }
        return false;
    }

    private void SetPlayerName(Session s, C2S_SetPlayerName req)
    {
        string name = req.Name ?? string.Empty;
        int status = 0;
        if (name.Length == 0 || !System.Text.RegularExpressions.Regex.IsMatch(name, "^[\\u4E00-\\u9FA5A-Za-z0-9]+$"))
        {
            status = NameIllegal;
        }
        else if (name.Length > MaxNameLength)
        {
            status = NameTooLong;
        }
        else if (NameUsed(name))
        {
            status = NameTaken;
        }
        if (s.Role == null || status != 0)
        {
            s.Refuse(NetCode_S.SetPlayerName, status != 0 ? status : NoAccount);
            return;
        }
        s.Role.Player.Name = name;
        s.Send(new S2C_SetPlayerName { Name = name });
    }

    private void SetIcon(Session s, int icon)
    {
        if (s.Role == null || !s.Role.Player.IconList.Contains(icon))
        {
            s.Refuse(NetCode_S.SetIcon, ServerStatusCode.GLOBAL_WARN_CODE_DAO_JU_BU_ZU);
            return;
        }
        s.Role.Player.HeadIconIdx = icon;
        s.Send(new S2C_SetIcon { Icon = icon });
    }

    /// <summary>The role is born again with the chosen sex, for jade; it keeps its cultivation and goods.</summary>
    private void Rebirth(Session s, Hero.Sex sex)
    {
        if (s.Role == null)
        {
            s.Refuse(NetCode_S.HeroRebirthVerity, NoAccount);
            return;
        }
        GamePlayer p = s.Role.Player;
        if (p.Diamond < RebirthCost)
        {
            s.Refuse(NetCode_S.HeroRebirthVerity, ServerStatusCode.GLOBAL_WARN_CODE_ZHUAN_SHI_BU_ZU);
            return;
        }
        p.Diamond -= RebirthCost;
        p.Sex = sex;
        p.HeroIdx = sex == Hero.Sex.Man ? 10001 : 10002;
        p.RebirthFromUid = p.PlayerUid;
        p.BirthTime = Now;
        s.Send(new S2C_HeroRebirthVerity());
    }
}
