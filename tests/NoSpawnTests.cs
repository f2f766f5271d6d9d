/*
 * Checks no-spawn zones on the active layout: spawns inside a zone give null once MaxCount have
 * gone through, and the counts start over at level cleanup.
 */
using AIGraph;
using Agents;
using Enemies;
using UnityEngine;
using Xunit;

namespace ColonyTweaks.Tests;

public class NoSpawnTests : Host
{
    readonly AIG_CourseNode node = new();

    EnemyAgent Spawn(float x) => EnemyAllocator.SpawnEnemy(node, AgentMode.Agressive, new Vector3(x, 0f, 1f));

    [Fact]
    public void ZoneStopsSpawnsInsideAndLetsMaxCountThrough()
    {
        // Spawns at z 1 lie 1, about 2.24 and about 1.41 from the centre (10, 0, 0), all inside
        // radius 3. The first two fill MaxCount 2 and the third is refused.
        Start("""{ "NoSpawnZones": [ { "LevelLayout": 7, "Position": { "x": 10 }, "Radius": 3, "MaxCount": 2, "Note": "lobby" } ] }""");
        Assert.NotNull(Spawn(10f));
        Assert.NotNull(Spawn(12f));
        Assert.Null(Spawn(11f));
        Assert.Equal(2, node.m_enemiesInNode.Count);
        Assert.Contains("no spawn (lobby)", Log);
    }

    [Fact]
    public void SpawnsOutsideOrOnOtherLayoutsGoAhead()
    {
        Start("""{ "NoSpawnZones": [ { "LevelLayout": 8, "Position": { "x": 10 } }, { "LevelLayout": 7, "Position": { "x": 20 } } ] }""");
        Assert.NotNull(Spawn(10f));
        // At 23.5 the spawn is about 3.64 from the centre and goes ahead; at 22 it is about 2.24
        // and is refused. So the default radius lies between these two distances.
        Assert.NotNull(Spawn(23.5f));
        Assert.Null(Spawn(22f));
    }

    [Fact]
    public void CountsStartAgainAfterLevelCleanup()
    {
        Start("""{ "NoSpawnZones": [ { "LevelLayout": 7, "MaxCount": 1 } ] }""");
        Assert.NotNull(Spawn(0f));
        Assert.Null(Spawn(0f));
        GTFO.API.LevelAPI.RaiseLevelCleanup();
        Assert.NotNull(Spawn(0f));
    }
}
