/*
 * Reads one battle round: both sides' HP at the round's end, then a byte count and that many
 * actions, each read by NetRoleAction.
 */
using System.Collections.Generic;
using System.IO;

public class NetBattleRound
{
    public int MyRoundOverHp;

    public int EnemyRoundOverHp;

    public List<NetRoleAction> ActionList;

    public NetBattleRound()
    {
    }

    public void Serialize(BinaryReader ios)
    {
        this.MyRoundOverHp = ios.ReadInt32();
        this.EnemyRoundOverHp = ios.ReadInt32();
        this.ActionList = new List<NetRoleAction>();
        // The count is one unsigned byte, so a round holds at most 255 actions; each call replaces
        // ActionList.
        byte b = ios.ReadByte();
        for (int i = 0; i < (int)b; i++)
        {
            NetRoleAction netRoleAction = new NetRoleAction();
            netRoleAction.Serialize(ios);
            this.ActionList.Add(netRoleAction);
        }
    }
}
