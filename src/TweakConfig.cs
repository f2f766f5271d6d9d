using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;

namespace ColonyTweaks;

/// <summary>
/// Default is 0,0,0. V builds a new Vector3 on every read, so changing it does not change x, y or
/// z.
/// </summary>
public class Vec { public float x { get; set; } public float y { get; set; } public float z { get; set; } public Vector3 V => new Vector3(x, y, z); }

// Lift one spawn zone of a geomorph off the ground by OffsetY.
public class TileShift
{
    public bool Enabled { get; set; } = true;
    /// <summary>
    /// Must equal the active expedition's layout id. An entry left at 0 also matches whenever that
    /// id can't be read.
    /// </summary>
    public uint LevelLayout { get; set; }
    public int Dimension { get; set; }                    // zone.DimensionIndex
    public int Layer { get; set; }                        // zone.Layer.m_type
    public int LocalIndex { get; set; }                   // zone.LocalIndex
    /// <summary>
    /// Units are world units. A negative value lowers the zone instead.
    /// </summary>
    public float OffsetY { get; set; }
    public string Note { get; set; } = "";
}

// An IMPASSABLE invisible wall. Size = [x, y(height), z], RotationY in degrees.
public class Wall
{
    public bool Enabled { get; set; } = true;
    public uint LevelLayout { get; set; }
    public Vec Position { get; set; } = new Vec();
    /// <summary>
    /// Full extents, centred on Position: the default wall reaches 1 each side in x and z, and from
    /// 1.5 below to 1.5 above Position.
    /// </summary>
    public Vec Size { get; set; } = new Vec { x = 2f, y = 3f, z = 2f };
    public float RotationY { get; set; }
    public string Note { get; set; } = "";
}

// Remove objects near Position. NameContains filters what to delete
// (e.g. "mine"); UpLevels walks up the transform hierarchy so an object nested under
// extra containers gets removed. Only matching objects are touched.
public class RemoveObject
{
    public bool Enabled { get; set; } = true;
    public uint LevelLayout { get; set; }
    public Vec Position { get; set; } = new Vec();
    /// <summary>
    /// Radius of the OverlapSphere query around Position.
    /// </summary>
    public float Radius { get; set; } = 1f;
    public string NameContains { get; set; } = "";
    /// <summary>
    /// Applied after the name match. Climbing stops at the root, so levels beyond it are ignored.
    /// </summary>
    public int UpLevels { get; set; }
    public string Note { get; set; } = "";
}

// A zone where no enemies may spawn.
public class NoSpawnZone
{
    public uint LevelLayout { get; set; }
    public Vec Position { get; set; } = new Vec();
    public float Radius { get; set; } = 3f;
    public int MaxCount { get; set; }
    public string Note { get; set; } = "";
}

public class TweakConfig
{
    public List<TileShift> TileShifts { get; set; } = new List<TileShift>();
    public List<Wall> Walls { get; set; } = new List<Wall>();
    public bool ShowWalls { get; set; } = false;          // true = walls get a visible grey cube (debug); false = collider only
    public List<NoSpawnZone> NoSpawnZones { get; set; } = new List<NoSpawnZone>();
    public List<RemoveObject> RemoveObjects { get; set; } = new List<RemoveObject>();

    // Enemies chase whichever player is in their own area (same course node as the enemy,
    // else the nearest). Re-checked every AggroCheckInterval seconds.
    public bool SameAreaAggro { get; set; } = true;
    /// <summary>
    /// Used with a floor of 0.05 s, so 0 or a negative value still means a check 20 times a second.
    /// </summary>
    public float AggroCheckInterval { get; set; } = 0.3f;

    public string WatermarkText { get; set; } = "";

    public bool HideWatermark { get; set; } = false;

    // Config file path (so it can be edited without a rebuild). Searches below GameData/,
    // then next to the plugin dll.
    public static TweakConfig Load()
    {
        var path = Find();
        if (path == null) { Plugin.L?.LogWarning("ColonyTweaks.json not found"); return new TweakConfig(); }
        try
        {
            // Hand-edited files load with property names in any case, comments in the JSON and
            // trailing commas.
            var o = new JsonSerializerOptions { PropertyNameCaseInsensitive = true, ReadCommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
            // A file holding a literal null gives the default config instead of null.
            var c = JsonSerializer.Deserialize<TweakConfig>(File.ReadAllText(path), o) ?? new TweakConfig();
            Plugin.L?.LogInfo($"config: {path}");
            return c;
        }
        catch (Exception e) { Plugin.L?.LogError($"config read failed ({path}): {e.Message}"); return new TweakConfig(); }
    }

    private static string? Find()
    {
        try
        {
            var gd = Path.Combine(BepInEx.Paths.BepInExRootPath, "GameData");
            // Only the first match is used. The order of several copies under GameData is not
            // guaranteed by GetFiles.
            if (Directory.Exists(gd)) { var f = Directory.GetFiles(gd, "ColonyTweaks.json", SearchOption.AllDirectories); if (f.Length > 0) return f[0]; }
            var dir = Path.GetDirectoryName(typeof(Plugin).Assembly.Location) ?? "";
            var p = Path.Combine(dir, "ColonyTweaks.json");
            if (File.Exists(p)) return p;
        }
        catch { }
        // Any IO error during the search counts as not found. Load then returns defaults with no
        // tweaks active.
        return null;
    }
}
