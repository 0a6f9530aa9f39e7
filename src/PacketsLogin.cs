/*
 * The packets of login and account: game-account and passport login, registration, binding, the
 * login queue, phone codes, password reset and account recovery.
 */
using System.Collections.Generic;
using System.IO;

namespace NetPacket
{
    public class C2S_Login : PacketBase
    {
        public string Account;
        public string Password;
        public override short NetCode { get { return (short)NetCode_S.Login; } }
        /// <summary>
        /// The layout is the account then the password, each written and read by NetUtils' UTF
        /// helpers in that same order; swapping the two calls on one side only would hand the
        /// password to the account field.
        /// </summary>
        public override void ReadFrom(BinaryReader ios) { Account = NetUtils.ReadUTF(ios); Password = NetUtils.ReadUTF(ios); }
        public override void WriteTo(BinaryWriter ios) { NetUtils.WriteUTF(ios, Account); NetUtils.WriteUTF(ios, Password); }
    }

    /// <summary>The roles of the account on this server; empty for a new account.</summary>
    public class S2C_Login : PacketBase
    {
        /// <summary>
        /// Starts as an empty array rather than null, so an unread packet can still be written and
        /// yields a count of zero.
        /// </summary>
        public NetMiniPlayer[] PlayerList = new NetMiniPlayer[0];
        public override short NetCode { get { return (short)NetCode_S.Login; } }

        public override void ReadFrom(BinaryReader ios)
        {
            // The role count is one byte, so a reply carries between 0 and 255 roles, and the
            // array is sized from it before each entry is filled.
            PlayerList = new NetMiniPlayer[ios.ReadByte()];
            for (int i = 0; i < PlayerList.Length; i++)
            {
                PlayerList[i] = new NetMiniPlayer();
                // Each entry is filled by NetMiniPlayer's own Serialize call on the reader, one
                // after another, so the stream position after one role is where the next begins.
                PlayerList[i].Serialize(ios);
            }
        }

        public override void WriteTo(BinaryWriter ios)
        {
            // The count is narrowed to a byte: 3 roles write 3, but 256 would write 0 while all
            // 256 entries still follow.
            ios.Write((byte)PlayerList.Length);
            foreach (NetMiniPlayer p in PlayerList)
            {
                ios.Write(p.Idx);
                NetUtils.WriteUTF(ios, p.Name);
                // SectId goes out as a single byte here, so only sect ids from 0 to 255 survive
                // the trip.
                ios.Write((byte)p.SectId);
                ios.Write(p.Level);
                ios.Write(p.BirthTime);
            }
        }
    }

    public class C2S_PassportLogin : PacketBase
    {
        public string Account;
        public string Password;
        public override short NetCode { get { return (short)NetCode_S.PassportLogin; } }
        /// <summary>
        /// Same two-string layout as C2S_Login; only the net code tells the receiver it is a
        /// passport login.
        /// </summary>
        public override void ReadFrom(BinaryReader ios) { Account = NetUtils.ReadUTF(ios); Password = NetUtils.ReadUTF(ios); }
        public override void WriteTo(BinaryWriter ios) { NetUtils.WriteUTF(ios, Account); NetUtils.WriteUTF(ios, Password); }
    }

    public class S2C_PassportLogin : PacketBase
    {
        public string Token;
        public long PassportId;
        public override short NetCode { get { return (short)NetCode_S.PassportLogin; } }
        /// <summary>
        /// The token string comes first and the passport id follows as a 64-bit integer, so a
        /// reader must consume the string before the id.
        /// </summary>
        public override void ReadFrom(BinaryReader ios) { Token = NetUtils.ReadUTF(ios); PassportId = ios.ReadInt64(); }
        public override void WriteTo(BinaryWriter ios) { NetUtils.WriteUTF(ios, Token); ios.Write(PassportId); }
    }

    /// <summary>A channel SDK's login, sent to the passport host; the reply is S2C_PassportLogin.</summary>
    public class C2S_LoginFromSDK : PacketBase
    {
        public string LoginChannel;
        public string SubChannel;
        public string ProductCode;
        public string ChannelUserId;
        public string ChannelId;
        public string AuthInfo;
        public override short NetCode { get { return (short)NetCode_S.LoginFromSDK; } }

