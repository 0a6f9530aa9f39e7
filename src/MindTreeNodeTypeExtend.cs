/*
 * Sorts each fine-grained story-tree node kind into one of a few broad categories, so callers can
 * branch on node.GetBaseType() instead of on every single kind. The mapping is a single switch in
 * which stacked case labels share one return value.
 */
using System;

public static class MindTreeNodeTypeExtend
{
    public static MindTreeNodeBaseType GetBaseType(this MindTreeNodeType ty)
    {
        switch (ty)
        {
            // The default branch below returns the same category, so condition nodes would map to
            // Condition even without this label.
            case MindTreeNodeType.condition:
                return MindTreeNodeBaseType.Condition;

            // 交互mod
            case MindTreeNodeType.modResMap:
            case MindTreeNodeType.modPVPResMap:
            case MindTreeNodeType.modSpellLearn:

            case MindTreeNodeType.modTalk:
            case MindTreeNodeType.modFight:
            case MindTreeNodeType.modBattle:
            case MindTreeNodeType.modSearch:
            case MindTreeNodeType.modShop:
            case MindTreeNodeType.modObtain:
            case MindTreeNodeType.modTeach:
                return MindTreeNodeBaseType.InteractMod;

            // 对象
            case MindTreeNodeType.map:
            case MindTreeNodeType.npc:
                return MindTreeNodeBaseType.Object;

            // 进入地图/离开mod
            case MindTreeNodeType.modEnter:
            case MindTreeNodeType.modLeave:
                return MindTreeNodeBaseType.EnterOrLevelMod;

            // 获得
            case MindTreeNodeType.getLevel:
            case MindTreeNodeType.getItem:
            case MindTreeNodeType.getSpell:
            case MindTreeNodeType.getSect:
            case MindTreeNodeType.getAtt:
            case MindTreeNodeType.getRandom:
            case MindTreeNodeType.getEvent:
                return MindTreeNodeBaseType.Get;

            // 设置
            case MindTreeNodeType.setPlace:
            case MindTreeNodeType.setResMap:
            case MindTreeNodeType.setPVPResMap:
            case MindTreeNodeType.setSpellLearn:
            case MindTreeNodeType.setNPC:
            case MindTreeNodeType.setDesc:
            case MindTreeNodeType.setItem:
            case MindTreeNodeType.setEvent:
            case MindTreeNodeType.setEnd:
            case MindTreeNodeType.setEnter:
            case MindTreeNodeType.setMsg:
                return MindTreeNodeBaseType.Set;

            // 设置加条件
            case MindTreeNodeType.setBattle:
            case MindTreeNodeType.setTalk:
                return MindTreeNodeBaseType.SetWithCondition;

            // Any kind with no case here is reported as a condition node, including one added to
            // the enum later. A new kind must be added to the right group to land anywhere else.
            default:
                return MindTreeNodeBaseType.Condition;
        }
    }
}
