// Replacement for the maker's cloud save (Acme.Cloud.DataService): the game's save entries (bool, int, long, float,
// objects as JSON) kept in the JSON file <Application.persistentDataPath>/DataService.json (RAFT_DATA).
// The file is read when the service is made; Save() writes it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;
using Acme.Cloud.DataService.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UnityEngine;

namespace Acme.Cloud.DataService.Interfaces
{
    public interface IDataService
    {
        bool Has(string key);

        void Delete(string key);

        void Clear();

        void Save();

        bool GetBool(string key);

        int GetInt(string key);

        long GetLong(string key);

        float GetFloat(string key);

        T GetObject<T>(string key);

        void SetBool(string key, bool value);

        void SetInt(string key, int value);

        void SetLong(string key, long value);

        void SetFloat(string key, float value);

        void SetObject(string key, object value);
    }
}

namespace Acme.Cloud.DataService
{
    public class DataService : IDataService
    {
        private readonly Dictionary<string, JToken> _entries = new Dictionary<string, JToken>();

        public DataService()
        {
            if (!File.Exists(FilePath)) return;
            var saved = JsonConvert.DeserializeObject<Dictionary<string, JToken>>(File.ReadAllText(FilePath));
            if (saved == null) return;
            foreach (var entry in saved) _entries[entry.Key] = entry.Value;
        }

        /// Stand-in-only: where the entries are saved.
        public static string FilePath => Path.Combine(Application.persistentDataPath, "DataService.json");

        public bool Has(string key) => _entries.ContainsKey(key);

        public void Delete(string key) => _entries.Remove(key);

        public void Clear() => _entries.Clear();

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(_entries, Formatting.Indented));
        }

        public bool GetBool(string key) => Get<bool>(key);

        public int GetInt(string key) => Get<int>(key);

        public long GetLong(string key) => Get<long>(key);

        public float GetFloat(string key) => Get<float>(key);

        public T GetObject<T>(string key) => Get<T>(key);

        public void SetBool(string key, bool value) => Set(key, value);

        public void SetInt(string key, int value) => Set(key, value);

        public void SetLong(string key, long value) => Set(key, value);

        public void SetFloat(string key, float value) => Set(key, value);

        public void SetObject(string key, object value) => Set(key, value);

        private T Get<T>(string key)
        {
            if (!_entries.TryGetValue(key, out var token) || token == null || token.Type == JTokenType.Null) return default;
            return token.ToObject<T>(Json);
        }

        private void Set(string key, object value)
        {
            _entries[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value, Json);
        }

        private static readonly JsonSerializer Json = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new FieldsResolver()
        });

        /// Saves objects as Unity does: their public and [SerializeField] fields, not their properties.
        private class FieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type type)
            {
                var fields = new List<MemberInfo>();
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    fields.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
                            && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))));
                }

                return fields;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                return property;
            }

            /// Loads as Unity does: an object without a parameterless constructor is made without calling one.
            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var contract = base.CreateObjectContract(objectType);
                if (contract.DefaultCreator == null && !objectType.IsAbstract && !objectType.IsInterface)
                {
                    contract.DefaultCreator = () => System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(objectType);
                }

                return contract;
            }
        }
    }
}
