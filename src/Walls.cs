/*
 * Walls are created on each build and destroyed on cleanup, with Made holding every wall this
 * class has spawned. Build calls Clear first, so repeated builds never stack walls.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ColonyTweaks
{
    // Builds the configured invisible walls after each level build. Each is a collider-only
    // GameObject on a layer borrowed from the floor beneath it, so it stops whatever the
    // floor stops (players, shots, the lot).
    internal static class Walls
    {
        /// <summary>
        /// Static, so walls from one build stay tracked until the next Clear.
        /// </summary>
        static readonly List<GameObject> Made = new List<GameObject>();

        public static void Build()
        {
            Clear();
            var layout = Plugin.CurrentLayout();
            foreach (var w in Plugin.Cfg.Walls)
            {
                if (!w.Enabled || w.LevelLayout != layout) continue;
                try
                {
                    var go = new GameObject("ColonyTweaks_Wall");
                    go.transform.position = w.Position.V;
                    go.transform.rotation = Quaternion.Euler(0f, w.RotationY, 0f);
                    int layer = 0;
                    // The ray starts 0.5 above the wall position and reaches 30 units down. If
                    // nothing is hit, the wall stays on layer 0.
                    if (Physics.Raycast(w.Position.V + Vector3.up * 0.5f, Vector3.down, out RaycastHit hit, 30f))
                        layer = hit.collider.gameObject.layer;
                    go.layer = layer;
                    var col = go.AddComponent<BoxCollider>();
                    col.size = w.Size.V;
                    if (Plugin.Cfg.ShowWalls)
                    {
                        var vis = GameObject.CreatePrimitive(PrimitiveType.Cube);
                        // Removes the cube's own collider so only the BoxCollider blocks. Unity's
                        // Destroy takes effect at the end of the frame.
                        UnityEngine.Object.Destroy(vis.GetComponent<Collider>());
                        vis.transform.SetParent(go.transform, false);
                        // A primitive cube is one unit per side, so scaling it by Size matches the
                        // BoxCollider's extent.
                        vis.transform.localScale = w.Size.V;
                    }
                    Made.Add(go);
                    Plugin.L.LogInfo($"wall: {w.Note} at {w.Position.V} size {w.Size.V} layer {layer}");
                }
                catch (System.Exception e) { Plugin.L?.LogError($"wall failed ({w.Note}): {e}"); }
            }
        }

        public static void Clear()
        {
            // Entries Unity has already destroyed compare equal to null and are skipped.
            foreach (var go in Made) if (go != null) UnityEngine.Object.Destroy(go);
            Made.Clear();
        }
    }
}
