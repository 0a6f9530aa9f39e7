/*
 * The game's tunable constants, one static member each, filled at start by Init from the GameConst
 * table: the row whose Name is the member's name gives its value, parsed by the member's type (an
 * int, a comma-separated int list, or a 0/1 flag). A member with no row keeps the value written
 * here: 0, false or an empty list, unless a comment says otherwise.
 */
using System;
using System.Reflection;

public static class GameConstUtils
{
    // 编号: ids of rows in other tables
    public static int id_avatar_develop_origin;
    public static int id_first_charge_reward;
    public static int id_idle_spell;
    public static int id_nimbus_worm_san_shi;
    public static int id_normal_attack_spell;
    public static int id_race_champion_title;
    public static int id_race_sect_first_title;
    public static int id_sect_race_default_hero;

    // 上限: caps and counts (an int[] when the cap differs by stage)
    public static int max_assem_rune;
    public static int max_auxskill_level;
    public static int[] max_avatar_race_group_together_round = new int[0];
    public static int max_battle_save_count;
    public static int max_battle_skip_time;
    public static int max_battle_skip_time_vip;
    public static int max_challenge_god_num;
    public static int max_child_tower_index;
    public static int max_equip_inventory;
    public static int max_godhood_level;
    public static int max_godhood_level_open;
    public static int max_gold;
    public static int[] max_item_inventory = new int[0];   // by ItemInventoryType
    public static int max_level;
    public static int max_nimbus_level;
    public static int max_partner_score;
    public static int max_play_ads_num;
    public static int max_potential;
    public static int max_prestige_task_free_fresh;
    public static int max_prestige_task_free_fresh_vip;
    public static int max_prestige_task_num;
    public static int max_prestige_task_num_vip;
    public static int max_prop_level;
    public static int max_pvp_challenge_num;
    public static int max_pvp_fresh_cost;
    public static int max_pvp_reward_win_num;
    public static int max_recover_visit_num;
    public static int max_round_avatar_eight;
    public static int max_sect_race_challenge_cost_buy;
    public static int max_sect_race_challenge_num;
    public static int max_soulbody_num;
    public static int max_tower_fail_num;
    public static int max_tower_fail_num_vip;
    public static int max_zazen_time;

    // 功能开放等级: the hero level at which each module opens
    public static int module_buyexp;
    public static int module_compensate;
    public static int module_fairy_map;
    public static int module_format;
    public static int module_godhood;
    public static int module_make_drug;
    public static int module_make_equip;
    public static int module_make_herb;
    public static int module_make_mine;
    public static int module_partner;
    public static int module_prestige_task;
    public static int module_pvp_res_map;
    public static int module_sect;

    // 数值: costs, rewards and counts
    public static int num_battle_up_speed;
    public static int num_breakout_guess_cost;
    public static int num_breakout_guess_reward;
    public static int num_breakout_race_daily_battle;
    public static int num_challenge_max_avatar_race_point;
    public static int num_child_prom_start;
    public static int num_child_tower_pvp_num;
    public static int num_default_score_visit;
    public static int num_diamond_challenge_god;
    public static int num_diamond_child_obtain_spell_cost;
    public static int num_diamond_child_travel_cost;
    public static int num_diamond_discard_child_spell_cost;
    public static int num_eight_guess_cost;
    public static int num_eight_guess_reward;
    public static int num_eight_race_daily_battle;
    public static int num_free_child_obtain_spell;
    public static int num_max_avatar_develop;
    public static int num_max_avatar_develop_vip;
    public static int num_min_score_visit;
    public static int num_nimbus_challenge_cost;
    public static int num_offset_compensate;
    public static int num_point_challenge_win;
    public static int num_pvp_res_map_enter;
    public static int num_pvp_res_map_fail_cost;
    public static int num_pvp_res_map_start_point;
    public static int num_res_map_action;
    public static int num_res_map_enter;
    public static int num_sect;
    public static int num_soul_body_discard_cost;
    public static int num_time_child_travel_cost;
    // A divisor in the visit recovery count, so it must not be 0 without a row: one visit an hour (ms).
    public static int num_visit_recover_time = 3600000;

    // 时间: durations and times of day, in ms
    public static int time_ads_min_duration;
    public static int time_breakout_race_battle_start;
    public static int time_child_travel_can_finish;
    public static int time_pvp_res_map_end;
    // -1 (no row) means the sacred-land contest never opens this week.
    public static int time_pvp_res_map_start = -1;
    // Negative (no row) means rebirth is not open; otherwise the cooldown in ms.
    public static int time_rebirth_cool = -1;
    public static int time_rule_pos_unlock;
    public static int time_spell_learn;
    public static int time_spell_learn_vip;

    // 列表: values by index (the nth purchase, rank band, level band...)
    public static int[] array_child_tower_pvp_num_diamond = new int[0];
    public static int[] array_child_tower_reward_id = new int[0];
    public static int[] array_child_tower_reward_range = new int[0];
    public static int[] array_diamond_child_develop_cost = new int[0];
    public static int[] array_exchange_gold = new int[0];
    public static int[] array_potential_child_develop_cost = new int[0];
    public static int[] array_pvp_res_map_monster = new int[0];
    public static int[] array_res_map_action_cost = new int[0];
    public static int[] array_sect_race_active_hour_time = new int[0];
    public static int[] array_sect_race_challenge_cost = new int[0];
    public static int[] arry_avatar_race_reward = new int[0];
    public static int[] arry_level_distribute = new int[0];
    public static int[] arry_level_soul_proficiency = new int[0];
    public static int[] arry_max_soul_proficiency = new int[0];

    // 其他
    public static int ads_poly_pct;
    public static int advert_play_flag;
    public static bool passport_find_account;

    /// <summary>
    /// Reads every public static member from the GameConst table through GameConst.GameConstFetcher.
    /// A value that does not parse is logged and the member keeps its value.
    /// </summary>
    public static void Init()
    {
        IGameConstFetcher fetcher = GameConst.GameConstFetcher;
        if (fetcher == null)
        {
            TDebug.LogError("GameConstUtils.Init: GameConst表未加载");
            return;
        }
        FieldInfo[] fields = typeof(GameConstUtils).GetFields(BindingFlags.Public | BindingFlags.Static);
        for (int i = 0; i < fields.Length; i++)
        {
            FieldInfo field = fields[i];
            GameConst row = fetcher.GetGameConstNoCopy(field.Name);
            if (row == null)
            {
                continue;
            }
            try
            {
                if (field.FieldType == typeof(int))
                {
                    field.SetValue(null, ParseInt(row.Value));
                }
                else if (field.FieldType == typeof(int[]))
                {
                    field.SetValue(null, ParseIntArray(row.Value));
                }
                else if (field.FieldType == typeof(bool))
                {
                    field.SetValue(null, ParseInt(row.Value) != 0);
                }
            }
            catch (Exception)
            {
                TDebug.LogErrorFormat("GameConst配置错误:{0}={1}", field.Name, row.Value);
            }
        }
    }

    private static int ParseInt(string value)
    {
        return int.Parse(value.Trim(), System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// "3,5,8" gives {3, 5, 8}; an empty text gives an empty list.
    /// </summary>
    private static int[] ParseIntArray(string value)
    {
        string[] parts = value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        int[] result = new int[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            result[i] = ParseInt(parts[i]);
        }
        return result;
    }
}
