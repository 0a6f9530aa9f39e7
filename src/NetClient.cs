/*
 * Callback signatures for socket close, connect and incoming packets, which arrive as a
 * BinaryReader.
 */
using UnityEngine;
using System.Net.Sockets;
using System.IO;

public delegate void OnClosed(bool showTips);
public delegate void OnConnect(); //连接通知
public delegate void OnConnected();


public delegate void ServPacketHander(BinaryReader ios);
