/*
 * Pairs hemi targets of two cells that meet at one grid point, found by comparing the corners of
 * the joints gathered there. Instances sort by their connection so a story can keep them ordered.
 */
using Alpha_Build.AlphaBuild.Targets;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alpha_Build.AlphaBuild.Topology
{
    public class Adjacency : IAdjacent, IComparable<Adjacency>
    {
        public HemiAdjacancy Connection;
        public override string ToString()
            => IsFullConnect() 
            ? $"[{Connection.A}↔{Connection.B}]" 
            : Connection.ToString();
        HemiTarget IAdjacent.Alpha => Connection.A;
        HemiTarget IAdjacent.Beta => Connection.B;
        public Adjacency(HemiAdjacancy connection)
        {
            Connection = connection; 
        }
        /// <summary>
        /// The connection is full only when A's matched hemi pair is exactly B's hemi pair;
        /// ToString brackets it only then.
        /// </summary>
        public bool IsFullConnect()
            => Connection.A.HemiPair.MatchPair == Connection.B.HemiPair;
        /// <summary>
        /// Reference equality gives 0, and a null other sorts first; otherwise the connections
        /// decide.
        /// </summary>
        public int CompareTo(Adjacency other) => this == other ? 0 : other == null ? 1 : Connection.CompareTo(other.Connection);
        /// <summary>
        /// Each unordered pair of joints is checked once. A corner difference of 1 or 3 links
        /// facing hemis, kept only when the HemiAdjacancy constructor reports success. Equal
        /// corners mean two cells claim one corner and throw, and other differences are ignored.
        /// </summary>
        public static List<Adjacency> FindAdjacencies(IEnumerable<Joint> _joints)
        {
            List<Joint> joints = _joints.ToList();
            List<Adjacency> ret = new List<Adjacency>();
            for (int i = 0; i < joints.Count- 1; i++)
            {
                Joint j1 = joints[i];
                for (int j = i + 1; j < joints.Count; j++)
                {
                    Joint j2 = joints[j];
                    switch ((int)(j1.Corner - j2.Corner))
                    {
                        case 1:
                            var ad1 = new HemiAdjacancy(j1.After, j2.Before, out bool adjRes1);
                            if (adjRes1) ret.Add(ad1.Ad);
                            break;
                        case 3:
                            var ad2 = new HemiAdjacancy(j1.Before, j2.After, out bool adjRes2);
                            if (adjRes2) ret.Add(ad2.Ad);
                            break;
                        case 0:
                            throw new Exception($"Overlapped Cells: {j1} with {j2} ");
                        default:
                            break;
                    }
                }
            }
            return ret;
        }
    }
}
