/*
 * Plain record of one login host: its index, host name and port.
 */
using UnityEngine;

public class PassPortHostArea {

	public int Idx;
	public int Port;
	public string Host;

	public PassPortHostArea() 
	{
		
	}
}
