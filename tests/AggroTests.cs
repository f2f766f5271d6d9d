/*
 * Checks how an enemy chooses its player target. Each test registers players, giving each a hop
 * count in the home node's coverage data. It then spawns one enemy in the home node and runs one
 * frame, during which the choice is made. Players must therefore exist before Enemy is called; a
 * player added later only counts at a later check.
 */
using System.Linq;
using AIGraph;
using Agents;
using Enemies;
using Player;
using UnityEngine;
using Xunit;

namespace ColonyTweaks.Tests;

public class AggroTests : Host
{
    readonly AIG_CourseNode home = new(), away = new();

    public AggroTests()
    {
        AIG_CourseNode.s_allNodes.Add(home);
        AIG_CourseNode.s_allNodes.Add(away);
    }

    // A player in node at x, hops away from the enemy's node.
    PlayerAgent Player(AIG_CourseNode node, float x, int hops = 1, bool alive = true, int dimension = 0)
    {
        var p = new PlayerAgent { CourseNode = node, Position = new Vector3(x, 0f, 0f), Alive = alive, DimensionIndex = dimension };
        PlayerManager.PlayerAgentsInLevel.Add(p);
        var data = new AIG_CoverageData { IsValidNodeDistance = true, m_nodeDistance = hops };
        // Entries are appended in the order players are added, so entry i belongs to the i-th
        // player. Only the home node gets data, so hops count from the enemy's node.
        home.m_playerCoverage.m_coverageDatas = home.m_playerCoverage.m_coverageDatas.Append(data).ToArray();
        return p;
    }

    // An enemy spawned in the home node at the origin, after one frame of the level.
    EnemyAI Enemy(string json = "{}", AgentMode mode = AgentMode.Agressive)
    {
        Start(json);
        var e = EnemyAllocator.SpawnEnemy(home, mode, new Vector3(0f, 0f, 0f));
        // The 10 s frame is far past the default 0.3 s interval, so the first check has run by the
        // time this returns.
        PlayerLoop.RunFrame(10f);
        return e.AI;
    }

    [Fact]
    public void APlayerInTheEnemysNodeWinsOverANearerOne()
    {
        var same = Player(home, 30f);
        Player(away, 1f, hops: 1);
        Assert.Same(same, Enemy().Target?.m_agent);
    }

    [Theory]
    [InlineData(2, 3, 0)]
    [InlineData(2, 2, 1)]
    public void FewerHopsWinThenTheNearer(int hops0, int hops1, int picked)
    {
        var players = new[] { Player(away, 10f, hops0), Player(away, 4f, hops1) };
        Assert.Same(players[picked], Enemy().Target?.m_agent);
    }

    [Fact]
    public void DeadPlayersAndOtherDimensionsAreNeverPicked()
    {
        Player(home, 1f, alive: false);
        Player(home, 2f, dimension: 1);
        var only = Player(away, 50f, hops: 5);
        Assert.Same(only, Enemy().Target?.m_agent);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    public void LeftAloneWhenNotAggressiveNotMasterOrNotInLevel(int which)
    {
        Player(home, 1f);
        SNetwork.SNet.IsMaster = which != 1;
        if (which == 2) GameStateManager.CurrentStateName = eGameStateName.Lobby;
        Assert.Null(Enemy(mode: which == 0 ? AgentMode.Off : AgentMode.Agressive).Target);
    }

    [Fact]
    public void NothingIsRetargetedBeforeTheInterval()
    {
        var first = Player(home, 5f);
        // The interval is 1 s. After the spawn frame's check, 0.5 s is too soon to check again,
        // but a further 0.6 s makes 1.1 s and the nearer player is taken.
        var ai = Enemy("""{ "AggroCheckInterval": 1 }""");
        var nearer = Player(home, 1f);
        PlayerLoop.RunFrame(0.5f);
        Assert.Same(first, ai.Target.m_agent);
        PlayerLoop.RunFrame(0.6f);
        Assert.Same(nearer, ai.Target.m_agent);
    }
}
