/*
 * Draws a walked map (DungeonMapData) in a map window: Init puts one node item a node under the
 * node root, named after its terrain and placed at its grid place; FreshByRoleXy moves the map so
 * that the centre place is in the middle and puts the role's point on the role's place.
 */
using System.Collections.Generic;
using UnityEngine;

public static class MapBaseCtrl
{
    /// <summary>The distance between two neighbouring nodes on the screen.</summary>
    public const float NodeSpace = 160f;

    /// <summary>
    /// Fills nodeItems with the map's nodes (their names, at their places); with showNodes every
    /// node shows at once, else each stays hidden until its window shows it. False when the map has
    /// no nodes.
    /// </summary>
    public static bool Init(bool showNodes, DungeonMapData mapData, int mapIdx, List<Window_DungeonMap.NodeItemObj> nodeItems, GameObject prefab, Transform root)
    {
        if (mapData == null || mapData.NodeCount == 0)
        {
            return false;
        }
        TAppUtility.Instance.AddViewInstantiate<Window_DungeonMap.NodeItemObj>(nodeItems, prefab, root, mapData.NodeCount, true);
        for (int i = 0; i < mapData.NodeCount; i++)
        {
            Window_DungeonMap.NodeItemObj item = nodeItems[i];
            item.NameText.text = mapData.GetNodeName(i);
            item.View.transform.localPosition = ToPosition(mapData.GetNodeXyByIndex(i));
            item.View.gameObject.SetActive(showNodes);
        }
        return true;
    }

    public static void FreshByRoleXy(XyCoordRef centerXy, XyCoordRef roleXy, DungeonMapData mapData, Transform mapRoot, Transform rolePoint)
    {
        if (centerXy != null)
        {
            mapRoot.localPosition = -ToPosition(centerXy);
        }
        if (roleXy != null)
        {
            rolePoint.localPosition = ToPosition(roleXy);
        }
    }

    private static Vector3 ToPosition(XyCoordRef xy)
    {
        return new Vector3(xy.m_X * NodeSpace, -xy.m_Y * NodeSpace, 0f);
    }
}
