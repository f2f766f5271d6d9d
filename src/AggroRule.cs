/*
 * Periodically retargets enemies on the host, so each aggressive enemy chases a player in its own
 * course node or, failing that, the player fewest coverage hops away. Update walks every node's
 * enemy list and calls Pick for each living aggressive enemy. When the pick differs from the
 * enemy's current target, it calls Retarget, which applies the choice through a reflected
 * SetTarget and then SetDetectedAgent. The reflection result lives in static fields, so the lookup
 * is shared and done once per process. Any exception in a pass is logged and delays the next pass
 * by five seconds.
 */
using System.Reflection;
using Agents;
using UnityEngine;
using Enemies;
using Player;
using AIGraph;

namespace ColonyTweaks
{
    public class AggroRule : MonoBehaviour
    {
        private float _timer;
        private static MethodInfo _setTarget;
        private static bool _looked;
        public AggroRule(System.IntPtr ptr) : base(ptr) { }

        private void Update()
        {
            var cfg = Plugin.Cfg; if (cfg == null || !cfg.SameAreaAggro) return;
            _timer -= Time.deltaTime; if (_timer > 0f) return;
            // The timer is reset before the try block, so the catch's 5-second backoff overrides
            // it. A configured interval of 0 still becomes 0.05s.
            _timer = Mathf.Max(0.05f, cfg.AggroCheckInterval);
            try
            {
                // Only the session master retargets, and only while the game is in the level
                // state.
                if (!SNetwork.SNet.IsMaster || GameStateManager.CurrentStateName != eGameStateName.InLevel) return;
                var players = PlayerManager.PlayerAgentsInLevel;
                if (players == null || players.Count == 0) return;
                var nodes = AIG_CourseNode.s_allNodes;
                if (nodes == null) return;
                foreach (var node in nodes)
                {
                    var enemies = node?.m_enemiesInNode;
                    if (enemies == null || enemies.Count == 0) continue;
                    for (int i = 0; i < enemies.Count; i++)
                    {
                        var e = enemies[i];
                        if (e == null || !e.Alive || e.AI == null || e.AI.Mode != AgentMode.Agressive) continue;
                        var pick = Pick(e, node, players);
                        if (pick == null) continue;
                        // Reading the current target is guarded on its own. If that read fails,
                        // cur stays null and the enemy is simply retargeted.
                        Agent cur = null; try { cur = e.AI.Target?.m_agent; } catch { }
                        // Compares native pointers rather than managed wrappers, because two
                        // wrappers can refer to the same game object.
                        if (cur != null && cur.Pointer == pick.Pointer) continue;
                        Retarget(e, pick);
                    }
                }
            }
            catch (System.Exception e) { Plugin.L?.LogError($"aggro rule failed: {e.Message}"); _timer = 5f; }
        }

        // same course node as the enemy wins over distance; otherwise nearest by node coverage
        private static PlayerAgent Pick(EnemyAgent enemy, AIG_CourseNode node, Il2CppSystem.Collections.Generic.List<PlayerAgent> players)
        {
            var ep = enemy.Position;

            PlayerAgent same = null; float sameBest = float.MaxValue;
            PlayerAgent nearest = null; int nearestHops = int.MaxValue; float nearestD2 = float.MaxValue;

            for (int i = 0; i < players.Count; i++)
            {
                var p = players[i];
                // Dead players and players in another dimension are never candidates.
                if (p == null || !p.Alive || p.DimensionIndex != enemy.DimensionIndex) continue;
                float d2 = (p.Position - ep).sqrMagnitude;

                var pn = p.CourseNode;
                if (pn != null && pn.Pointer == node.Pointer)
                {
                    // same node, no topology needed: plain distance
                    if (d2 < sameBest) { sameBest = d2; same = p; }
                    continue;
                }

                // With no valid coverage entry, a player ranks after every player that has one,
                // and distance breaks the tie.
                int hops = 9999;
                try
                {
                    var cd = node.m_playerCoverage?.m_coverageDatas;
                    // The coverage array is indexed with the same i as the player list.
                    if (cd != null && i < cd.Length && cd[i] != null && cd[i].IsValidNodeDistance) hops = cd[i].m_nodeDistance;
                }
                catch { }
                if (hops < nearestHops || (hops == nearestHops && d2 < nearestD2))
                { nearestHops = hops; nearestD2 = d2; nearest = p; }
            }
            // A same-node player always wins. For example, player A 20m away in the enemy's node
            // beats player B 5m away one hop off.
            return same ?? nearest;
        }

        // explicit target + detection. SetTarget(Agent) is looked up once and, when present,
        // called as a plain method; SetDetectedAgent is always applied afterwards.
        private static void Retarget(EnemyAgent enemy, PlayerAgent want)
        {
            try
            {
                if (!_looked)
                {
                    // Set before the lookup, so a missing method is not searched for again.
                    _looked = true;
                    _setTarget = HarmonyLib.AccessTools.Method(typeof(EnemyAI), "SetTarget", new[] { typeof(Agent) });
                    Plugin.L.LogInfo($"aggro rule: SetTarget(Agent) {(_setTarget != null ? "found" : "not found, using SetDetectedAgent only")}");
                }
                _setTarget?.Invoke(enemy.AI, new object[] { want.Cast<Agent>() });
            }
            catch (System.Exception e) { Plugin.L.LogWarning($"SetTarget failed: {e.Message}"); _setTarget = null; }

            // Lies outside the try, so it runs even if SetTarget threw. An exception here
            // propagates to Update's catch.
            enemy.AI.SetDetectedAgent(want, (AgentTargetDetectionType)4);
        }
    }
}
