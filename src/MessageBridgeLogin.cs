/*
 * MessageBridge's requests and replies of login, account and role.
 */
using System.IO;
using NetPacket;

public partial class MessageBridge
{
    /// <summary>
    /// Builds the account-and-password login request. The password is sent as the Estring it is
    /// given. S2C_Login only reads and returns the reply and changes no local data.
    /// </summary>
    public IPacket C2S_Login(string account, Estring password)
    {
        return new C2S_Login { Account = account, Password = password };
    }

    public S2C_Login S2C_Login(BinaryReader ios)
    {
        return Read<S2C_Login>(ios);
    }

    public IPacket C2S_PassportLogin(string account, Estring password)
    {
        return new C2S_PassportLogin { Account = account, Password = password };
    }

    public S2C_PassportLogin S2C_PassportLogin(BinaryReader ios)
    {
        return Read<S2C_PassportLogin>(ios);
    }

    /// <summary>
    /// All six parameters are strings, so a call that swaps two of them still compiles. Each value
    /// goes into the field of the same name, and AuthInfo is passed through unchanged.
    /// </summary>
    public IPacket C2S_LoginFromSDK(string loginChannel, string subChannel, string productCode, string channelUserId, string channelId, string authInfo)
    {
        return new C2S_LoginFromSDK
        {
            LoginChannel = loginChannel,
            SubChannel = subChannel,
            ProductCode = productCode,
            ChannelUserId = channelUserId,
            ChannelId = channelId,
            AuthInfo = authInfo,
        };
    }

    public IPacket C2S_PassportVerity(string token)
    {
        return new C2S_PassportVerity { Token = token };
    }

    public S2C_PassportVerity S2C_PassportVerity(BinaryReader ios)
    {
        return Read<S2C_PassportVerity>(ios);
    }

    /// <summary>
    /// Sends only the passport token, as C2S_PassportVerity does, but as its own request type with
    /// its own reply reader, S2C_LoginFormPassport.
    /// </summary>
    public IPacket C2S_LoginFormPassport(string token)
    {
        return new C2S_LoginFormPassport { Token = token };
    }

    public S2C_LoginFormPassport S2C_LoginFormPassport(BinaryReader ios)
    {
        return Read<S2C_LoginFormPassport>(ios);
    }

    /// <summary>
    /// There is no request builder for this reply in this file. The reader only reads the wait
    /// snapshot and returns it, touching no local data.
    /// </summary>
    public S2C_SnapshotLoginWait S2C_SnapshotLoginWait(BinaryReader ios)
    {
        return Read<S2C_SnapshotLoginWait>(ios);
    }

    public IPacket C2S_RegisterPassport(string account, Estring password, PlatformType platform, string channel)
    {
        return new C2S_RegisterPassport { Account = account, Password = password, Platform = platform, Channel = channel };
    }

    /// <summary>
    /// The method name says RegisterPassport, but the reply type it reads is S2C_PassportRegister.
    /// </summary>
    public S2C_PassportRegister S2C_RegisterPassport(BinaryReader ios)
    {
        return Read<S2C_PassportRegister>(ios);
    }

    public IPacket C2S_PassportBind(string account, Estring password, string passportToken)
    {
        return new C2S_PassportBind { Account = account, Password = password, Token = passportToken };
    }

    public S2C_PassportBind S2C_PassportBind(BinaryReader ios)
    {
        return Read<S2C_PassportBind>(ios);
    }

    public IPacket C2S_GetSmsCode(SmsType type, string account, string phone)
    {
        // C2S_SmsCode is also built by C2S_SmsVerifyPassport, and Code alone tells the two
        // requests apart: GetSmsCode here, SmsVerifyPassport there.
        return new C2S_SmsCode { Code = NetCode_S.GetSmsCode, Type = type, Account = account, Phone = phone };
    }

    public S2C_GetSmsCode S2C_GetSmsCode(BinaryReader ios)
    {
        return Read<S2C_GetSmsCode>(ios);
    }

    public IPacket C2S_SmsVerifyPassport(SmsType type, string account, string phone)
    {
        return new C2S_SmsCode { Code = NetCode_S.SmsVerifyPassport, Type = type, Account = account, Phone = phone };
    }

    public S2C_SmsVerifyPassport S2C_SmsVerifyPassport(BinaryReader ios)
    {
        return Read<S2C_SmsVerifyPassport>(ios);
    }

    public IPacket C2S_ResetPassword(string account, string code, int smsOrder, string password)
    {
        // code is the SMS code and is sent as SmsCode; smsOrder goes with it.
        // C2S_PassportResetPasswd builds the same packet type with Code set to PassportResetPasswd
        // instead of ResetPasswd.
        return new C2S_ResetPassword { Code = NetCode_S.ResetPasswd, Account = account, SmsCode = code, SmsOrder = smsOrder, Password = password };
    }

    public S2C_ResetPassword S2C_ResetPassword(BinaryReader ios)
    {
        return Read<S2C_ResetPassword>(ios);
    }

    public IPacket C2S_PassportResetPasswd(string account, string code, int smsOrder, string password)
    {
        return new C2S_ResetPassword { Code = NetCode_S.PassportResetPasswd, Account = account, SmsCode = code, SmsOrder = smsOrder, Password = password };
    }

