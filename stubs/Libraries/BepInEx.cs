// Plain stand-in for BepInEx (BepInEx, BepInEx.Configuration, BepInEx.Logging), not that loader:
// the plugin attributes, a plugin base with its logger and config file, and the config folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using BepInEx.Configuration;
using BepInEx.Logging;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public string GUID { get; }
        public string Name { get; }
        public string Version { get; }
        public BepInPlugin(string GUID, string Name, string Version) { this.GUID = GUID; this.Name = Name; this.Version = Version; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInProcess : Attribute
    {
        public BepInProcess(string ProcessName) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInDependency : Attribute
    {
        public enum DependencyFlags { HardDependency = 1, SoftDependency = 2 }
        public BepInDependency(string DependencyGUID, DependencyFlags Flags) { }
    }

    public static class Paths
    {
        /// <summary>BepInEx/config under the working folder, created when missing.</summary>
        public static string ConfigPath => Directory.CreateDirectory(Path.Combine(Directory.GetCurrentDirectory(), "BepInEx", "config")).FullName;
    }

    /// <summary>A plugin: its logger is named after its BepInPlugin name, its config file after its GUID.</summary>
    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        protected ManualLogSource Logger { get; }
        public ConfigFile Config { get; }

        protected BaseUnityPlugin()
        {
            var info = (BepInPlugin)Attribute.GetCustomAttribute(GetType(), typeof(BepInPlugin));
            Logger = new ManualLogSource(info.Name);
            Config = new ConfigFile(Path.Combine(Paths.ConfigPath, info.GUID + ".cfg"));
        }
    }
}

namespace BepInEx.Configuration
{
    public class ConfigEntry<T>
    {
        public T Value { get; set; }
    }

    /// <summary>An ini-style file: [Section] lines, then "Key = value" lines.</summary>
    public class ConfigFile
    {
        private readonly string path;
        public ConfigFile(string path) { this.path = path; }

        /// <summary>The value in the file when the entry is there; else the entry is written with its default.</summary>
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            List<string> lines = File.Exists(path) ? File.ReadAllLines(path).ToList() : new List<string>();
            int start = lines.FindIndex(l => l.Trim() == "[" + section + "]");
            for (int i = start + 1; start >= 0 && i < lines.Count && !lines[i].TrimStart().StartsWith("["); i++)
            {
                string[] kv = lines[i].Split('=', 2);
                if (kv.Length == 2 && kv[0].Trim() == key)
                    return new ConfigEntry<T> { Value = (T)Convert.ChangeType(kv[1].Trim(), typeof(T), CultureInfo.InvariantCulture) };
            }
            string text = defaultValue is bool b ? (b ? "true" : "false") : Convert.ToString(defaultValue, CultureInfo.InvariantCulture);
            var entry = new[] { "## " + description, key + " = " + text, "" };
            if (start < 0) lines.AddRange(new[] { "[" + section + "]" }.Concat(entry));
            else lines.InsertRange(start + 1, entry);
            File.WriteAllLines(path, lines);
            return new ConfigEntry<T> { Value = defaultValue };
        }
    }
}

namespace BepInEx.Logging
{
    /// <summary>Prints one line a message, with its level and the source's name.</summary>
    public class ManualLogSource
    {
        private readonly string name;
        public ManualLogSource(string name) { this.name = name; }
        public void LogInfo(object data) { Console.WriteLine($"[Info   :{name}] {data}"); }
        public void LogError(object data) { Console.WriteLine($"[Error  :{name}] {data}"); }
    }
}
