// Stand-in for the passport and game servers: accounts, passports, phone codes and login (see
// Server.cs). A game account that logs in for the first time is made with that password.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using NetPacket;

public partial class GameServerStandIn
{
    public class Account
    {
        public string Name;
        public string Password;
        public string Phone = string.Empty;
        public List<Role> Roles = new List<Role>();
    }

    public class Passport
    {
        public long Id;
        public string Name;
        public string Password;
        public string Phone = string.Empty;
        public Account Bound;
    }

    private class SmsCode
    {
        public string Phone;
        public string Account;
        public string Code;
        public bool Passport;
    }

    public readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
    public readonly Dictionary<string, Passport> Passports = new Dictionary<string, Passport>();
    private readonly Dictionary<string, Passport> mTokens = new Dictionary<string, Passport>();
    private readonly Dictionary<int, SmsCode> mSmsCodes = new Dictionary<int, SmsCode>();
    private readonly Random mRandom = new Random();
    private long mNextPassportId = 1;

    /// <summary>The last phone code sent to each phone, as the player reads it from the phone.</summary>
    public readonly Dictionary<string, string> LastSms = new Dictionary<string, string>();

    private bool HandleLogin(Session s, NetCode_S code, BinaryReader ios)
    {
        switch (code)
        {
            case NetCode_S.PassportRegister:
                RegisterPassport(s, Read<C2S_RegisterPassport>(ios));
                return true;
            case NetCode_S.PassportLogin:
                PassportLogin(s, Read<C2S_PassportLogin>(ios));
                return true;
            case NetCode_S.LoginFromSDK:
                LoginFromSDK(s, Read<C2S_LoginFromSDK>(ios));
                return true;
            case NetCode_S.PassportVerity:
                C2S_PassportVerity verity = Read<C2S_PassportVerity>(ios);
                s.Send(new S2C_PassportVerity { IsSuccess = mTokens.ContainsKey(verity.Token ?? string.Empty) });
                return true;
            case NetCode_S.LoginFormPassport:
                LoginFormPassport(s, Read<C2S_LoginFormPassport>(ios));
                return true;
            case NetCode_S.PassportBind:
                PassportBind(s, Read<C2S_PassportBind>(ios));
                return true;
            case NetCode_S.Login:
                Login(s, Read<C2S_Login>(ios));
                return true;
            case NetCode_S.GetSmsCode:
            case NetCode_S.SmsVerifyPassport:
                SendSmsCode(s, Read<C2S_SmsCode>(ios), code);
                return true;
            case NetCode_S.ResetPasswd:
            case NetCode_S.PassportResetPasswd:
                C2S_ResetPassword reset = Read<C2S_ResetPassword>(ios);
                reset.Code = code;
                ResetPassword(s, reset);
                return true;
            case NetCode_S.AccountForget:
            case NetCode_S.PassportForget:
                C2S_AccountForget forget = Read<C2S_AccountForget>(ios);
                forget.Code = code;
                FindAccount(s, forget);
                return true;
            case NetCode_S.AccountBind:
                BindPhone(s, Read<C2S_AccountBind>(ios));
                return true;
        }
        return false;
    }

    private void RegisterPassport(Session s, C2S_RegisterPassport req)
    {
        if (!GameUtils.validateUserName(req.Account) || !GameUtils.validatePassword(req.Password))
        {
            s.Refuse(NetCode_S.PassportRegister, ServerStatusCode.LOGIN_WARN_ZHANG_HAO_ZHANG_HAO_FEI_FA);
            return;
        }
        if (Passports.ContainsKey(req.Account))
        {
            s.Refuse(NetCode_S.PassportRegister, AccountTaken);
            return;
        }
        Passports[req.Account] = new Passport { Id = mNextPassportId++, Name = req.Account, Password = req.Password };
        Log("passport registered: " + req.Account);
        s.Send(new S2C_PassportRegister());
    }

    private void GiveToken(Session s, Passport passport)
    {
        string token = Guid.NewGuid().ToString("N");
        mTokens[token] = passport;
        s.Passport = passport;
        s.Send(new S2C_PassportLogin { Token = token, PassportId = passport.Id });
    }

    private void PassportLogin(Session s, C2S_PassportLogin req)
    {
        Passport passport;
        if (!Passports.TryGetValue(req.Account ?? string.Empty, out passport))
        {
            s.Refuse(NetCode_S.PassportLogin, NoAccount);
            return;
        }
        if (passport.Password != req.Password)
        {
            s.Refuse(NetCode_S.PassportLogin, WrongPassword);
            return;
        }
        GiveToken(s, passport);
    }

