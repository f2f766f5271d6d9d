/*
 * BepInEx entry point that loads the config, applies Harmony patches, hooks the level build and
 * cleanup events, and attaches AggroRule. Cfg is the shared state every feature reads, and it is
 * reloaded at each build start, so edits to the JSON apply from the next level.
 */
using BepInEx;
using BepInEx.Unity.IL2CPP;
using HarmonyLib;
using GTFO.API;
using BepInEx.Logging;

namespace ColonyTweaks;

[BepInPlugin("ColonyTweaks", "ColonyTweaks", "1.0.0")]
[BepInDependency("dev.gtfomodding.gtfo-api")]
public class Plugin : BasePlugin
{
    /// <summary>
    /// Assigned first thing in Load, before any feature can log.
    /// </summary>
    internal static ManualLogSource L = null!;
    internal static TweakConfig Cfg = new TweakConfig();
    public override void Load()
    {
        L = Log;
        Cfg = TweakConfig.Load();
        new Harmony("ColonyTweaks").PatchAll();
        // reset per-level state when the level changes (config reloads, no-spawn flags reset)
        LevelAPI.OnBuildStart += () => { Cfg = TweakConfig.Load(); NoSpawn.Reset(); };
        LevelAPI.OnLevelCleanup += NoSpawn.Reset;
        LevelAPI.OnBuildDone += Walls.Build;
        LevelAPI.OnBuildDone += Remover.Run;
        LevelAPI.OnLevelCleanup += Walls.Clear;
        AddComponent<AggroRule>();
        NoSpawn.Patch(new Harmony("ColonyTweaks.NoSpawn"));
        L.LogInfo($"ColonyTweaks loaded: {Cfg.TileShifts.Count} tile shift(s), {Cfg.Walls.Count} wall(s)");
    }

    // current mission's level layout (RundownManager.ActiveExpedition.LevelLayoutData).
    // 0 if unavailable.
    internal static uint CurrentLayout()
    {
        // Returns 0 when there is no active expedition or when the lookup throws.
        try { return RundownManager.ActiveExpedition?.LevelLayoutData ?? 0; } catch { return 0; }
    }
}
