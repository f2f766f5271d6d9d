using HarmonyLib;
using LevelGeneration;
using UnityEngine;

namespace ColonyTweaks
{
    // Shifts one spawn zone of a geomorph UP by the configured offset, then everything that
    // builds on it (nodes, doors, items, enemy spawns) follows the transform automatically.
    [HarmonyPatch(typeof(LG_LevelBuilder), nameof(LG_LevelBuilder.PlaceRoot))]
    static class Patch_PlaceRoot
    {
        /// <summary>
        /// Priority.Last so this postfix moves the geomorph after other postfixes on PlaceRoot have
        /// run.
        /// </summary>
        [HarmonyPostfix, HarmonyPriority(Priority.Last)]
        static void Postfix(LG_Zone zone, LG_Geomorph __result)
        {
            try
            {
                if (__result == null || zone == null) return;
                var layout = Plugin.CurrentLayout();
                foreach (var t in Plugin.Cfg.TileShifts)
                {
                    // Layout, dimension, layer and local index must all match. Several matching
                    // entries stack, e.g. +2 and +1.5 lift the zone 3.5.
                    if (!t.Enabled || t.LevelLayout != layout) continue;
                    if ((int)zone.DimensionIndex != t.Dimension) continue;
                    if ((int)zone.Layer.m_type != t.Layer) continue;
                    if ((int)zone.LocalIndex != t.LocalIndex) continue;
                    // Only Y changes, and the X/Z placement is kept. The result is relative to
                    // where the builder put the tile.
                    __result.transform.position += new Vector3(0f, t.OffsetY, 0f);
                    Plugin.L.LogInfo($"tile shift: {__result.name} (zone {t.LocalIndex}) y {t.OffsetY:+0.##;-0.##}");
                }
            }
            catch (System.Exception e) { Plugin.L?.LogError($"tile shift failed: {e}"); }
        }
    }
}
