// Stand-in for the game server: battles (see Server.cs). A battle is fought at once from both
// sides' stats, in rounds of up to one action a side: the challenger (the player's role at its
// level, or for My_Auto_Fight the hero the request's Param names, or in the allies' scenes the
// ally, as ServerChild.cs makes it) acts first, then the defier (the
// hero the request names). A role acts with the spells it set, one a round in turn (BattleSpells):
// the slots of its spell bar, or the presets of the battle's kind (the godhood presets in a godhood
// battle, the race presets, first round's then later rounds', in the eight-player race); a slot
// holds a spell of its spell bag, idle (-1) or normal attack (-2), and an empty one is a normal
// attack in the first three slots and idle after, as the client reads them. An NPC or an ally makes
// a normal attack each round. An attack spell strikes: it takes attack * 2 less the physical
// defence, at least 1; any other spell is a pause. An NPC challenger acts under its own uid
// (BattleRecordStr.SideUid), not the player's 0. The battle ends when one side falls, or after
// MaxBattleRounds, when the side with the larger share of its life left wins (the challenger on a
// tie). The reply
// is the record and the role's career counts, which a battle of the player's own raises. In the
// arena (PvpActivity) the defier is the role's arena opponent (ServerActivity.cs): another role at
// its level, or an NPC hero; the challenge counts there before the reply. In the worm nest
// (NimbusWorm) the defier is the role's next worm and the challenge is paid for there
// (ServerCave.cs); godhood battles are fought there too and sent after the challenge's reply. The
// avatar's training step and points race opponent come from ServerAvatar.cs.
using System;
using System.Collections.Generic;
using System.IO;
using NetPacket;

public partial class GameServerStandIn
{
    public const int NoEnemy = 930060001;
    public const int MaxBattleRounds = 10;

    private static readonly object sConfigLock = new object();
    private int mNextBattleIdx;

    private bool HandleBattle(Session s, NetCode_S code, BinaryReader ios)
    {
        switch (code)
        {
            case NetCode_S.EnterPVE:
                EnterPVE(s, Read<C2S_EnterPVE>(ios));
                return true;
        }
        return false;
    }

    /// <summary>The config tables, loaded once where the game has not loaded them in this process.</summary>
    private static ConfigMgr Config
    {
        get
        {
            lock (sConfigLock)
            {
                if (Hero.HeroFetcher == null)
                {
                    ConfigMgr.Instance.Init();
                }
                return ConfigMgr.Instance;
            }
        }
    }

    private void EnterPVE(Session s, C2S_EnterPVE req)
    {
        if (s.Role == null)
        {
            s.Refuse(NetCode_S.EnterPVE, NoAccount);
            return;
        }
        ConfigMgr config = Config;
        GamePlayer p = s.Role.Player;
        Hero enemy = null;
        Role rival = null;
        if (req.SceneType == PVESceneType.PvpActivity)
        {
            int status = ArenaEnemy(s.Role, req.EnemyId, out enemy, out rival);
            if (status != 0)
            {
                s.Refuse(NetCode_S.EnterPVE, status);
                return;
            }
        }
        else if (req.SceneType == PVESceneType.RankWithPlayer)
        {
            int status = FairyMapEnemy(req.EnemyId, out enemy, out rival);
            if (status != 0)
            {
                s.Refuse(NetCode_S.EnterPVE, status);
                return;
            }
        }
        else if (req.SceneType == PVESceneType.NimbusWorm)
        {
            int status = WormEnemy(s.Role, out enemy);
            if (status != 0)
            {
                s.Refuse(NetCode_S.EnterPVE, status);
                return;
            }
        }
        else if (req.SceneType == PVESceneType.AvatarDevelop || req.SceneType == PVESceneType.AvatarRacePoint)
        {
            int status = req.SceneType == PVESceneType.AvatarDevelop ? AvatarDevelopEnemy(s.Role, out enemy) : AvatarPointEnemy(s.Role, out enemy);
            if (status != 0)
            {
                s.Refuse(NetCode_S.EnterPVE, status);
                return;
            }
        }
        else if (req.SceneType != PVESceneType.ChildTowerPVE && req.SceneType != PVESceneType.ChildWorldBoss)
        {
            enemy = config.GetHeroByCopy(req.EnemyId);
        }
        Hero fighter = req.MyBattleType == BattleType.My_Auto_Fight ? config.GetHeroByCopy(req.Param) : config.GetHeroByCopy(p.HeroIdx);
        if (req.SceneType == PVESceneType.ChildTowerPVE)
        {
            int status = TowerFighter(s.Role, out fighter, out enemy);
            if (status != 0)
            {
                s.Refuse(NetCode_S.EnterPVE, status);
                return;
            }
        }
        if (req.SceneType == PVESceneType.ChildWorldBoss)
        {
            int status = WorldBossFighter(s.Role, req.Param, out fighter, out enemy);
            if (status != 0)
            {
                s.Refuse(NetCode_S.EnterPVE, status);
                return;
            }
        }
        if (enemy == null || fighter == null)
        {
            s.Refuse(NetCode_S.EnterPVE, NoEnemy);
            return;
        }
        BattleRecordStr record = Battle(s.Role, req.MyBattleType, req.SceneType, fighter, enemy, rival);
        if (req.SceneType == PVESceneType.PvpActivity)
        {
            ArenaBattleEnd(s, record.Winner == 0);
        }
        else if (req.SceneType == PVESceneType.NimbusWorm)
        {
            WormBattleEnd(s, record.Winner == 0);
        }
        else if (req.SceneType == PVESceneType.AvatarDevelop)
        {
            AvatarDevelopBattleEnd(s, record.Winner == 0);
        }
        else if (req.SceneType == PVESceneType.AvatarRacePoint)
        {
            AvatarPointBattleEnd(s, record.Winner == 0);
        }
        else if (req.SceneType == PVESceneType.ChildTowerPVE)
        {
            TowerBattleEnd(s, record);
        }
        else if (req.SceneType == PVESceneType.ChildWorldBoss)
        {
            WorldBossBattleEnd(s, req.Param, record);
        }
        S2C_EnterPVE reply = new S2C_EnterPVE { Career = p.Career };
        reply.Records.Add(record);
        s.Send(reply);
    }

