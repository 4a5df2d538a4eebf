// Test helper: boots the game as the host does, in a fresh data folder.
using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public static class TestGame
{
    /// <summary>A fresh data folder (or the same one, as when the game is opened again) and engine,
    /// then the game's own start, then one frame.</summary>
    public static void Boot(bool sameData = false)
    {
        if (!sameData)
            Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH",
                Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
        Engine.Reset();
        Atto.Core.Clear();
        Bootstrap.Start();
        Engine.Step();
    }
}
