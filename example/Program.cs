using System;
using UnityEngine;

// Launches the game and reads commands from standard input, one a line, until its end.
public static class Program
{
    public static void Main()
    {
        Host.Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
            Console.WriteLine("> " + line.Trim());
            Console.WriteLine(Host.Command(line));
        }
        Engine.Quit();
    }
}