    /// <summary>
    /// Fights a battle of the role (or for My_Auto_Fight the fighter hero) against the enemy hero,
    /// the rival role's when it is one; a battle of the player's own counts in its career.
    /// </summary>
    private BattleRecordStr Battle(Role role, BattleType battleType, PVESceneType sceneType, Hero fighter, Hero enemy, Role rival)
    {
        GamePlayer p = role.Player;
        mNextBattleIdx = Math.Max(mNextBattleIdx + 1, (int)(Now / 1000));
        BattleRecordStr record = new BattleRecordStr();
        record.BattleIdx = mNextBattleIdx;
        record.MyBattleType = battleType;
        record.SceneType = sceneType;

        HeroDataMgr challenger;
        if (battleType == BattleType.My_Auto_Fight || AllyScene(sceneType))
        {
            challenger = new HeroDataMgr(fighter);
            record.ChallengerName = fighter.Name;
            record.ChallengerHeroType = AllyScene(sceneType) ? PVEHeroType.Child : PVEHeroType.Monster;
        }
        else
        {
            challenger = new HeroDataMgr(fighter, p.Level);
            record.ChallengerName = p.Name;
            record.ChallengerHeroType = PVEHeroType.Player;
            record.ChallengerHeadIconIdx = p.HeadIconIdx;
            record.ChallengerSect = p.MySect;
            record.ChallengerIsVip = p.VipTime > Now;
        }
        HeroDataMgr defier = rival == null ? new HeroDataMgr(enemy) : new HeroDataMgr(enemy, rival.Player.Level);
        record.ChallengerIdx = fighter.Idx;
        record.ChallengerMaxHp = record.ChallengerHp = challenger.GetHp();
        record.ChallengerHp = sceneType == PVESceneType.ChildTowerPVE ? TowerLife(role, record.ChallengerMaxHp) : record.ChallengerHp;
        record.ChallengerMaxMp = record.ChallengerMp = challenger.GetMp();
        record.DefierIdx = enemy.Idx;
        record.DefierName = enemy.Name;
        record.DefierHeroType = PVEHeroType.Monster;
        if (rival != null)
        {
            record.DefierName = rival.Player.Name;
            record.DefierHeroType = PVEHeroType.Player;
            record.DefierHeadIconIdx = rival.Player.HeadIconIdx;
            record.DefierSect = rival.Player.MySect;
            record.DefierIsVip = rival.Player.VipTime > Now;
        }
        record.DefierMaxHp = record.DefierHp = defier.GetHp();
        record.DefierMaxMp = record.DefierMp = defier.GetMp();
        bool ownHero = battleType == BattleType.My_Auto_Battle && fighter.Idx == p.HeroIdx;
        Fight(record, challenger, defier, ownHero ? BattleSpells(role, sceneType) : null, rival == null ? null : BattleSpells(rival, sceneType));

        if (battleType == BattleType.My_Auto_Battle)
        {
            CareerAccessor career = p.Career;
            career.BattleCount++;
            if (record.Winner == 0)
            {
                career.BattleWinCount++;
            }
            else if (sceneType == PVESceneType.DungeonMap)
            {
                career.PlotBattleLose++;
            }
            else if (sceneType == PVESceneType.Travel)
            {
                career.TravelBattleLose++;
            }
        }
        Log(string.Format("battle {0}: {1} against {2}, {3} won in {4} rounds", record.BattleIdx, record.ChallengerName, record.DefierName, record.Winner == 0 ? "challenger" : "defier", record.RoundList.Count));
        return record;
    }

