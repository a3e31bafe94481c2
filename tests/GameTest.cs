using System;
using System.IO;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty engine, a fresh save folder and the services as a new run has them.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        Engine.Reset();
        PlayerPrefs.folder = Directory.CreateTempSubdirectory().FullName;
        Resources.folder = Path.Combine(AppContext.BaseDirectory, "Resources");
        GameServer.reachable = true;
        GameServer.utcNow = null;
        AJavaTools.Properties.amazonBuild = false;
        Zenmetor.Plugins.ASocial.PlayGameServices.Reset();
        foreach (var type in new[] { typeof(GQuestWrapper), typeof(SnapshotWrapper) })
            type.GetField("mInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    /// <summary>Loads the boot scene: the object with the start component.</summary>
    protected static Singleton Boot()
    {
        return new GameObject("Boot").AddComponent<Singleton>();
    }

    public void Dispose()
    {
        Engine.Reset();
    }
}
