using System;
using UnityEngine;

// The host's part: runs the stand-in player over the game assembly, with the console as its command input.
public static class Program
{
    public static void Main()
    {
        new Player(typeof(Director).Assembly).Run(Console.In, Console.Out);
    }
}
