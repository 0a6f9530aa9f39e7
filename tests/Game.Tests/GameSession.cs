// Test helper: one run of the game, as the player host runs it, in an assembly load context of its
// own, so every session starts with fresh statics. Its PlayerPrefs live in a new temp folder, and
// an override settings file can point the game at a test server's port.
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;

public sealed class GameSession : IDisposable
{
    private static readonly string[] Isolated = { "Game", "UnityEngine", "Player", "LitJson" };

    private sealed class Context : AssemblyLoadContext
    {
        public Context() : base(isCollectible: true) { }

        protected override Assembly Load(AssemblyName name)
        {
            if (Array.IndexOf(Isolated, name.Name) < 0)
            {
                return null;
            }
            return LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll"));
        }
    }

    private readonly Context mContext = new Context();
    private readonly object mHost;
    private readonly Type mHostType;
    public readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    /// <summary>Starts the game; with a port, the settings point the passport host and every server at it.</summary>
    public GameSession(int port = 0, string channelGroup = "Self", string platform = null)
    {
        Directory.CreateDirectory(DataDir);
        Assembly engine = mContext.LoadFromAssemblyName(new AssemblyName("UnityEngine"));
        Type app = engine.GetType("UnityEngine.Application");
        app.GetProperty("persistentDataPath").SetValue(null, DataDir);
        if (platform != null)
        {
            app.GetProperty("platform").SetValue(null, Enum.Parse(engine.GetType("UnityEngine.RuntimePlatform"), platform));
        }
        string settings = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "AppSetting.json"));
        settings = settings.Replace(": 9600", ": " + port).Replace("\"Self\"", "\"" + channelGroup + "\"");
        string overrideDir = Path.Combine(DataDir, "Resources");
        Directory.CreateDirectory(overrideDir);
        File.WriteAllText(Path.Combine(overrideDir, "AppSetting.json"), settings);
        IList roots = (IList)engine.GetType("UnityEngine.Resources").GetField("Roots").GetValue(null);
        roots.Insert(0, overrideDir);
        mHostType = mContext.LoadFromAssemblyName(new AssemblyName("Player")).GetType("PlayerHost");
        mHost = Activator.CreateInstance(mHostType);
        mHostType.GetMethod("Start").Invoke(mHost, null);
    }

    /// <summary>Runs a player's command (click NAME, type NAME TEXT, wait SECONDS, show) and returns the screen.</summary>
    public string Run(string command)
    {
        return (string)mHostType.GetMethod("Run").Invoke(mHost, new object[] { command });
    }

    /// <summary>Lets game time pass until the screen shows the text (a reply the server pushes later), or fails.</summary>
    public string WaitFor(string text)
    {
        string screen = Screen;
        for (int i = 0; i < 100 && !screen.Contains(text); i++)
        {
            System.Threading.Thread.Sleep(20);
            screen = Run("wait 0.1");
        }
        if (!screen.Contains(text))
        {
            throw new Xunit.Sdk.XunitException("the screen never showed " + text + ":\n" + screen);
        }
        return screen;
    }

    /// <summary>A static member's value in this session's copy of the game, as "Type.Member".</summary>
    public object Static(string typeAndMember)
    {
        int dot = typeAndMember.LastIndexOf('.');
        Type type = mContext.LoadFromAssemblyName(new AssemblyName("Game")).GetType(typeAndMember.Substring(0, dot));
        string member = typeAndMember.Substring(dot + 1);
        FieldInfo field = type.GetField(member);
        return field != null ? field.GetValue(null) : type.GetProperty(member).GetValue(null);
    }

    /// <summary>The engine's real-time clock of this session (Time.realtimeSinceStartupAsDouble), in seconds: what a server follows to share the game's clock.</summary>
    public double EngineSeconds()
    {
        return (double)mContext.LoadFromAssemblyName(new AssemblyName("UnityEngine")).GetType("UnityEngine.Time").GetProperty("realtimeSinceStartupAsDouble").GetValue(null);
    }

    /// <summary>Seconds the host waits at most for the game to settle after a command.</summary>
    public double SettleTimeout
    {
        set { mHostType.GetProperty("SettleTimeout").SetValue(mHost, TimeSpan.FromSeconds(value)); }
    }

    /// <summary>Whether the game asked the host to quit.</summary>
    public bool Quit
    {
        get { return (bool)mHostType.GetProperty("Quit").GetValue(mHost); }
    }

    public string Screen
    {
        get { return (string)mHostType.GetMethod("Screen").Invoke(mHost, null); }
    }

    /// <summary>The exceptions game code threw so far.</summary>
    public IList Errors
    {
        get { return (IList)mContext.LoadFromAssemblyName(new AssemblyName("UnityEngine")).GetType("UnityEngine.EngineLoop").GetField("Errors").GetValue(null); }
    }

    public void Dispose()
    {
        try
        {
            Run("quit");
        }
        catch (Exception)
        {
        }
        mContext.Unload();
        try
        {
            Directory.Delete(DataDir, true);
        }
        catch (IOException)
        {
        }
    }
}
