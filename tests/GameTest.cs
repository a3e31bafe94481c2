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
        ForgetWrappers();
    }

    static void ForgetWrappers()
    {
        foreach (var type in new[] { typeof(GQuestWrapper), typeof(SnapshotWrapper) })
            type.GetField("mInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    /// <summary>Loads the boot scene: the object with the start component.</summary>
    protected static Singleton Boot()
    {
        return new GameObject("Boot").AddComponent<Singleton>();
    }

    /// <summary>A new start on this device: the save and the services stay.</summary>
    protected static Singleton Restart()
    {
        Engine.Reset();
        ForgetWrappers();
        return Boot();
    }

    /// <summary>A copy of the Resources folder to change, with the given files added blank.</summary>
    protected static string CopyResources(params string[] blankFiles)
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        foreach (var f in Directory.GetFiles(Resources.folder))
            File.Copy(f, Path.Combine(folder, Path.GetFileName(f)));
        foreach (var f in blankFiles)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(folder, f)));
            File.WriteAllText(Path.Combine(folder, f), "");
        }
        return Resources.folder = folder;
    }

    /// <summary>Boots, then loads the mission scene, the player wearing the costume, and runs its first frame.</summary>
    protected static Player StartMission(string costume = "recruit")
    {
        Boot();
        Singleton.playerInfo.costumes.Equip(costume);
        var player = MissionScene.Load();
        Engine.Step();
        return player;
    }

    protected static Consumable Get(Player player, string id)
    {
        return player.consumables.Find(c => c.id == id);
    }

    /// <summary>A plain enemy of the mission at a point.</summary>
    protected static Human Grunt(Vector3 position)
    {
        var grunt = Util.MoveTo(new GameObject("Grunt"), position).AddComponent<Human>();
        grunt.health = grunt.healthTotal = 1000;
        Scene.Hive.enemies.Add(grunt);
        return grunt;
    }

    public void Dispose()
    {
        Engine.Reset();
    }
}
