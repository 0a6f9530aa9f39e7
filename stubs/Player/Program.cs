// Stand-in for the Unity player: runs the game in this console. Reads commands from standard
// input (click NAME, type NAME TEXT, wait SECONDS, show, quit) and prints the screen after each.
// --platform Android|iOS makes the game run as on that platform; --data DIR keeps PlayerPrefs in DIR;
// --server starts the game server stand-in (stubs/GameServer) in this process, on the port the
// settings name and on the game's clock (the time a wait lets pass passes there too), and --queue N
// gives it a login queue.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        GameServerStandIn server = null;
        int queue = 0;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--server")
            {
                server = new GameServerStandIn(ServerProgram.DefaultPort());
                server.FollowClock(() => Time.realtimeSinceStartupAsDouble);
            }
            else if (args[i] == "--queue")
            {
                queue = int.Parse(args[++i]);
            }
            else if (args[i] == "--platform")
            {
                i++;
                Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[i] == "iOS" ? "IPhonePlayer" : args[i]);
            }
            else if (args[i] == "--data")
            {
                Application.persistentDataPath = args[++i];
            }
        }
        if (server != null)
        {
            server.QueueLength = queue;
        }
        PlayerHost host = new PlayerHost();
        host.Start();
        Console.WriteLine(host.Screen());
        string line;
        while (!host.Quit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Console.WriteLine(host.Run(line));
        }
        if (!host.Quit)
        {
            Application.Quit();
        }
        if (server != null)
        {
            server.Dispose();
        }
        return 0;
    }
}
