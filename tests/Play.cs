/*
 * Starts the game host with its persistent data path set to a temp save folder, then drives the
 * host by text commands and finds scene objects. Folder and the engine state are static and
 * shared, so parallel tests are turned off.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Launches the game through the example host, in a save folder of the test's own.
static class Play
{
    public static string Folder;

    /// <summary>
    /// Passing false keeps the last Folder, so a relaunch reads the same save.
    /// </summary>
    public static void Launch(bool newFolder = true)
    {
        if (newFolder) Folder = Path.Combine(Path.GetTempPath(), "catchcash-" + Guid.NewGuid());
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Folder);
        Host.Start();
    }

    public static string Do(params string[] commands) => string.Join("\n", commands.Select(Host.Command));

    public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    /// <summary>
    /// Matches by name prefix, so clone names with a suffix still match.
    /// </summary>
    public static GameObject Active(string name) => Engine.ActiveObjects().FirstOrDefault(g => g.name.StartsWith(name));

    public static GameManager Run()
    {
        Launch();
        Do("click StartButton", "wait 1.5");
        return GameManager.Instance;
    }

    public static ScrollObj Spawn(Func<SpawnPtCfg, ScrollObjCfg> kind)
    {
        var cfg = kind(Find<SpawnPt>().cfg);
        cfg.Spawn(new Vector3(5, 5, 0), new Vector3(5, -5, 0));
        return Engine.ActiveObjects().Select(g => g.GetComponent<ScrollObj>()).First(o => o != null && o.transform.position == new Vector3(5, 5, 0));
    }
}
