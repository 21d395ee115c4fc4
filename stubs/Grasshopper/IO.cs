// Stand-in for Grasshopper (the host that loads the plug-in): GH_IO archive interfaces and an in-memory chunk.
using System;
using System.Collections.Generic;

namespace GH_IO.Serialization
{
    public interface GH_ISerializable
    {
        bool Write(GH_IWriter writer);
        bool Read(GH_IReader reader);
    }

    public interface GH_IWriter
    {
        void SetString(string item_name, string item_value);
        void SetString(string item_name, int item_index, string item_value);
        void SetInt32(string item_name, int item_value);
        void SetInt32(string item_name, int item_index, int item_value);
        void SetDouble(string item_name, double item_value);
        void SetDouble(string item_name, int item_index, double item_value);
        void SetBoolean(string item_name, bool item_value);
        void SetBoolean(string item_name, int item_index, bool item_value);
        void SetGuid(string item_name, Guid item_value);
        void SetGuid(string item_name, int item_index, Guid item_value);
    }

    public interface GH_IReader
    {
        int ItemCount { get; }
        bool ItemExists(string name);
        bool ItemExists(string name, int index);
        string GetString(string name);
        string GetString(string name, int index);
        int GetInt32(string name);
        int GetInt32(string name, int index);
        double GetDouble(string name);
        double GetDouble(string name, int index);
        bool GetBoolean(string name);
        bool GetBoolean(string name, int index);
        Guid GetGuid(string name);
        Guid GetGuid(string name, int index);
    }

    /// <summary>A named set of items, each keyed by name and optional index; Get* throws for a missing item.</summary>
    public class GH_LooseChunk : GH_IWriter, GH_IReader
    {
        const int NoIndex = int.MinValue;
        /// <summary>
        /// Items live flat in one dictionary keyed by name and index. Unlike Grasshopper's chunk,
        /// there are no nested chunks and no binary or XML serialization.
        /// </summary>
        readonly Dictionary<(string, int), object> m_items = new Dictionary<(string, int), object>();

        public GH_LooseChunk(string name) { Name = name; }

        public string Name { get; }
        public int ItemCount => m_items.Count;

        public bool ItemExists(string name) => m_items.ContainsKey((name, NoIndex));
        public bool ItemExists(string name, int index) => m_items.ContainsKey((name, index));

        void Set(string name, int index, object value) => m_items[(name, index)] = value;

        T Get<T>(string name, int index)
        {
            if (!m_items.TryGetValue((name, index), out var value))
                throw new KeyNotFoundException(index == NoIndex ? $"Item '{name}' not found" : $"Item '{name}' ({index}) not found");
            return (T)value;
        }

        public void SetString(string item_name, string item_value) => Set(item_name, NoIndex, item_value);
        public void SetString(string item_name, int item_index, string item_value) => Set(item_name, item_index, item_value);
        public void SetInt32(string item_name, int item_value) => Set(item_name, NoIndex, item_value);
        public void SetInt32(string item_name, int item_index, int item_value) => Set(item_name, item_index, item_value);
        public void SetDouble(string item_name, double item_value) => Set(item_name, NoIndex, item_value);
        public void SetDouble(string item_name, int item_index, double item_value) => Set(item_name, item_index, item_value);
        public void SetBoolean(string item_name, bool item_value) => Set(item_name, NoIndex, item_value);
        public void SetBoolean(string item_name, int item_index, bool item_value) => Set(item_name, item_index, item_value);
        public void SetGuid(string item_name, Guid item_value) => Set(item_name, NoIndex, item_value);
        public void SetGuid(string item_name, int item_index, Guid item_value) => Set(item_name, item_index, item_value);

        public string GetString(string name) => Get<string>(name, NoIndex);
        public string GetString(string name, int index) => Get<string>(name, index);
        public int GetInt32(string name) => Get<int>(name, NoIndex);
        public int GetInt32(string name, int index) => Get<int>(name, index);
        public double GetDouble(string name) => Get<double>(name, NoIndex);
        public double GetDouble(string name, int index) => Get<double>(name, index);
        public bool GetBoolean(string name) => Get<bool>(name, NoIndex);
        public bool GetBoolean(string name, int index) => Get<bool>(name, index);
        public Guid GetGuid(string name) => Get<Guid>(name, NoIndex);
        public Guid GetGuid(string name, int index) => Get<Guid>(name, index);
    }
}
