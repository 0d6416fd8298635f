using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the host on a scene with a save folder of its own, keeps every printed line, and drives
/// frames and Rewired actions as the host's input commands do.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly List<string> Lines = new List<string>();
    private readonly string saveFolder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Directory.CreateDirectory(saveFolder);
        EngineHost.Output = Lines.Add;
    }

    public void Dispose()
    {
        EngineHost.Reset();
        EngineHost.Output = Console.WriteLine;
        Directory.Delete(saveFolder, true);
    }

    protected void Start(string scene)
    {
        Host.Start(scene, saveFolder);
    }

    protected void Frames(int n)
    {
        EngineHost.Frames(n);
    }

    protected void Press(string action)
    {
        Host.Hold(action, 1, 1f);
    }

    protected void Hold(string action, int frames, float value = 1f)
    {
        Host.Hold(action, frames, value);
    }

    protected GameObject Find(string name)
    {
        return Host.FindObject(name);
    }

    protected T Get<T>(string name) where T : Component
    {
        return Find(name).GetComponent<T>();
    }

    protected bool Printed(string text)
    {
        return Lines.Any(line => line.Contains(text));
    }

    protected int Count(string text)
    {
        return Lines.Count(line => line.Contains(text));
    }

    /// <summary>
    /// Reads a script's private state, e.g. Field&lt;int&gt;(player, "lifeAvailable").
    /// </summary>
    protected static T Field<T>(object target, string name)
    {
        FieldInfo info = target.GetType().GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        return (T)info.GetValue(target);
    }
}
