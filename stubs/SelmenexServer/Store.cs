// Stand-in for the Selmenex backend (not part of this repository): its storage, JSON and XML files in one folder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SelmenexServer
{
    public class Store
    {
        private readonly string _folder;

        public Store(string folder)
        {
            _folder = folder;
            Directory.CreateDirectory(folder);
        }

        public object Lock { get; } = new object();

        public T Read<T>(string name) where T : new()
        {
            var path = Path.Combine(_folder, name);
            return File.Exists(path) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(path)) : new T();
        }

        public void Write<T>(string name, T value)
        {
            File.WriteAllText(Path.Combine(_folder, name), JsonConvert.SerializeObject(value, Formatting.Indented));
        }

        /// <summary>
        /// Keeps the body as received (name.xml) and the records it held (name.json).
        /// </summary>
        public void AddBatch(string kind, string environment, string user, byte[] body, IList records)
        {
            var folder = Path.Combine(_folder, "reports", kind);
            Directory.CreateDirectory(folder);
            var name = $"{DateTime.UtcNow:yyyyMMddHHmmssfffffff}-{Guid.NewGuid():N}";
            File.WriteAllBytes(Path.Combine(folder, name + ".xml"), body);
            var batch = new { Body = name + ".xml", Environment = environment, User = user, Received = DateTimeOffset.UtcNow, Records = records };
            File.WriteAllText(Path.Combine(folder, name + ".json"), JsonConvert.SerializeObject(batch, Formatting.Indented));
        }

        public List<JObject> Batches(string kind)
        {
            var folder = Path.Combine(_folder, "reports", kind);
            if (!Directory.Exists(folder))
            {
                return new List<JObject>();
            }

            return Directory.GetFiles(folder, "*.json").OrderBy(p => p).Select(p => JObject.Parse(File.ReadAllText(p))).ToList();
        }
    }
}
