/*
 * The client's one connection: to the passport host (ConnectPassport) or to the chosen game server
 * (SwitchServer). A frame is an int32 body length, an int16 net code, an int32 status code and the
 * body. A reader thread queues the frames, each with the engine time it was read at (ReplyReadAt
 * while it is dispatched); Update dispatches them on the frame loop. A status above
 * 1 goes to ServerStatusHandle instead of the handler. Snapshots and info pulls are applied to
 * PlayerPrefsBridge by MessageBridge before the registered handler runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

public class GameClient : MonoBehaviour
{
    public static GameClient Instance { get; private set; }
    public static AppModeType AppMode = AppModeType.Release;

    private class Frame
    {
        public short NetCode;
        public int StatusCode;
        public byte[] Body;
        public float ReadAt;
    }

    private readonly Dictionary<short, ServPacketHander> mHandlers = new Dictionary<short, ServPacketHander>();
    private readonly Queue<Frame> mFrames = new Queue<Frame>();
    private readonly Queue<Action> mConnectedCallbacks = new Queue<Action>();
    private readonly ServerStatusHandle mStatusHandle = new ServerStatusHandle();
    private TcpClient mTcp;
    private BinaryWriter mWriter;
    private string mHost;
    private int mPort;
    private bool mLost;

    /// <summary>The engine's real time (Time.realtimeSinceStartup) at which the reply now dispatched was read.</summary>
    public float ReplyReadAt { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    public void RegisterNetCodeHandler(NetCode_S code, ServPacketHander handler)
    {
        if (handler == null)
        {
            mHandlers.Remove((short)code);
        }
        else
        {
            mHandlers[(short)code] = handler;
        }
    }

    /// <summary>Connects to the passport host, then sends the packet, if any.</summary>
    public void ConnectPassport(IPacket packet, Action onConnected)
    {
        PassPortHostArea host = ServerInfo.PassportHost;
        Connect(host.Host, host.Port, packet, onConnected);
    }

    /// <summary>Connects to the current server area's gate, then sends the packet, if any.</summary>
    public void SwitchServer(IPacket packet, Action onConnected = null)
    {
        ServerArea server = ServerInfo.GetCurServer();
        Connect(server.GateServHost, server.GateServPort, packet, onConnected);
    }

    private void Connect(string host, int port, IPacket packet, Action onConnected)
    {
        if (mTcp == null || mLost || host != mHost || port != mPort)
        {
            Close();
            try
            {
                TcpClient tcp = new TcpClient();
                tcp.Connect(host, port);
                mTcp = tcp;
                mWriter = new BinaryWriter(tcp.GetStream());
                mHost = host;
                mPort = port;
                mLost = false;
                Thread reader = new Thread(() => ReadLoop(tcp));
                reader.IsBackground = true;
                reader.Start();
            }
            catch (SocketException e)
            {
                TDebug.LogErrorFormat("connect {0}:{1} failed: {2}", host, port, e.Message);
                UIRootMgr.Instance.IsLoading = false;
                UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("无法连接服务器，请稍后重试", Color.red);
                return;
            }
        }
        if (packet != null)
        {
            SendMessage(packet);
        }
        if (onConnected != null)
        {
            lock (mConnectedCallbacks)
            {
                mConnectedCallbacks.Enqueue(onConnected);
            }
        }
    }

    public void SendMessage(IPacket packet)
    {
        if (mTcp == null || mLost)
        {
            TDebug.LogErrorFormat("not connected, {0} not sent", (NetCode_S)packet.NetCode);
            UIRootMgr.Instance.IsLoading = false;
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk("与服务器的连接已断开", Color.red);
            return;
        }
        MemoryStream body = new MemoryStream();
        packet.WriteTo(new BinaryWriter(body));
        try
        {
            mWriter.Write((int)body.Length);
            mWriter.Write(packet.NetCode);
            mWriter.Write(packet.StatusCode);
            mWriter.Write(body.ToArray());
            mWriter.Flush();
        }
        catch (IOException e)
        {
            TDebug.LogErrorFormat("send {0} failed: {1}", (NetCode_S)packet.NetCode, e.Message);
            mLost = true;
        }
    }

    private void ReadLoop(TcpClient tcp)
    {
        try
        {
            BinaryReader reader = new BinaryReader(tcp.GetStream());
            while (true)
            {
                Frame frame = new Frame();
                int len = reader.ReadInt32();
                frame.NetCode = reader.ReadInt16();
                frame.StatusCode = reader.ReadInt32();
                frame.Body = reader.ReadBytes(len);
                frame.ReadAt = Time.realtimeSinceStartup;
                if (frame.Body.Length < len)
                {
                    break;
                }
                lock (mFrames)
                {
                    mFrames.Enqueue(frame);
                }
            }
        }
        catch (Exception e)
        {
            TDebug.LogFormat("connection closed: {0}", e.Message);
        }
        if (tcp == mTcp)
        {
            mLost = true;
        }
    }

    private void Update()
    {
        while (true)
        {
            Action callback;
            lock (mConnectedCallbacks)
            {
                if (mConnectedCallbacks.Count == 0)
                {
                    break;
                }
                callback = mConnectedCallbacks.Dequeue();
            }
            callback();
        }
        while (true)
        {
            Frame frame;
            lock (mFrames)
            {
                if (mFrames.Count == 0)
                {
                    break;
                }
                frame = mFrames.Dequeue();
            }
            Dispatch(frame);
        }
    }

    private void Dispatch(Frame frame)
    {
        if (mStatusHandle.Handle(frame.StatusCode))
        {
            return;
        }
        ReplyReadAt = frame.ReadAt;
        MessageBridge.Instance.ApplyToPrefs((NetCode_S)frame.NetCode, new BinaryReader(new MemoryStream(frame.Body)));
        ServPacketHander handler;
        if (mHandlers.TryGetValue(frame.NetCode, out handler))
        {
            handler(new BinaryReader(new MemoryStream(frame.Body)));
        }
        else
        {
            TDebug.LogFormat("no handler for {0}", (NetCode_S)frame.NetCode);
        }
    }

    private void Close()
    {
        if (mTcp != null)
        {
            mTcp.Close();
            mTcp = null;
            mWriter = null;
        }
    }

    /// <summary>Leaves the game: drops the connection, the player's data and a pending load, and goes back to login.</summary>
    public void LoginOutGame()
    {
        Close();
        UIRootMgr.Instance.IsLoading = false;
        lock (mFrames)
        {
            mFrames.Clear();
        }
        PlayerPrefsBridge.Instance.Clear();
        MainUIMgrContainer.StartUI.BackToStart();
        GameSDKBridge.Instance.OpenLoginWindow();
    }

    /// <summary>Full debug mode logs everything; the other modes keep the log quiet.</summary>
    public void SetAppMode()
    {
        Debug.unityLogger.logEnabled = AppMode == AppModeType.FullDebug;
    }

    private void OnApplicationQuit()
    {
        Close();
    }
}
