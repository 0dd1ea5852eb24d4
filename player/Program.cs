// The player's entry point: starts the game at "Splash" and reads one command a line from standard input until
// quit or the end of the input, which quits too.
using System;

public static class Program
{
    public static void Main()
    {
        Host.Boot();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!Host.Run(line)) return;
        }
        Host.Quit();
    }
}