        /// <summary>
        /// Six strings in a fixed order; WriteTo emits them in exactly this order, and any field
        /// added to one method must go in the same place in the other.
        /// </summary>
        public override void ReadFrom(BinaryReader ios)
        {
            LoginChannel = NetUtils.ReadUTF(ios);
            SubChannel = NetUtils.ReadUTF(ios);
            ProductCode = NetUtils.ReadUTF(ios);
            ChannelUserId = NetUtils.ReadUTF(ios);
            ChannelId = NetUtils.ReadUTF(ios);
            AuthInfo = NetUtils.ReadUTF(ios);
        }

        public override void WriteTo(BinaryWriter ios)
        {
            NetUtils.WriteUTF(ios, LoginChannel);
            NetUtils.WriteUTF(ios, SubChannel);
            NetUtils.WriteUTF(ios, ProductCode);
            NetUtils.WriteUTF(ios, ChannelUserId);
            NetUtils.WriteUTF(ios, ChannelId);
            NetUtils.WriteUTF(ios, AuthInfo);
        }
    }

    public class C2S_PassportVerity : PacketBase
    {
        public string Token;
        public override short NetCode { get { return (short)NetCode_S.PassportVerity; } }
        /// <summary>
        /// Just the token string; the reply, S2C_PassportVerity, answers with one boolean.
        /// </summary>
        public override void ReadFrom(BinaryReader ios) { Token = NetUtils.ReadUTF(ios); }
        public override void WriteTo(BinaryWriter ios) { NetUtils.WriteUTF(ios, Token); }
    }

    public class S2C_PassportVerity : PacketBase
    {
        public bool IsSuccess;
        public override short NetCode { get { return (short)NetCode_S.PassportVerity; } }
        public override void ReadFrom(BinaryReader ios) { IsSuccess = ios.ReadBoolean(); }
        public override void WriteTo(BinaryWriter ios) { ios.Write(IsSuccess); }
    }

    /// <summary>Enters a game server with a passport token.</summary>
    public class C2S_LoginFormPassport : PacketBase
    {
        public string Token;
        public override short NetCode { get { return (short)NetCode_S.LoginFormPassport; } }
        public override void ReadFrom(BinaryReader ios) { Token = NetUtils.ReadUTF(ios); }
        public override void WriteTo(BinaryWriter ios) { NetUtils.WriteUTF(ios, Token); }
    }

    /// <summary>The passport has no game account on this server yet: the client asks to bind one.</summary>
    public class S2C_LoginFormPassport : PacketBase
    {
        /// <summary>
        /// The packet has no fields of its own; its net code alone carries the meaning.
        /// </summary>
        public override short NetCode { get { return (short)NetCode_S.LoginFormPassport; } }
    }

    /// <summary>The login queue: how many players wait before this one.</summary>
    public class S2C_SnapshotLoginWait : PacketBase
    {
        public int WaitNum;
        public override short NetCode { get { return (short)NetCode_S.SnapshotLoginWait; } }
        /// <summary>
        /// The wait count is a 32-bit integer.
        /// </summary>
        public override void ReadFrom(BinaryReader ios) { WaitNum = ios.ReadInt32(); }
        public override void WriteTo(BinaryWriter ios) { ios.Write(WaitNum); }
    }

    public class C2S_RegisterPassport : PacketBase
    {
        public string Account;
        public string Password;
        public PlatformType Platform;
        public string Channel;
        public override short NetCode { get { return (short)NetCode_S.PassportRegister; } }

        public override void ReadFrom(BinaryReader ios)
        {
            Account = NetUtils.ReadUTF(ios);
            Password = NetUtils.ReadUTF(ios);
            // The platform enum travels as one byte, so its values must lie in 0 to 255 to be read
            // back as the same member.
            Platform = (PlatformType)ios.ReadByte();
            Channel = NetUtils.ReadUTF(ios);
        }

        public override void WriteTo(BinaryWriter ios)
        {
            NetUtils.WriteUTF(ios, Account);
            NetUtils.WriteUTF(ios, Password);
            ios.Write((byte)Platform);
            NetUtils.WriteUTF(ios, Channel);
        }
    }

    public class S2C_PassportRegister : PacketBase
    {
        public override short NetCode { get { return (short)NetCode_S.PassportRegister; } }
    }

