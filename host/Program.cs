// The start: plays Unity's part for the game in src/. It points the engine at a data folder,
// calls the game's [RuntimeInitializeOnLoadMethod] methods, then runs frames until
// Application.Quit or the frame count given on the command line (default 600).
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : 600;
        if (Environment.GetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH") == null)
            Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH",
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "Game"));
        Debug.Log("Data folder: " + Application.persistentDataPath);

        var starts = typeof(Bootstrap).Assembly.GetTypes()
            .SelectMany(t => t.GetMethods(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
            .Where(m => m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false));
        foreach (var start in starts)
            start.Invoke(null, null);

        int frame = 0;
        for (; frame < frames && !Engine.QuitRequested; frame++)
            Engine.Step();

        Debug.Log($"Stopped after {frame} frames in scene {SceneManager.GetActiveScene().name}" + (Engine.QuitRequested ? " (quit)" : ""));
        return 0;
    }
}
