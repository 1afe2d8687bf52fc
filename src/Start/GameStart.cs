using System;
using System.IO;
using UnityEngine;

/// <summary>
/// What the Unity player does when it opens the game: the application paths, the resources the
/// code loads, the main scene, and the start-up hooks.
/// </summary>
public static class GameStart
{
    public static void Boot()
    {
        Engine.Reset();
        Engine.DataPath = DataPath();
        Prefabs.Register();
        Engine.SceneBuilder = MainScene.Build;
        Engine.Boot(MainScene.Name, typeof(GameStart).Assembly);
    }

    /// <summary>The game's data folder: src/ of this checkout, found from where the program runs.</summary>
    internal static string DataPath()
    {
        for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
        {
            if (File.Exists(Path.Combine(dir.FullName, "Game.csproj"))) return dir.FullName;
            if (File.Exists(Path.Combine(dir.FullName, "src", "Game.csproj"))) return Path.Combine(dir.FullName, "src");
        }
        return Path.GetFullPath("src");
    }
}