    /// <summary>Binds the passport of the token to a game account, made if it does not exist yet.</summary>
    public class C2S_PassportBind : PacketBase
    {
        public string Account;
        public string Password;
        public string Token;
        public override short NetCode { get { return (short)NetCode_S.PassportBind; } }
        /// <summary>
        /// Account, password, then token, in that order on both sides.
        /// </summary>
        public override void ReadFrom(BinaryReader ios) { Account = NetUtils.ReadUTF(ios); Password = NetUtils.ReadUTF(ios); Token = NetUtils.ReadUTF(ios); }
        public override void WriteTo(BinaryWriter ios) { NetUtils.WriteUTF(ios, Account); NetUtils.WriteUTF(ios, Password); NetUtils.WriteUTF(ios, Token); }
    }

    public class S2C_PassportBind : PacketBase
    {
        public override short NetCode { get { return (short)NetCode_S.PassportBind; } }
    }

    /// <summary>Asks for a phone code; GetSmsCode for game accounts, SmsVerifyPassport for passports.</summary>
    public class C2S_SmsCode : PacketBase
    {
        /// <summary>
        /// NetCode returns this field, so one class serves both request codes; the field is never
        /// written to or read from the stream, so the sender must set it before sending and a
        /// received packet does not get it back.
        /// </summary>
        public NetCode_S Code;
        public SmsType Type;
        public string Account;
        public string Phone;
        public override short NetCode { get { return (short)Code; } }
        /// <summary>
        /// The layout is the SMS type as one byte, then the account and the phone.
        /// </summary>
        public override void ReadFrom(BinaryReader ios) { Type = (SmsType)ios.ReadByte(); Account = NetUtils.ReadUTF(ios); Phone = NetUtils.ReadUTF(ios); }
        public override void WriteTo(BinaryWriter ios) { ios.Write((byte)Type); NetUtils.WriteUTF(ios, Account); NetUtils.WriteUTF(ios, Phone); }
    }

    /// <summary>The order number of the code sent, which the later request names.</summary>
    public class S2C_GetSmsCode : PacketBase
    {
        /// <summary>
        /// A 32-bit number; C2S_ResetPassword, C2S_AccountForget and C2S_AccountBind each send it
        /// back with the code.
        /// </summary>
        public int SmsOrder;
        public override short NetCode { get { return (short)NetCode_S.GetSmsCode; } }
        public override void ReadFrom(BinaryReader ios) { SmsOrder = ios.ReadInt32(); }
        public override void WriteTo(BinaryWriter ios) { ios.Write(SmsOrder); }
    }

    /// <summary>
    /// Inherits the one-integer layout of S2C_GetSmsCode and changes only the net code, so both
    /// replies read the same way.
    /// </summary>
    public class S2C_SmsVerifyPassport : S2C_GetSmsCode
    {
        public override short NetCode { get { return (short)NetCode_S.SmsVerifyPassport; } }
    }

    /// <summary>Sets a new password with a phone code; ResetPasswd for game accounts, PassportResetPasswd for passports.</summary>
    public class C2S_ResetPassword : PacketBase
    {
        /// <summary>
        /// Defaults to the game-account code; set it to PassportResetPasswd for a passport. Like
        /// C2S_SmsCode's Code, it is not part of the stream.
        /// </summary>
        public NetCode_S Code = NetCode_S.ResetPasswd;
        public string Account;
        public string SmsCode;
        public int SmsOrder;
        public string Password;
        public override short NetCode { get { return (short)Code; } }

        /// <summary>
        /// The order is account, SMS code, SMS order number, then the new password; note that
        /// C2S_AccountBind puts the order number before the code instead.
        /// </summary>
        public override void ReadFrom(BinaryReader ios)
        {
            Account = NetUtils.ReadUTF(ios);
            SmsCode = NetUtils.ReadUTF(ios);
            SmsOrder = ios.ReadInt32();
            Password = NetUtils.ReadUTF(ios);
        }

        public override void WriteTo(BinaryWriter ios)
        {
            NetUtils.WriteUTF(ios, Account);
            NetUtils.WriteUTF(ios, SmsCode);
            ios.Write(SmsOrder);
            NetUtils.WriteUTF(ios, Password);
        }
    }

