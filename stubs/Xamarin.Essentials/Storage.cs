// Stand-in for Xamarin.Essentials' on-device storage: string values kept in a JSON file in the app's data
// folder (MyDocuments, as on Android where it is the app's files folder), so they survive a restart.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Xamarin.Essentials
{
    class Storage
    {
        readonly string name;

        public Storage(string name)
        {
            this.name = name;
        }

        // Found again on each use, so a run that changes HOME gets that device's folder.
        string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.Create), ".xamarin.essentials." + name + ".json");

        public string Get(string key)
        {
            lock (this)
            {
                return Read().TryGetValue(key, out var value) ? value : null;
            }
        }

        public void Set(string key, string value)
        {
            lock (this)
            {
                var values = Read();
                values[key] = value;
                File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
            }
        }

        public bool Remove(string key)
        {
            lock (this)
            {
                var values = Read();
                if (!values.Remove(key))
                {
                    return false;
                }
                File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
                return true;
            }
        }

        Dictionary<string, string> Read()
        {
            return File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
        }
    }
}
