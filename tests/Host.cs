using System;
using System.Collections.Generic;
using System.IO;
using AIGraph;
using BepInEx;
using GTFO.API;
using Player;
using UnityEngine;
using Xunit;

// The plug-in's Harmony patches and level events are process-wide, so tests share them.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ColonyTweaks.Tests;

// Loads the plug-in once for the whole run, as BepInEx does; each test starts its own level.
public abstract class Host : IDisposable
{
    protected const uint Layout = 7;
    static readonly string Root = Path.Combine(Path.GetTempPath(), $"ColonyTweaks.Tests.{Environment.ProcessId}");
    readonly List<GameObject> made = new();
    readonly StringWriter log = new();

    static Host()
    {
        Paths.BepInExRootPath = Root;
        new Plugin().Load();
    }

    protected Host()
    {
        Console.SetOut(log);
        PlayerManager.PlayerAgentsInLevel.Clear();
        AIG_CourseNode.s_allNodes.Clear();
        RundownManager.ActiveExpedition = new ExpeditionData { LevelLayoutData = Layout };
        SNetwork.SNet.IsMaster = true;
        GameStateManager.CurrentStateName = eGameStateName.InLevel;
    }

    protected string Log => log.ToString();

    // Writes the config (none when null) under GameData/ and raises the build start.
    protected static void Start(string? json, string dir = "a/b")
    {
        if (Directory.Exists(Root)) Directory.Delete(Root, true);
        var d = Path.Combine(Root, "GameData", dir);
        Directory.CreateDirectory(d);
        if (json != null) File.WriteAllText(Path.Combine(d, "ColonyTweaks.json"), json);
        LevelAPI.RaiseBuildStart();
    }

    // A named object under parent (a root when null), with a box collider when size is given.
    protected GameObject Make(string name, Vector3 position, Transform? parent = null, Vector3? size = null, int layer = 0)
    {
        var go = new GameObject(name) { layer = layer };
        if (parent != null) go.transform.SetParent(parent, false); else made.Add(go);
        go.transform.position = position;
        if (size != null) go.AddComponent<BoxCollider>().size = size.Value;
        return go;
    }

    public void Dispose()
    {
        LevelAPI.RaiseLevelCleanup();
        foreach (var go in made) UnityEngine.Object.Destroy(go);
    }
}
