using System.Collections.Generic;
using System.Linq;
using Enemies;
using HarmonyLib;
using UnityEngine;

namespace ColonyTweaks
{
    // Skips enemy spawns inside the configured no-spawn zones. Each zone lets MaxCount enemies
    // through per level; Reset starts the counts again.
    internal static class NoSpawn
    {
        /// <summary>
        /// Enemies each zone has let spawn in this level.
        /// </summary>
        static readonly Dictionary<NoSpawnZone, int> Allowed = new Dictionary<NoSpawnZone, int>();

        public static void Patch(Harmony h) =>
            h.Patch(AccessTools.Method(typeof(EnemyAllocator), nameof(EnemyAllocator.SpawnEnemy)), prefix: new HarmonyMethod(typeof(NoSpawn), nameof(Prefix)));

        public static void Reset() => Allowed.Clear();

        // Returning false skips the game's spawn.
        static bool Prefix(Vector3 position)
        {
            try
            {
                var layout = Plugin.CurrentLayout();
                var inside = Plugin.Cfg.NoSpawnZones.Where(z => z.LevelLayout == layout && (position - z.Position.V).sqrMagnitude <= z.Radius * z.Radius).ToList();
                // A spawn is counted only once every zone around it lets it through.
                var full = inside.FirstOrDefault(z => Allowed.GetValueOrDefault(z) >= z.MaxCount);
                if (full != null) { Plugin.L.LogInfo($"no spawn ({full.Note}): enemy at {position} skipped"); return false; }
                foreach (var z in inside) Allowed[z] = Allowed.GetValueOrDefault(z) + 1;
            }
            catch (System.Exception e) { Plugin.L?.LogError($"no spawn failed: {e}"); }
            return true;
        }
    }
}
