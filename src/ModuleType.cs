/// <summary>
/// Byte codes for the game modules, counted from 0 in declaration order; Max, at 15, comes after
/// the last module and equals the module count.
/// </summary>
public enum ModuleType : byte
{
	module_travel = 0,  //游历
	module_inventory, //背包
	module_cave,//洞府
	module_sect,//宗门
	module_make_drug,//蚕
	module_make_equip,//炼器
	module_make_mine,//敛灵
	module_make_herb,//采药
	module_rank,//天道榜
	module_shop,//杂货铺
	module_market,//集市
	module_activity,//活动
	module_prestige_task,//历练
	module_tower,//通天塔
	module_activity_pvp,//PVP活动

	Max,
};
