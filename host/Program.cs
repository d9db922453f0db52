using System;
using System.IO;

/// <summary>
/// The Unity player's part: starts the game at the Preloader scene and reads one command a line.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        string data = Path.Combine(Path.GetTempPath(), "game-data");
        for (int i = 0; i + 1 < args.Length; i++)
            if (args[i] == "--data") data = args[i + 1];

        var host = new GameHost(data);
        Console.Write(host.TakeOutput());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "quit") break;
            Console.Write(host.Run(line));
        }
    }
}
