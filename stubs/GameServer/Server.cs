// Stand-in for the game's passport and game servers, on 127.0.0.1 only. It speaks the client's
// framing (int32 body length, int16 net code, int32 status, body) with the client's own packet
// classes, keeps accounts, passports, phone codes and roles in memory, and answers each request
// with the reply the client expects, computed from the request and that state; a refused request
// gets a status code instead, and so does a request whose handler failed (the fault is logged).
// Phone codes are "sent" by writing them to the log. No game rules beyond what lets the client run.
// Unknown codes are logged, not answered.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using NetPacket;

public partial class GameServerStandIn : IDisposable
{
    public const int WrongPassword = 930030001;
    public const int NoAccount = 930030002;
    public const int AccountTaken = 930030003;
    public const int WrongSmsCode = 930030004;
    public const int TokenExpired = 930030007;
    public const int NameTaken = 930040001;
    public const int NameIllegal = 930040002;
    public const int NameTooLong = 930040003;
    public const int ServerFault = 930000001;

    private readonly TcpListener mListener;
    private readonly object mLock = new object();
    private readonly Action<string> mLog;
    private bool mStopped;

    /// <summary>How many players wait before each passport login (the login queue); one leaves each second of the game's clock.</summary>
    public int QueueLength;

    public int Port { get { return ((IPEndPoint)mListener.LocalEndpoint).Port; } }

    public GameServerStandIn(int port, Action<string> log = null)
    {
        mLog = log ?? (s => Console.Error.WriteLine("[server] " + s));
        mListener = new TcpListener(IPAddress.Loopback, port);
        mListener.Start();
        Thread accept = new Thread(AcceptLoop) { IsBackground = true };
        accept.Start();
    }

    public void Log(string text)
    {
        mLog(text);
    }

    private void AcceptLoop()
    {
        while (!mStopped)
        {
            TcpClient tcp;
            try
            {
                tcp = mListener.AcceptTcpClient();
            }
            catch (Exception)
            {
                return;
            }
            Session session = new Session(this, tcp);
            Thread t = new Thread(session.Run) { IsBackground = true };
            t.Start();
        }
    }

    public void Dispose()
    {
        mStopped = true;
        mListener.Stop();
    }

    /// <summary>One client's connection: what it logged in as, and its writer.</summary>
    public class Session
    {
        private readonly GameServerStandIn mServer;
        private readonly TcpClient mTcp;
        private readonly BinaryWriter mWriter;
        public Account Account;
        public Passport Passport;
        public Role Role;
        public volatile bool Closed;

        public Session(GameServerStandIn server, TcpClient tcp)
        {
            mServer = server;
            mTcp = tcp;
            tcp.NoDelay = true; // a reply leaves at once, its frame not held back in small writes
            mWriter = new BinaryWriter(tcp.GetStream());
        }

        public void Run()
        {
            try
            {
                BinaryReader reader = new BinaryReader(mTcp.GetStream());
                while (true)
                {
                    int len = reader.ReadInt32();
                    NetCode_S code = (NetCode_S)reader.ReadInt16();
                    reader.ReadInt32();
                    byte[] body = reader.ReadBytes(len);
                    mServer.Handle(this, code, new BinaryReader(new MemoryStream(body)));
                }
            }
            catch (EndOfStreamException)
            {
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            mTcp.Close();
            Closed = true;
        }

        public void Send(IPacket packet)
        {
            MemoryStream body = new MemoryStream();
            packet.WriteTo(new BinaryWriter(body));
            lock (mWriter)
            {
                mWriter.Write((int)body.Length);
                mWriter.Write(packet.NetCode);
                mWriter.Write(packet.StatusCode);
                mWriter.Write(body.ToArray());
                mWriter.Flush();
            }
        }

        /// <summary>Refuses a request: a reply of its code with the status and no body.</summary>
        public void Refuse(NetCode_S code, int status)
        {
            lock (mWriter)
            {
                mWriter.Write(0);
                mWriter.Write((short)code);
                mWriter.Write(status);
                mWriter.Flush();
            }
        }
    }

    private static T Read<T>(BinaryReader ios) where T : IPacket, new()
    {
        T packet = new T();
        packet.ReadFrom(ios);
        return packet;
    }

    private void Handle(Session s, NetCode_S code, BinaryReader ios)
    {
        lock (mLock)
        {
            try
            {
                if (s.Role != null)
                {
                    PayTravel(s);
                }
                AdvanceRace();
                if (!HandleLogin(s, code, ios) && !HandleRole(s, code, ios) && !HandleBattle(s, code, ios) && !HandleActivity(s, code, ios) && !HandleCave(s, code, ios) && !HandleStore(s, code, ios) && !HandleSect(s, code, ios) && !HandleWorld(s, code, ios) && !HandleAvatar(s, code, ios) && !HandleRace(s, code, ios) && !HandleSoul(s, code, ios) && !HandleChild(s, code, ios) && !HandleResMap(s, code, ios) && !HandleFormation(s, code, ios) && !HandlePets(s, code, ios) && !HandleFestival(s, code, ios))
                {
                    Log("no answer for " + code);
                }
            }
            catch (Exception e)
            {
                Log("fault in " + code + ": " + e);
                s.Refuse(code, ServerFault);
            }
        }
    }
}
