/*
 * Walks the mind tree of one map (MindTreeMap): builds its nodes from the table's three lists
 * (kind, parent, '|'-separated parameters). The root nodes of kind map are the map's places, in
 * the order of its terrains (a sect map's buildings); under a place hang its NPCs (an npc node's
 * first parameter is the hero id), the interactions it offers (mod...) and what it sets (set...).
 */
using System;
using System.Collections.Generic;

public class MindTreeMapCtrl
{
    private MapData.MapType mMapType;
    private List<MindTreeNode> mPlaces = new List<MindTreeNode>();

    public MindTreeMapCtrl(MindTreeMap data, MapData.MapType mapType)
    {
        mMapType = mapType;
        if (data == null)
        {
            return;
        }
        int count = data.NodeType.Length;
        MindTreeNode[] nodes = new MindTreeNode[count];
        for (int i = 0; i < count; i++)
        {
            string param = i < data.NodeParam.Length ? data.NodeParam[i] : string.Empty;
            nodes[i] = new MindTreeNode(data.NodeType[i], param);
        }
        for (int i = 0; i < count; i++)
        {
            int parent = i < data.NodeParent.Length ? data.NodeParent[i] : -1;
            if (parent >= 0 && parent < count)
            {
                nodes[i].Parent = nodes[parent];
                nodes[parent].Children.Add(nodes[i]);
            }
            else if (nodes[i].Type == MindTreeNodeType.map)
            {
                mPlaces.Add(nodes[i]);
            }
        }
    }

    public MapData.MapType MapType { get { return mMapType; } }

    /// <summary>The place node at pos, or null.</summary>
    public MindTreeNode GetPos(int pos)
    {
        return pos >= 0 && pos < mPlaces.Count ? mPlaces[pos] : null;
    }

    /// <summary>The first node of the kind under the place at pos, or null.</summary>
    public MindTreeNode GetPosChild(int pos, MindTreeNodeType type)
    {
        MindTreeNode place = GetPos(pos);
        return place == null ? null : place.GetChild(type);
    }

    /// <summary>The NPCs at the place pos that can be shown (every one not dead), by hero id.</summary>
    public Dictionary<int, NpcStatus> GetCanShowNpcs(int pos)
    {
        Dictionary<int, NpcStatus> npcs = new Dictionary<int, NpcStatus>();
        MindTreeNode place = GetPos(pos);
        if (place == null)
        {
            return npcs;
        }
        foreach (MindTreeNode node in place.Children)
        {
            if (node.Type != MindTreeNodeType.npc)
            {
                continue;
            }
            NpcStatus status = node.Params.Length > 1 ? (NpcStatus)node.TryGetInt(1) : NpcStatus.Enable;
            if (status != NpcStatus.Dead && !npcs.ContainsKey(node.TryGetInt(0)))
            {
                npcs.Add(node.TryGetInt(0), status);
            }
        }
        return npcs;
    }

    /// <summary>The npc node of hero npcId at the place pos, or null.</summary>
    public MindTreeNode GetNpcNode(int pos, int npcId)
    {
        MindTreeNode place = GetPos(pos);
        if (place == null)
        {
            return null;
        }
        return place.Children.Find(n => n.Type == MindTreeNodeType.npc && n.TryGetInt(0) == npcId);
    }
}

/// <summary>
/// One node of a mind tree: its kind, its parameters and its child nodes.
/// </summary>
public class MindTreeNode
{
    public MindTreeNodeType Type;
    public string[] Params;
    public MindTreeNode Parent;
    public List<MindTreeNode> Children = new List<MindTreeNode>();

    public MindTreeNode(MindTreeNodeType type, string param)
    {
        Type = type;
        Params = string.IsNullOrEmpty(param) ? new string[0] : param.Split('|');
    }

    /// <summary>The first child of the kind, or null.</summary>
    public MindTreeNode GetChild(MindTreeNodeType type)
    {
        return Children.Find(n => n.Type == type);
    }

    /// <summary>The children of the broad kind, in order.</summary>
    public List<MindTreeNode> GetChild(MindTreeNodeBaseType baseType)
    {
        return Children.FindAll(n => n.Type.GetBaseType() == baseType);
    }

    /// <summary>The parameter at index as an int; 0 when it is missing or not a number.</summary>
    public int TryGetInt(int index)
    {
        int value;
        if (index >= 0 && index < Params.Length && int.TryParse(Params[index], out value))
        {
            return value;
        }
        return 0;
    }
}
