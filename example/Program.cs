// Does the host's part: loads the plug-in as BepInEx does, then plays one level of the stand-in
// game in the game's order and prints what a player would see.
using System;
using System.Linq;
using AIGraph;
using Agents;
using BepInEx;
using ColonyTweaks;
using Enemies;
using GTFO.API;
using LevelGeneration;
using Player;
using UnityEngine;

// The first command-line argument, when given, is the BepInEx root the plug-in reads from.
// Otherwise a folder named BepInEx under the working directory is used.
Paths.BepInExRootPath = args.Length > 0 ? args[0] : "BepInEx";
new Plugin().Load();

const uint layout = 1001;
Console.WriteLine($"level layout {layout}");
RundownManager.ActiveExpedition = new ExpeditionData { LevelLayoutData = layout };
SNetwork.SNet.IsMaster = true;
GameStateManager.CurrentStateName = eGameStateName.InLevel;
// Build start comes before any geomorph is placed. ConfigTests expects the config to be read at
// build start, and TileShiftTests shows that placement already depends on it.
LevelAPI.RaiseBuildStart();

// Zones as (dimension, layer, local index), placed in a row.
var zones = new[] { (0, 0, 0), (0, 0, 1), (0, 1, 1), (1, 0, 1) };
// The root of zone i sits at x = i * 64, so the four zones lie at x 0, 64, 128 and 192.
for (int i = 0; i < zones.Length; i++)
{
    var (d, l, z) = zones[i];
    var g = LG_LevelBuilder.PlaceRoot(new LG_Zone { DimensionIndex = d, Layer = new LG_Layer { m_type = l }, LocalIndex = z }, new Vector3(i * 64f, 0f, 0f));
    Console.WriteLine($"geomorph {g.name} at {g.transform.position}");
}

// Make sets the world position after parenting, and the stub transform subtracts the parent's
// position. So every object lands at world (x, 0.5, 5) whatever its parent. Containers pass
// collider false, so only leaves carry colliders.
GameObject Make(string name, float x, GameObject parent = null, bool collider = true)
{
    var go = new GameObject(name);
    if (parent != null) go.transform.SetParent(parent.transform, false);
    go.transform.position = new Vector3(x, 0.5f, 5f);
    if (collider) go.AddComponent<BoxCollider>();
    return go;
}
var floor = Make("Floor", 96f);
floor.layer = 9;
// Centred at x 96 and scaled 256 wide, the floor spans x -32 to 224, which lies under all four
// geomorphs.
floor.transform.localScale = new Vector3(256f, 1f, 64f);
var mines = Make("MineDeployer", 20f, collider: false);
var props = Make("Props", 50f, collider: false);
// Collider leaves sit at different depths: mine_head is two levels below MineDeployer and Lamp
// three below Props, while Crate and Barrel are their own roots.
var named = new[] { Make("Crate", 10f), mines, Make("mine_head", 20f, Make("Mount", 20f, mines, false)),
    props, Make("Lamp", 50f, Make("Box", 50f, Make("Shelf", 50f, props, false), false)), Make("Barrel", 52f) };

// This is raised only after every object exists, as the tests also do, so work done at build done
// sees the whole scene.
LevelAPI.RaiseBuildDone();

void PrintWalls(string when)
{
    var walls = UnityEngine.Object.FindObjectsOfType<BoxCollider>().Where(c => c.name == "ColonyTweaks_Wall").ToList();
    Console.WriteLine($"walls {when}: {walls.Count}");
    foreach (var w in walls)
        Console.WriteLine($"  wall at {w.transform.position} size {w.size} layer {w.gameObject.layer}, visible cube: {UnityEngine.Object.FindObjectsOfType<Transform>().Any(t => t.parent == w.transform)}");
}
PrintWalls("after the build");
foreach (var go in named) Console.WriteLine($"object {go.name}: {(go.activeInHierarchy ? "active" : "hidden")}");

// Three course nodes; players 0 and 1 alive in nodes 0 and 2, player 2 dead and player 3 in
// another dimension, both in node 1. hops[node][player] is the coverage hop count.
var nodes = Enumerable.Range(0, 3).Select(_ => new AIG_CourseNode()).ToList();
// Row 1 gives players 2 and 3 zero hops. Player 2 is dead and player 3 is in dimension 1, and
// AggroTests expects neither case ever to be picked.
int[][] hops = { new[] { 0, 2, 1, 1 }, new[] { 1, 1, 0, 0 }, new[] { 2, 0, 1, 1 } };
for (int n = 0; n < 3; n++)
{
    AIG_CourseNode.s_allNodes.Add(nodes[n]);
    // Coverage entry i belongs to the i-th player added to PlayerAgentsInLevel below, so the two
    // orders must stay the same.
    nodes[n].m_playerCoverage.m_coverageDatas = hops[n].Select(h => new AIG_CoverageData { IsValidNodeDistance = true, m_nodeDistance = h }).ToArray();
}
var players = PlayerManager.PlayerAgentsInLevel;
players.Add(new PlayerAgent { Position = new Vector3(5f, 0f, 5f), CourseNode = nodes[0] });
players.Add(new PlayerAgent { Position = new Vector3(140f, 0f, 5f), CourseNode = nodes[2] });
players.Add(new PlayerAgent { Position = new Vector3(70f, 0f, 5f), CourseNode = nodes[1], Alive = false });
players.Add(new PlayerAgent { Position = new Vector3(72f, 0f, 5f), CourseNode = nodes[1], DimensionIndex = 1 });

var spawns = new[] { (0, 8f), (1, 70f), (2, 130f), (1, 100f), (1, 101f), (1, 99f) };
var enemies = spawns.Select(s =>
{
    // A refused spawn gives null; it is reported as skipped and dropped from the list.
    var e = EnemyAllocator.SpawnEnemy(nodes[s.Item1], AgentMode.Agressive, new Vector3(s.Item2, 0f, 5f));
    Console.WriteLine($"spawn in node {s.Item1} at x {s.Item2}: {(e == null ? "skipped" : "spawned")}");
    return e;
}).Where(e => e != null).ToList();

var watermark = new GameObject("Watermark").AddComponent<PUI_Watermark>();
watermark.UpdateWatermark();
Console.WriteLine($"watermark: {(watermark.gameObject.activeSelf ? watermark.Text : "hidden")}");

// Fifteen frames of 0.1 s make 1.5 s, several times the default 0.3 s aggro check interval.
for (int f = 0; f < 15; f++) PlayerLoop.RunFrame(0.1f);
foreach (var e in enemies)
    Console.WriteLine($"enemy at {e.Position} targets player {players.IndexOf(e.AI.Target?.m_agent as PlayerAgent)}");

LevelAPI.RaiseLevelCleanup();
PrintWalls("after cleanup");
