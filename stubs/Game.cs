// Stand-ins for the game's own types: plain data that the host (the example or the tests) fills.
// The level builder and the enemy spawn call do only what the plug-in relies on.
using System;
using System.Runtime.CompilerServices;
using Agents;
using AIGraph;
using Enemies;
using Il2CppInterop.Runtime.InteropTypes;
using UnityEngine;

namespace Agents
{
    public enum AgentMode { Off, Agressive }
    public enum AgentTargetDetectionType { }
    public class Agent : Il2CppObjectBase { }
    public class AgentTarget { public Agent m_agent; }
}

namespace Enemies
{
    public class EnemyAgent : Agent
    {
        public bool Alive = true;
        public EnemyAI AI = new EnemyAI();
        public Vector3 Position;
        public int DimensionIndex;
    }

    public class EnemyAI
    {
        public AgentMode Mode;
        public AgentTarget Target;
        public void SetDetectedAgent(Agent agent, AgentTargetDetectionType type) => Target = new AgentTarget { m_agent = agent };
        public void SetTarget(Agent agent) => Target = new AgentTarget { m_agent = agent };
    }

    public static class EnemyAllocator
    {
        // The game's spawn call: a new enemy at position, in courseNode.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static EnemyAgent SpawnEnemy(AIG_CourseNode courseNode, AgentMode mode, Vector3 position)
        {
            var e = new EnemyAgent { Position = position };
            e.AI.Mode = mode;
            courseNode.m_enemiesInNode.Add(e);
            return e;
        }
    }
}

namespace Player
{
    public class PlayerAgent : Agent
    {
        public bool Alive = true;
        public Vector3 Position;
        public int DimensionIndex;
        public AIG_CourseNode CourseNode;
    }

    public static class PlayerManager { public static Il2CppSystem.Collections.Generic.List<PlayerAgent> PlayerAgentsInLevel = new(); }
}

namespace AIGraph
{
    public class AIG_CourseNode : Il2CppObjectBase
    {
        public static Il2CppSystem.Collections.Generic.List<AIG_CourseNode> s_allNodes = new();
        public Il2CppSystem.Collections.Generic.List<EnemyAgent> m_enemiesInNode = new();
        public AIG_PlayerCoverage m_playerCoverage = new();
    }

    // One entry a player slot: how many node hops that player is from this node.
    public class AIG_PlayerCoverage { public AIG_CoverageData[] m_coverageDatas = new AIG_CoverageData[0]; }
    public class AIG_CoverageData { public bool IsValidNodeDistance; public int m_nodeDistance; }
}

namespace SNetwork
{
    public static class SNet { public static bool IsMaster; }
}

namespace LevelGeneration
{
    public class LG_Layer { public int m_type; }
    public class LG_Zone { public int DimensionIndex; public LG_Layer Layer = new(); public int LocalIndex; }
    public class LG_Geomorph : MonoBehaviour { public LG_Geomorph(IntPtr ptr) : base(ptr) { } }

    public static class LG_LevelBuilder
    {
        // Places the zone's root geomorph at position.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LG_Geomorph PlaceRoot(LG_Zone zone, Vector3 position)
        {
            var g = new GameObject($"Geomorph_D{zone.DimensionIndex}_L{zone.Layer.m_type}_Z{zone.LocalIndex}").AddComponent<LG_Geomorph>();
            g.transform.position = position;
            return g;
        }
    }
}

public enum eGameStateName { Lobby, InLevel }
public static class GameStateManager { public static eGameStateName CurrentStateName; }

public class ExpeditionData { public uint LevelLayoutData; }
public static class RundownManager { public static ExpeditionData ActiveExpedition; }

// The game's watermark UI.
public class PUI_Watermark : MonoBehaviour
{
    public PUI_Watermark(IntPtr ptr) : base(ptr) { }
    public string Text = "";
    // Writes the game's own text on screen.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateWatermark() => Text = "game build";
}