    /// <summary>A channel's user gets the passport of its channel id, made on its first login.</summary>
    private void LoginFromSDK(Session s, C2S_LoginFromSDK req)
    {
        string name = req.LoginChannel + ":" + req.ChannelUserId;
        Passport passport;
        if (!Passports.TryGetValue(name, out passport))
        {
            passport = new Passport { Id = mNextPassportId++, Name = name, Password = req.AuthInfo };
            Passports[name] = passport;
        }
        GiveToken(s, passport);
    }

    private void LoginFormPassport(Session s, C2S_LoginFormPassport req)
    {
        Passport passport;
        if (!mTokens.TryGetValue(req.Token ?? string.Empty, out passport))
        {
            s.Refuse(NetCode_S.LoginFormPassport, TokenExpired);
            return;
        }
        s.Passport = passport;
        int wait = QueueLength;
        if (wait <= 0)
        {
            EnterWithPassport(s, passport);
            return;
        }
        long start = Now;
        Thread queue = new Thread(() =>
        {
            // The queue moves on the game's clock: it is looked at every few ms, and ends with the session.
            try
            {
                for (int shown = 0; !s.Closed; Thread.Sleep(10))
                {
                    lock (mLock)
                    {
                        int left = wait - (int)((Now - start) / 1000);
                        if (left <= 0)
                        {
                            EnterWithPassport(s, passport);
                            return;
                        }
                        if (left != shown)
                        {
                            shown = left;
                            s.Send(new S2C_SnapshotLoginWait { WaitNum = left });
                        }
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        });
        queue.IsBackground = true;
        queue.Start();
    }

    /// <summary>A passport bound to a game account enters with its roles; else the client binds one.</summary>
    private void EnterWithPassport(Session s, Passport passport)
    {
        if (passport.Bound == null)
        {
            s.Send(new S2C_LoginFormPassport());
            return;
        }
        s.Account = passport.Bound;
        s.Send(RoleList(passport.Bound));
    }

    private void PassportBind(Session s, C2S_PassportBind req)
    {
        Passport passport;
        if (!mTokens.TryGetValue(req.Token ?? string.Empty, out passport))
        {
            s.Refuse(NetCode_S.PassportBind, TokenExpired);
            return;
        }
        Account account = FindOrMakeAccount(s, NetCode_S.PassportBind, req.Account, req.Password);
        if (account == null)
        {
            return;
        }
        passport.Bound = account;
        s.Account = account;
        s.Send(new S2C_PassportBind());
        s.Send(RoleList(account));
    }

    private void Login(Session s, C2S_Login req)
    {
        Account account = FindOrMakeAccount(s, NetCode_S.Login, req.Account, req.Password);
        if (account != null)
        {
            s.Account = account;
            s.Send(RoleList(account));
        }
    }

    private Account FindOrMakeAccount(Session s, NetCode_S code, string name, string password)
    {
        if (!GameUtils.validateUserName(name))
        {
            s.Refuse(code, ServerStatusCode.LOGIN_WARN_ZHANG_HAO_ZHANG_HAO_FEI_FA);
            return null;
        }
        if (!GameUtils.validatePassword(password))
        {
            s.Refuse(code, ServerStatusCode.LOGIN_WARN_ZHANG_HAO_MI_MA_FEI_FA);
            return null;
        }
        Account account;
        if (!Accounts.TryGetValue(name, out account))
        {
            account = new Account { Name = name, Password = password };
            Accounts[name] = account;
            Log("account made: " + name);
        }
        else if (account.Password != password)
        {
            s.Refuse(code, WrongPassword);
            return null;
        }
        return account;
    }

    private S2C_Login RoleList(Account account)
    {
        S2C_Login reply = new S2C_Login { PlayerList = new NetMiniPlayer[account.Roles.Count] };
        for (int i = 0; i < account.Roles.Count; i++)
        {
            GamePlayer p = account.Roles[i].Player;
            reply.PlayerList[i] = new NetMiniPlayer { Idx = p.PlayerUid, Name = p.Name, SectId = (int)p.MySect, Level = (short)(int)p.Level, BirthTime = p.BirthTime };
        }
        return reply;
    }

    /// <summary>A code for the phone; for a reset the account must exist and own the phone.</summary>
    private void SendSmsCode(Session s, C2S_SmsCode req, NetCode_S code)
    {
        bool passport = code == NetCode_S.SmsVerifyPassport;
        if (req.Type == SmsType.ResetPassword)
        {
            string phone = passport
                ? (Passports.ContainsKey(req.Account) ? Passports[req.Account].Phone : null)
                : (Accounts.ContainsKey(req.Account) ? Accounts[req.Account].Phone : null);
            if (phone == null)
            {
                s.Refuse(code, NoAccount);
                return;
            }
        }
        int order = mSmsCodes.Count + 1;
        string sms = mRandom.Next(100000, 1000000).ToString();
        mSmsCodes[order] = new SmsCode { Phone = req.Phone, Account = req.Account, Code = sms, Passport = passport };
        LastSms[req.Phone] = sms;
        Log(string.Format("SMS to {0}: code {1}", req.Phone, sms));
        if (passport)
        {
            s.Send(new S2C_SmsVerifyPassport { SmsOrder = order });
        }
        else
        {
            s.Send(new S2C_GetSmsCode { SmsOrder = order });
        }
    }

    private bool CheckSms(int order, string phone, string code)
    {
        SmsCode sms;
        return mSmsCodes.TryGetValue(order, out sms) && sms.Code == code && (phone == null || sms.Phone == phone);
    }

    /// <summary>A code fetched for the account in the same mode (game account or passport) resets its password.</summary>
    private void ResetPassword(Session s, C2S_ResetPassword req)
    {
        bool passport = req.Code == NetCode_S.PassportResetPasswd;
        SmsCode sms;
        if (!mSmsCodes.TryGetValue(req.SmsOrder, out sms) || sms.Code != req.SmsCode || sms.Account != req.Account || sms.Passport != passport)
        {
            s.Refuse(req.Code, WrongSmsCode);
            return;
        }
        string phone = passport ? Passports[req.Account].Phone : Accounts[req.Account].Phone;
        if (phone != sms.Phone)
        {
            s.Refuse(req.Code, WrongSmsCode);
            return;
        }
        if (passport)
        {
            Passports[req.Account].Password = req.Password;
            s.Send(new S2C_PassportResetPasswd());
        }
        else
        {
            Accounts[req.Account].Password = req.Password;
            s.Send(new S2C_ResetPassword());
        }
    }

    /// <summary>The accounts of a phone: its own, and those bound to its passports.</summary>
    private void FindAccount(Session s, C2S_AccountForget req)
    {
        SmsCode sms;
        if (!mSmsCodes.TryGetValue(req.SmsOrder, out sms) || sms.Code != req.SmsCode || sms.Phone != req.Phone)
        {
            s.Refuse(req.Code, WrongSmsCode);
            return;
        }
        if (req.Code == NetCode_S.PassportForget)
        {
            List<string> names = new List<string>();
            foreach (Passport p in Passports.Values)
            {
                if (p.Phone == req.Phone)
                {
                    names.Add(p.Name);
                }
            }
            Log(string.Format("SMS to {0}: passports {1}", req.Phone, string.Join(",", names)));
            s.Send(new S2C_PassportForget());
            return;
        }
        S2C_AccountForget reply = new S2C_AccountForget();
        foreach (Account a in Accounts.Values)
        {
            if (a.Phone == req.Phone)
            {
                reply.AccountList.Add(a.Name);
            }
        }
        foreach (Passport p in Passports.Values)
        {
            if (p.Phone == req.Phone && p.Bound != null && !reply.AccountList.Contains(p.Bound.Name))
            {
                reply.AccountList.Add(p.Bound.Name);
            }
        }
        s.Send(reply);
    }

    /// <summary>Binds the phone to the passport; the role gets its binding reward once a month of the game's clock.</summary>
    private void BindPhone(Session s, C2S_AccountBind req)
    {
        Passport passport;
        if (!Passports.TryGetValue(req.Account ?? string.Empty, out passport) || !CheckSms(req.SmsOrder, req.Phone, req.SmsCode))
        {
            s.Refuse(NetCode_S.AccountBind, WrongSmsCode);
            return;
        }
        passport.Phone = req.Phone;
        if (passport.Bound != null)
        {
            passport.Bound.Phone = req.Phone;
        }
        int reward = 0;
        int month = DateTimeOffset.FromUnixTimeMilliseconds(Now).ToLocalTime().Month;
        if (s.Role != null && s.Role.Player.MobileMonth != month)
        {
            s.Role.Player.MobileMonth = month;
            reward = BindPhoneReward;
            s.Role.Player.Diamond += reward;
        }
        s.Send(new S2C_AccountBind { addDiamond = reward });
    }

    public const int BindPhoneReward = 100;
}
