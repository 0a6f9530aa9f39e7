/// <summary>
/// Returns the limit for a VipAddition from GameConstUtils, choosing the _vip constant when isVip
/// is true; for example, MAX_TOWER_FAIL_NUM reads max_tower_fail_num_vip or max_tower_fail_num. Any
/// value without a case, including new enum members, returns 0, so each new member needs its pair
/// added here.
/// </summary>
public static class VipAdditionExt
{
    public static int getValueByVip(this VipAddition ty, bool isVip)
    {
        switch (ty)
        {
            case VipAddition.MAX_PRESTIGE_TASK_NUM:
                return isVip ? GameConstUtils.max_prestige_task_num_vip : GameConstUtils.max_prestige_task_num;
            case VipAddition.MAX_PRESTIGE_TASK_FREE_FRESH:
                return isVip ? GameConstUtils.max_prestige_task_free_fresh_vip : GameConstUtils.max_prestige_task_free_fresh;
            case VipAddition.MAX_TOWER_FAIL_NUM:
                return isVip ? GameConstUtils.max_tower_fail_num_vip : GameConstUtils.max_tower_fail_num;
            case VipAddition.TIME_SPELL_LEARN:
                return isVip ? GameConstUtils.time_spell_learn_vip : GameConstUtils.time_spell_learn;
            case VipAddition.MAX_TRAIN_AVATAR_NUM:
                return isVip ? GameConstUtils.num_max_avatar_develop_vip : GameConstUtils.num_max_avatar_develop;
            default:
                return 0;
        }
    }
}
