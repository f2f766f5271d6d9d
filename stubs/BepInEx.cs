// Stand-ins for BepInEx 6 (IL2CPP build) and the game's modding API (GTFO.API). Not the real
// loaders: the host (the example or the tests) creates the plug-in, calls Load and raises the
// level events itself.
using System;
using System.Reflection;
using BepInEx.Logging;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public string Name;
        public BepInPlugin(string guid, string name, string version) { Name = name; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInDependency : Attribute
    {
        public BepInDependency(string guid) { }
    }

    public static class Paths
    {
        // Set by the host before it loads plug-ins.
        public static string BepInExRootPath { get; set; } = "";
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource
    {
        public string SourceName { get; }
        public ManualLogSource(string name) { SourceName = name; }
        void Write(string level, object data) => Console.Out.WriteLine($"[{level,-7}:{SourceName,12}] {data}");
        public void LogInfo(object data) => Write("Info", data);
        public void LogWarning(object data) => Write("Warning", data);
        public void LogError(object data) => Write("Error", data);
    }
}

namespace BepInEx.Unity.IL2CPP
{
    public abstract class BasePlugin
    {
        public ManualLogSource Log { get; }
        protected BasePlugin() { Log = new ManualLogSource(GetType().GetCustomAttribute<BepInPlugin>()?.Name ?? GetType().Name); }
        public abstract void Load();
        // Puts a new T on a GameObject of its own, as the IL2CPP build does for injected classes.
        public T AddComponent<T>() where T : UnityEngine.Component => new UnityEngine.GameObject(typeof(T).Name).AddComponent<T>();
    }
}

namespace GTFO.API
{
    public static class LevelAPI
    {
        public static event Action OnBuildStart, OnBuildDone, OnLevelCleanup;
        // Raised by the host in the game's order: build start, build done, cleanup.
        public static void RaiseBuildStart() => OnBuildStart?.Invoke();
        public static void RaiseBuildDone() => OnBuildDone?.Invoke();
        public static void RaiseLevelCleanup() => OnLevelCleanup?.Invoke();
    }
}