    public S2C_PassportResetPasswd S2C_PassportResetPasswd(BinaryReader ios)
    {
        return Read<S2C_PassportResetPasswd>(ios);
    }

    public IPacket C2S_AccountForget(string phone, string code, int smsOrder)
    {
        // C2S_AccountForget is shared with C2S_PassportForget, and only Code (AccountForget or
        // PassportForget) tells the two requests apart.
        return new C2S_AccountForget { Code = NetCode_S.AccountForget, Phone = phone, SmsCode = code, SmsOrder = smsOrder };
    }

    public S2C_AccountForget S2C_AccountForget(BinaryReader ios)
    {
        return Read<S2C_AccountForget>(ios);
    }

    public IPacket C2S_PassportForget(string phone, string code, int smsOrder)
    {
        return new C2S_AccountForget { Code = NetCode_S.PassportForget, Phone = phone, SmsCode = code, SmsOrder = smsOrder };
    }

    public S2C_PassportForget S2C_PassportForget(BinaryReader ios)
    {
        return Read<S2C_PassportForget>(ios);
    }

    /// <summary>
    /// The parameters come in the order account, smsOrder, code, phone, whereas the reset and
    /// forget builders take code before smsOrder.
    /// </summary>
    public IPacket C2S_AccountBind(string account, int smsOrder, string code, string phone)
    {
        return new C2S_AccountBind { Account = account, SmsOrder = smsOrder, SmsCode = code, Phone = phone };
    }

    public S2C_AccountBind S2C_AccountBind(BinaryReader ios)
    {
        S2C_AccountBind packet = Read<S2C_AccountBind>(ios);
        // Unlike the other readers here, this adds to the diamond count instead of setting it. For
        // example, 100 diamonds plus an addDiamond of 50 gives 150, so reading the same reply
        // twice would add twice.
        PlayerPrefsBridge.Instance.PlayerData.Diamond += packet.addDiamond;
        return packet;
    }

    public IPacket C2S_CreateRole(Hero.Sex sex)
    {
        return new C2S_CreateRole { Sex = sex };
    }

    public S2C_CreateRole S2C_CreateRole(BinaryReader ios)
    {
        return Read<S2C_CreateRole>(ios);
    }

    public IPacket C2S_EnterGame(int roleUid)
    {
        return new C2S_EnterGame { RoleUid = roleUid };
    }

    public S2C_EnterGame S2C_EnterGame(BinaryReader ios)
    {
        S2C_EnterGame packet = Read<S2C_EnterGame>(ios);
        // The whole PlayerData object is replaced by the reply's player, so a reference to the
        // earlier object held elsewhere keeps the old values. Items are set from the reply after
        // this.
        PlayerPrefsBridge.Instance.PlayerData = packet.Player;
        PlayerPrefsBridge.Instance.SetItems(packet.Items);
        // The server time is passed together with ReplyReadAt, the moment this reply was read, so
        // the sync is tied to the packet's arrival and not to when this line runs.
        AppTimer.SyncServerTime(packet.ServerTime, GameClient.Instance.ReplyReadAt);
        return packet;
    }

    public IPacket C2S_HeroRebirth()
    {
        return new C2S_HeroRebirth();
    }

    public S2C_HeroRebirth S2C_HeroRebirth(BinaryReader ios)
    {
        return Read<S2C_HeroRebirth>(ios);
    }

    public IPacket C2S_HeroRebirthVerity(Hero.Sex sex)
    {
        return new C2S_HeroRebirthVerity { Sex = sex };
    }

    public S2C_HeroRebirthVerity S2C_HeroRebirthVerity(BinaryReader ios)
    {
        return Read<S2C_HeroRebirthVerity>(ios);
    }

    public IPacket C2S_SetPlayerName(string name, bool isChange)
    {
        return new C2S_SetPlayerName { Name = name, IsChange = isChange };
    }

    public S2C_SetPlayerName S2C_SetPlayerName(BinaryReader ios)
    {
        S2C_SetPlayerName packet = Read<S2C_SetPlayerName>(ios);
        // The stored name comes from the reply, not from the name that was sent, so the local
        // value is whatever the server returns.
        PlayerPrefsBridge.Instance.PlayerData.Name = packet.Name;
        return packet;
    }

    public IPacket C2S_SetIcon(int icon)
    {
        return new C2S_SetIcon { Icon = icon };
    }

    public S2C_SetIcon S2C_SetIcon(BinaryReader ios)
    {
        S2C_SetIcon packet = Read<S2C_SetIcon>(ios);
        // The head icon index likewise comes from the reply, not from the icon that was sent.
        PlayerPrefsBridge.Instance.PlayerData.HeadIconIdx = packet.Icon;
        return packet;
    }

    public IPacket C2S_CreatePayOrder(PurchaserChannel channel, int rechargeId, string serverIdx)
    {
        // serverIdx is passed as a string, unlike the integer ids taken by the other builders
        // here.
        return new C2S_CreatePayOrder { Channel = channel, RechargeId = rechargeId, ServerIdx = serverIdx };
    }
}
