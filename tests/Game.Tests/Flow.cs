// Test helper: the steps a player takes again and again, through the real windows.
using System;

public static class Flow
{
    /// <summary>A server stand-in on a free loopback port, quiet.</summary>
    public static GameServerStandIn Server()
    {
        return new GameServerStandIn(0, s => { });
    }

    /// <summary>Account login on the first recent server; returns the screen after the login button.</summary>
    public static string AccountLogin(GameSession game, string account, string password)
    {
        game.Run("click LoginDiffer/BtnLoginOld");
        game.Run("click ChooseServerOld/BtnChoose@1");
        game.Run("type LoginAccount/AccountInput " + account);
        game.Run("type LoginAccount/PasswordInput " + password);
        return game.Run("click LoginAccount/BtnLoginOld");
    }

    /// <summary>Through the role story with the sex's button (ManBtn or WomanBtn) into the lobby; returns the screen.</summary>
    public static string Story(GameSession game, string sexButton)
    {
        game.Run("wait 5");
        game.Run("click StoryBgBtn");
        game.Run("wait 5");
        game.Run("click " + sexButton);
        game.Run("wait 5");
        return game.Run("click StoryBgBtn");
    }

    /// <summary>From the role story to the lobby: the story, a man, then the name; returns the lobby screen.</summary>
    public static string CreateRole(GameSession game, string name)
    {
        Story(game, "ManBtn");
        game.Run("type NameInput " + name);
        game.Run("click Window_CreatName/BtnOk");
        return game.Run("click MessageBox/BtnOk");
    }

    /// <summary>A new account with a named role, in the lobby.</summary>
    public static string NewPlayer(GameSession game, string account, string name)
    {
        AccountLogin(game, account, "secret99");
        return CreateRole(game, name);
    }

    /// <summary>Registers a passport, logs in with it and chooses the first server; returns that screen.</summary>
    public static string RegisterAndLogin(GameSession game, string passport)
    {
        game.Run("click LoginDiffer/BtnLoginNew");
        game.Run("click LoginPassport/BtnRegister");
        game.Run("type RegisterPanel/AccountInput " + passport);
        game.Run("type RegisterPanel/PasswordInput secret99");
        game.Run("type ConfirmPasswordInput secret99");
        game.Run("click RegisterPanel/BtnRegister");
        game.Run("click LoginPassport/BtnLogin");
        return game.Run("click Scroller/BtnChoose@1");
    }

    /// <summary>Binds the passport to a new game account; returns the role creation screen.</summary>
    public static string Bind(GameSession game, string account)
    {
        game.WaitFor("BlindAccount");
        game.Run("type BlindAccount/AccountInput " + account);
        game.Run("type BlindAccount/PasswordInput secret99");
        game.Run("click BtnBlind");
        game.Run("click MessageBox/BtnOk");
        return game.WaitFor("Window_CreateRole");
    }

    /// <summary>The text of a message box now shown, or null.</summary>
    public static string Message(string screen)
    {
        int i = screen.IndexOf("    MessageBox\n", StringComparison.Ordinal);
        if (i < 0)
        {
            return null;
        }
        int t = screen.IndexOf("TextMsg: ", i, StringComparison.Ordinal);
        int end = screen.IndexOf('\n', t);
        return screen.Substring(t + 9, end - t - 9);
    }

    /// <summary>
    /// A new player in the lobby, on a server that follows the game's clock; with setup, the server
    /// changes the new role first and the player enters the game again in a new run.
    /// </summary>
    public static GameSession NewGame(GameServerStandIn server, Action<GameServerStandIn.Role> setup = null, string account = "tester01", string name = "云中鹤")
    {
        GameSession game = new GameSession(server.Port);
        Flow.NewPlayer(game, account, name);
        if (setup != null)
        {
            game.Dispose();
            setup(server.Accounts[account].Roles[0]);
            game = new GameSession(server.Port);
            Flow.AccountLogin(game, account, "secret99");
            game.Run("click BtnEnter");
        }
        server.FollowClock(game.EngineSeconds);
        return game;
    }
}
