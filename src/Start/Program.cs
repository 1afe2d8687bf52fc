using System;

/// <summary>
/// The start: boots the game as the Unity player would and reads the player's commands from
/// standard input (see Commands).
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        GameStart.Boot();
        new Commands(Console.Out).Run(Console.In);
    }
}
