/*
 * After each level build, hides scene objects near configured points. For each enabled entry
 * matching the current layout, it gathers non-trigger colliders on all layers inside the sphere.
 * It then climbs from each collider to the first transform whose name contains NameContains,
 * climbs UpLevels more, and deactivates that object once.
 */
using UnityEngine;

namespace ColonyTweaks
{
    // Finds colliders inside the sphere and deactivates them if their name matches the
    // filter (or the filter is blank), walking up N parents when cfg says to.
    internal static class Remover
    {
        public static void Run()
        {
            var layout = Plugin.CurrentLayout();
            foreach (var r in Plugin.Cfg.RemoveObjects)
            {
                if (!r.Enabled || r.LevelLayout != layout) continue;
                try
                {
                    int n = 0;
                    // Per entry, several colliders can resolve to the same ancestor; instance IDs
                    // keep each object from being counted or logged twice.
                    var seen = new System.Collections.Generic.HashSet<int>();
                    var cols = Physics.OverlapSphere(r.Position.V, r.Radius, ~0, QueryTriggerInteraction.Ignore);
                    for (int i = 0; i < cols.Length; i++)
                    {
                        var c = cols[i]; if (c == null) continue;
                        var tr = c.transform;
                        Transform found = null;
                        int climb = 0;
                        // Examines the collider's own transform plus at most five parents. A name
                        // match on the sixth ancestor is not found.
                        while (climb < 6 && tr != null)
                        {
                            // With a blank filter, the collider's own transform matches at once.
                            if (string.IsNullOrEmpty(r.NameContains) || tr.name.IndexOf(r.NameContains, System.StringComparison.OrdinalIgnoreCase) >= 0) { found = tr; break; }
                            tr = tr.parent; climb++;
                        }
                        if (found == null) { Plugin.L.LogInfo($"remove ({r.Note}): skip '{c.transform.name}' (parent '{c.transform.parent?.name}')"); continue; }
                        tr = found;
                        // Stops at the hierarchy root if UpLevels is larger than the remaining
                        // depth.
                        for (int k = 0; k < r.UpLevels && tr.parent != null; k++) tr = tr.parent;
                        int id = tr.gameObject.GetInstanceID();
                        if (!seen.Add(id)) continue;
                        Plugin.L.LogInfo($"remove ({r.Note}): '{tr.name}' at {tr.position} (parent '{tr.parent?.name}')");
                        tr.gameObject.SetActive(false);
                        n++;
                    }
                    // Reports how many colliders were in range, to tell a wrong position apart
                    // from a wrong name filter.
                    if (n == 0) Plugin.L.LogWarning($"remove ({r.Note}): nothing matched at {r.Position.V} r {r.Radius} ({cols.Length} collider(s) in range)");
                }
                catch (System.Exception e) { Plugin.L?.LogError($"remove failed ({r.Note}): {e}"); }
            }
        }
    }
}
