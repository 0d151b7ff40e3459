// The start: loads the scene named by the first argument (default Game) and runs the commands
// read from standard input, one a line, until its end.
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        Host.Start(args.Length > 0 ? args[0] : "Game");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Host.Run(line);
        }
    }
}
