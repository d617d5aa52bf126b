// Stand-in for the BepInEx mod loader, which no registry serves: only the members DaldaTra calls.
using System;
using BepInEx.Configuration;
using BepInEx.Logging;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string GUID, string Name, string Version) { }
    }

    public class BaseUnityPlugin
    {
        protected ConfigFile Config { get; } = new ConfigFile();
        protected ManualLogSource Logger { get; } = new ManualLogSource();
    }
}

namespace BepInEx.Configuration
{
    public class ConfigFile
    {
        /// <summary>
        /// Unlike BepInEx, no config file is read: each call returns a new entry holding the
        /// default.
        /// </summary>
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description) { return new ConfigEntry<T> { Value = defaultValue }; }
    }

    public class ConfigEntry<T>
    {
        public T Value { get; set; }
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource
    {
        public void LogError(object data) { Console.Error.WriteLine(data); }
    }
}
