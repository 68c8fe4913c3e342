using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a fresh world: no objects, empty PlayerPrefs, fresh modules.
public abstract class World : IDisposable
{
    public static readonly string Root = FindRoot();

    static string FindRoot()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (dir != null && !File.Exists(Path.Combine(dir.FullName, "Game.csproj")))
            dir = dir.Parent;
        return dir.FullName;
    }

    protected World()
    {
        Engine.ResourcesPath = Path.Combine(Root, "Resources");
        Engine.StreamingAssetsPath = Path.Combine(Root, "StreamingAssets");
        Engine.Reset();
    }

    public virtual void Dispose()
    {
        Engine.Reset();
    }
}
