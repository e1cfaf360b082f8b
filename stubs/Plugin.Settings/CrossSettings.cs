// Stand-in for the Plugin.Settings package, which is not served here: string settings kept as
// JSON in a file in the user's local application-data folder, so they survive a restart.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    /// <summary>
    /// Only string values exist here, whereas the package's ISettings also has typed overloads,
    /// Remove and Contains.
    /// </summary>
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue, string fileName = null);
        bool AddOrUpdateValue(string key, string value, string fileName = null);
        void Clear(string fileName = null);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        static readonly Lazy<ISettings> implementation = new Lazy<ISettings>(() => new SettingsImplementation());

        public static ISettings Current => implementation.Value;
    }

    class SettingsImplementation : ISettings
    {
        readonly object locker = new object();

        string PathOf(string fileName) => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
            (fileName ?? "Settings") + ".json");

        Dictionary<string, string> Load(string path) => File.Exists(path)
            ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path))
            : new Dictionary<string, string>();

        public string GetValueOrDefault(string key, string defaultValue, string fileName = null)
        {
            lock (locker)
            {
                return Load(PathOf(fileName)).TryGetValue(key, out var value) ? value : defaultValue;
            }
        }

        public bool AddOrUpdateValue(string key, string value, string fileName = null)
        {
            lock (locker)
            {
                var path = PathOf(fileName);
                var values = Load(path);
                values[key] = value;
                File.WriteAllText(path, JsonConvert.SerializeObject(values));
                return true;
            }
        }

        public void Clear(string fileName = null)
        {
            lock (locker)
            {
                File.Delete(PathOf(fileName));
            }
        }
    }
}
