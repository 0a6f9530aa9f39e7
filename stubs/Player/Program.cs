// Stand-in for the Unity player: runs the game in this console. Reads commands from standard
// input (click NAME, type NAME TEXT, wait SECONDS, show, quit) and prints the screen after each.
// --platform Android|iOS makes the game run as on that platform; --data DIR keeps PlayerPrefs in DIR.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--platform")
            {
                Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[i + 1] == "iOS" ? "IPhonePlayer" : args[i + 1]);
            }
            else if (args[i] == "--data")
            {
                Application.persistentDataPath = args[i + 1];
            }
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
        return 0;
    }
}
