/*
 * The kinds of node in a mind tree (the story and interaction tree of a map, see MindTreeMap):
 * conditions, the objects a map holds (the map itself, NPCs), the interactions an object offers
 * (mod...), what the player gets (get...) and what a node sets (set...). The table stores a kind as
 * its number, so new kinds go at the end.
 */
public enum MindTreeNodeType
{
    condition,

    // 对象
    map,
    npc,

    // 交互
    modResMap,
    modPVPResMap,
    modSpellLearn,
    modTalk,
    modFight,
    modBattle,
    modSearch,
    modShop,
    modObtain,
    modTeach,
    modEnter,
    modLeave,

    // 获得
    getLevel,
    getItem,
    getSpell,
    getSect,
    getAtt,
    getRandom,
    getEvent,

    // 设置
    setPlace,
    setResMap,
    setPVPResMap,
    setSpellLearn,
    setNPC,
    setDesc,
    setItem,
    setEvent,
    setEnd,
    setEnter,
    setMsg,
    setBattle,
    setTalk,

    // 进入时访问其他宗门
    visitOtherSect,
}
