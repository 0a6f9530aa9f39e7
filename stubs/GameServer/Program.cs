// Stand-in for the game and passport servers, as a console program: listens on 127.0.0.1 at the
// port given (default: the passport port of src/Resources/AppSetting.json) until stopped.
// --queue N makes each passport login wait behind N players.
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;

public static class ServerProgram
{
    public static int Main(string[] args)
    {
        int port = DefaultPort();
        int queue = 0;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--queue" && i + 1 < args.Length)
            {
                queue = int.Parse(args[++i]);
            }
            else
            {
                port = int.Parse(args[i]);
            }
        }
        using (GameServerStandIn server = new GameServerStandIn(port))
        {
            server.QueueLength = queue;
            server.Log("listening on 127.0.0.1:" + server.Port);
            Thread.Sleep(Timeout.Infinite);
        }
        return 0;
    }

    /// <summary>The passport port the client's settings name.</summary>
    public static int DefaultPort()
    {
        string settings = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "AppSetting.json"));
        return int.Parse(Regex.Match(settings, "\"PassportHost\"[^}]*\"Port\"\\s*:\\s*(\\d+)").Groups[1].Value);
    }
}
