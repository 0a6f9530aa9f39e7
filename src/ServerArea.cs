/*
 * Describes one server entry with its gate host and port. GetEnterStatus casts the raw Status int
 * to ServerAreaInfo.EnterStatus without any range check.
 */
using UnityEngine;

public class ServerArea {

    public string ServerId;

	public int Idx;
	public string Name;
	public string Desc;
	public int Status;
    public string GateServHost;
    public int GateServPort;

	public ServerArea()
	{
	}

    public ServerAreaInfo.EnterStatus GetEnterStatus()
    {
        return (ServerAreaInfo.EnterStatus)Status;
    }
}