    /// <summary>
    /// Both reset replies are bare codes with no fields of their own, one for each request code
    /// C2S_ResetPassword can carry.
    /// </summary>
    public class S2C_ResetPassword : PacketBase
    {
        public override short NetCode { get { return (short)NetCode_S.ResetPasswd; } }
    }

    public class S2C_PassportResetPasswd : PacketBase
    {
        public override short NetCode { get { return (short)NetCode_S.PassportResetPasswd; } }
    }

    /// <summary>Finds the accounts of a phone with its code; AccountForget or PassportForget.</summary>
    public class C2S_AccountForget : PacketBase
    {
        /// <summary>
        /// Defaults to AccountForget; PassportForget is the other code this request can carry, and
        /// the field is not serialized.
        /// </summary>
        public NetCode_S Code = NetCode_S.AccountForget;
        public string Phone;
        public string SmsCode;
        public int SmsOrder;
        public override short NetCode { get { return (short)Code; } }
        /// <summary>
        /// The layout is the phone, the SMS code, then the order number as a 32-bit integer.
        /// </summary>
        public override void ReadFrom(BinaryReader ios) { Phone = NetUtils.ReadUTF(ios); SmsCode = NetUtils.ReadUTF(ios); SmsOrder = ios.ReadInt32(); }
        public override void WriteTo(BinaryWriter ios) { NetUtils.WriteUTF(ios, Phone); NetUtils.WriteUTF(ios, SmsCode); ios.Write(SmsOrder); }
    }

    public class S2C_AccountForget : PacketBase
    {
        public List<string> AccountList = new List<string>();
        public override short NetCode { get { return (short)NetCode_S.AccountForget; } }

        public override void ReadFrom(BinaryReader ios)
        {
            // The list is rebuilt on each read, so reading into a reused packet replaces the old
            // accounts instead of adding to them.
            AccountList = new List<string>();
            // The account count is one byte, so at most 255 names follow, each as a UTF string.
            int num = ios.ReadByte();
            for (int i = 0; i < num; i++)
            {
                AccountList.Add(NetUtils.ReadUTF(ios));
            }
        }

        public override void WriteTo(BinaryWriter ios)
        {
            // The count is narrowed to a byte, so a list longer than 255 writes a wrong count
            // while every name is still written.
            ios.Write((byte)AccountList.Count);
            foreach (string account in AccountList)
            {
                NetUtils.WriteUTF(ios, account);
            }
        }
    }

    /// <summary>The passport is sent to the phone; nothing comes back in the reply.</summary>
    public class S2C_PassportForget : PacketBase
    {
        /// <summary>
        /// The reply has no fields of its own, so the client learns only that the request went
        /// through.
        /// </summary>
        public override short NetCode { get { return (short)NetCode_S.PassportForget; } }
    }

    /// <summary>Binds a phone to the passport with its code.</summary>
    public class C2S_AccountBind : PacketBase
    {
        public string Account;
        public int SmsOrder;
        public string SmsCode;
        public string Phone;
        public override short NetCode { get { return (short)NetCode_S.AccountBind; } }
        /// <summary>
        /// The order here is account, then the SMS order number, then the code, then the phone;
        /// this differs from C2S_ResetPassword, so the layouts must not be copied between the two.
        /// </summary>
        public override void ReadFrom(BinaryReader ios) { Account = NetUtils.ReadUTF(ios); SmsOrder = ios.ReadInt32(); SmsCode = NetUtils.ReadUTF(ios); Phone = NetUtils.ReadUTF(ios); }
        public override void WriteTo(BinaryWriter ios) { NetUtils.WriteUTF(ios, Account); ios.Write(SmsOrder); NetUtils.WriteUTF(ios, SmsCode); NetUtils.WriteUTF(ios, Phone); }
    }

    /// <summary>The jade the binding gives.</summary>
    public class S2C_AccountBind : PacketBase
    {
        public int addDiamond;
        public override short NetCode { get { return (short)NetCode_S.AccountBind; } }
        /// <summary>
        /// The jade amount is a 32-bit integer.
        /// </summary>
        public override void ReadFrom(BinaryReader ios) { addDiamond = ios.ReadInt32(); }
        public override void WriteTo(BinaryWriter ios) { ios.Write(addDiamond); }
    }
}