    /// <summary>
    /// The spells a role fights with in a battle of the scene, one a round: its godhood presets in a
    /// godhood battle (fought from ServerCave.cs with no scene), its race presets in the eight-player
    /// race (the first round's six, then the later rounds'), else its spell bar; a kind's presets not
    /// saved are the spell bar's.
    /// </summary>
    private int[] BattleSpells(Role role, PVESceneType sceneType)
    {
        GamePlayer p = role.Player;
        List<int[]> slots = new List<int[]>();
        if (sceneType == PVESceneType.None && GetCave(role).PrepareSpells.Length > 0)
        {
            slots.Add(GetCave(role).PrepareSpells);
        }
        else if (sceneType == PVESceneType.RaceEight)
        {
            foreach (PrepareSpellType type in new[] { PrepareSpellType.PlayerStart, PrepareSpellType.PlayerNext })
            {
                int[] preset;
                slots.Add(GetRaceRole(role).Presets.TryGetValue(type, out preset) ? preset : p.SpellList);
            }
        }
        else
        {
            slots.Add(p.SpellList);
        }
        List<int> spells = new List<int>();
        List<Spell> bag = p.Hero.SpellList;
        foreach (int[] six in slots)
        {
            for (int i = 0; i < GamePlayer.SpellBarNum; i++)
            {
                int slot = i < six.Length ? six[i] : 0;
                spells.Add(slot > 0 && slot <= bag.Count ? bag[slot - 1].Idx
                    : slot == -1 || (slot != -2 && i > 2) ? GameConstUtils.id_idle_spell : GameConstUtils.id_normal_attack_spell);
            }
        }
        return spells.ToArray();
    }

    /// <summary>Sets a side of the record (0 the challenger, 1 the defier): its fighter's hero, name, kind, head icon and sect, at full life and mana.</summary>
    private static void SetSide(BattleRecordStr record, int side, HeroDataMgr fighter, string name, PVEHeroType type, int icon, Sect.SectType sect)
    {
        if (side == 0)
        {
            record.ChallengerIdx = fighter.MyHero.Idx;
            record.ChallengerName = name;
            record.ChallengerHeroType = type;
            record.ChallengerHeadIconIdx = icon;
            record.ChallengerSect = sect;
            record.ChallengerMaxHp = record.ChallengerHp = fighter.GetHp();
            record.ChallengerMaxMp = record.ChallengerMp = fighter.GetMp();
        }
        else
        {
            record.DefierIdx = fighter.MyHero.Idx;
            record.DefierName = name;
            record.DefierHeroType = type;
            record.DefierHeadIconIdx = icon;
            record.DefierSect = sect;
            record.DefierMaxHp = record.DefierHp = fighter.GetHp();
            record.DefierMaxMp = record.DefierMp = fighter.GetMp();
        }
    }

    /// <summary>
    /// Fights the rounds: each side acts with its spell of the round (spells in turn, the last six
    /// again once all are used; null for a normal attack each round).
    /// </summary>
    private static void Fight(BattleRecordStr record, HeroDataMgr challenger, HeroDataMgr defier, int[] challengerSpells = null, int[] defierSpells = null)
    {
        int[] hp = { record.ChallengerHp, record.DefierHp };
        int[] maxHp = { record.ChallengerMaxHp, record.DefierMaxHp };
        int[] strike = { Strike(challenger, defier), Strike(defier, challenger) };
        int[][] spells = { challengerSpells, defierSpells };
        for (int r = 0; r < MaxBattleRounds && hp[0] > 0 && hp[1] > 0; r++)
        {
            NetBattleRound round = new NetBattleRound();
            round.ActionList = new List<NetRoleAction>();
            for (int side = 0; side < 2 && hp[0] > 0 && hp[1] > 0; side++)
            {
                int[] own = spells[side];
                int spellIdx = own == null || own.Length == 0 ? GameConstUtils.id_normal_attack_spell
                    : own[r < own.Length ? r : own.Length - GamePlayer.SpellBarNum + r % GamePlayer.SpellBarNum];
                Spell spell = Config.GetSpellByCopy(spellIdx);
                PVEHeroType heroType = side == 0 ? record.ChallengerHeroType : record.DefierHeroType;
                round.ActionList.Add(new NetRoleAction { ActionRoleId = (byte)BattleRecordStr.SideUid(side, heroType), SkillId = spellIdx });
                if (spell != null && spell.Type == Spell.SpellTypeEnum.Atk)
                {
                    hp[1 - side] = Math.Max(0, hp[1 - side] - strike[side]);
                }
            }
            round.MyRoundOverHp = hp[0];
            round.EnemyRoundOverHp = hp[1];
            record.RoundList.Add(round);
        }
        if (hp[1] <= 0)
        {
            record.Winner = 0;
        }
        else if (hp[0] <= 0)
        {
            record.Winner = 1;
        }
        else
        {
            record.Winner = (long)hp[0] * maxHp[1] >= (long)hp[1] * maxHp[0] ? 0 : 1;
        }
    }

    private static int Strike(HeroDataMgr attacker, HeroDataMgr defender)
    {
        return Math.Max(1, attacker.GetAttack() * 2 - defender.GetDefPhysical());
    }
}
