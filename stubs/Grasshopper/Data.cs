// Stand-in for Grasshopper (the host that loads the plug-in): data paths, the parameter data structure and DataTree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel.Data
{
    public class GH_Path : IComparable<GH_Path>
    {
        readonly int[] m_indices;

        public GH_Path(params int[] args) { m_indices = (int[])(args ?? new int[0]).Clone(); }

        public int Length => m_indices.Length;
        public int this[int index] => m_indices[index];

        public override string ToString() => "{" + string.Join(";", m_indices) + "}";
        public override bool Equals(object obj) => obj is GH_Path other && m_indices.SequenceEqual(other.m_indices);
        public override int GetHashCode() => m_indices.Aggregate(17, (h, i) => h * 31 + i);

        public int CompareTo(GH_Path other)
        {
            for (int i = 0; i < Math.Min(Length, other.Length); i++)
                if (m_indices[i] != other.m_indices[i]) return m_indices[i].CompareTo(other.m_indices[i]);
            return Length.CompareTo(other.Length);
        }
    }

    public interface IGH_Structure
    {
        int PathCount { get; }
        int DataCount { get; }
        bool IsEmpty { get; }
        IList<GH_Path> Paths { get; }
        IList get_Branch(GH_Path path);
        IEnumerable<IGH_Goo> AllData(bool skipNulls);
        void Clear();
    }

    /// <summary>Branches of goo keyed by path, in the order the paths were first used.</summary>
    public class GH_Structure<T> : IGH_Structure where T : IGH_Goo
    {
        /// <summary>
        /// Paths stay in first-use order, unlike Grasshopper, which keeps a structure's paths
        /// sorted.
        /// </summary>
        readonly List<GH_Path> m_paths = new List<GH_Path>();
        readonly Dictionary<GH_Path, List<T>> m_branches = new Dictionary<GH_Path, List<T>>();

        public int PathCount => m_paths.Count;
        public int DataCount => m_branches.Values.Sum(b => b.Count);
        public bool IsEmpty => DataCount == 0;
        public IList<GH_Path> Paths => m_paths.AsReadOnly();
        public IList<List<T>> Branches => m_paths.Select(p => m_branches[p]).ToList();

        public List<T> EnsurePath(GH_Path path)
        {
            if (!m_branches.TryGetValue(path, out var branch))
            {
                m_branches[path] = branch = new List<T>();
                m_paths.Add(path);
            }
            return branch;
        }

        public IList get_Branch(GH_Path path) => m_branches.TryGetValue(path, out var b) ? b : null;

        public void Append(T data, GH_Path path) => EnsurePath(path).Add(data);
        public void AppendRange(IEnumerable<T> data, GH_Path path) => EnsurePath(path).AddRange(data);

        /// <summary>Puts the item at index, filling the branch with nulls up to it.</summary>
        public void Insert(T data, GH_Path path, int index)
        {
            var branch = EnsurePath(path);
            while (branch.Count <= index) branch.Add(default);
            branch[index] = data;
        }

        public IEnumerable<T> FlattenData() => m_paths.SelectMany(p => m_branches[p]);

        public IEnumerable<IGH_Goo> AllData(bool skipNulls) =>
            FlattenData().Where(g => !skipNulls || g != null).Cast<IGH_Goo>();

        public void Clear()
        {
            m_paths.Clear();
            m_branches.Clear();
        }
    }
}

namespace Grasshopper
{
    public class DataTree<T>
    {
        /// <summary>
        /// As in the GH_Structure stub, paths keep first-use order instead of Grasshopper's sorted
        /// order.
        /// </summary>
        readonly List<GH_Path> m_paths = new List<GH_Path>();
        readonly Dictionary<GH_Path, List<T>> m_branches = new Dictionary<GH_Path, List<T>>();

        public int DataCount => m_branches.Values.Sum(b => b.Count);
        public IList<GH_Path> Paths => m_paths.AsReadOnly();

        public void EnsurePath(GH_Path path)
        {
            if (m_branches.ContainsKey(path)) return;
            m_branches[path] = new List<T>();
            m_paths.Add(path);
        }

        public void Add(T data, GH_Path path)
        {
            EnsurePath(path);
            m_branches[path].Add(data);
        }

        public void AddRange(IEnumerable<T> data, GH_Path path)
        {
            EnsurePath(path);
            m_branches[path].AddRange(data);
        }

        public List<T> AllData() => m_paths.SelectMany(p => m_branches[p]).ToList();
    }
}
