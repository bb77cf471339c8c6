/*
 * Gives each test a reset engine and a new temp folder used as both the persistent and the cache
 * path, and captures Console output. Tests run one at a time because they share this static state.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh engine and save folder for each test.</summary>
static class World
{
    public static string Fresh()
    {
        Engine.Reset();
        var dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Application.persistentDataPath = dir;
        Application.temporaryCachePath = dir;
        return dir;
    }

    /// <summary>What the code prints while it runs.</summary>
    public static string Output(Action action)
    {
        var old = Console.Out;
        var writer = new StringWriter();
        Console.SetOut(writer);
        try
        {
            action();
        }
        finally
        {
            // Restored in finally so a throwing action does not leave later output going to the
            // discarded writer.
            Console.SetOut(old);
        }
        return writer.ToString();
    }
}
