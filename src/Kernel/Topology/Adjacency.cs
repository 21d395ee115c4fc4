/*
 * Finds which corners of units meet and groups the matched half-edges into adjacencies.
 * FindAdjacencies compares each pair of joints once and, by their corner difference, links one
 * joint's half-edge to the other's through a HemiAdjacancy. An Adjacency is created only by the
 * first of the two half matches between the same edges, so each one appears once in the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alpha_Build.Kernel.Arrangement;
using Alpha_Build.Kernel.Primitive;
using Alpha_Build.Kernel.Targets;
using Rhino.Geometry;

namespace Alpha_Build.Kernel.Topology
{
    public class Adjacency:IComparable<Adjacency>
    {
        public HemiAdjacancy Connection;

        public override string ToString()
        {
            if (!IsFullConnect())
                return Connection.ToString();
            return $"[{Connection.A}↔{Connection.B}]";
        }

        public Adjacency(HemiAdjacancy connection) => Connection = connection;

        /// <summary>
        /// True when the other halves of A and B are matched to each other as well.
        /// </summary>
        public bool IsFullConnect() => Connection.A.HemiPair.MatchPair == Connection.B.HemiPair;


        public int CompareTo(Adjacency other)
        {
            if (ReferenceEquals(this, other))
                return 0;
            if (other is null)
                return 1;
            
            return Connection.CompareTo(other.Connection);
        }

        public static List<Adjacency> FindAdjacencies(IEnumerable<Joint> _joints)
        {
            var joints = _joints.ToList();
            var ads = new List<Adjacency>();

            for (var i = 0; i < joints.Count - 1; i++)
            {
                var theA = joints[i];
                for (var j = i + 1; j < joints.Count; j++)
                {
                    var theB = joints[j];
                    var diff = theA.Corner - theB.Corner;
                    HemiAdjacancy hemiAd;
                    bool isNew;
                    // Difference 1 links this joint's After half to the other's Before half and 3
                    // does the reverse; 0 and any other value give no link.
                    switch (diff)
                    {
                        case 0:
                            continue;
                        case 1:
                            hemiAd = new HemiAdjacancy(theA.After, theB.Before,out isNew);
                            // isNew is false when the other halves already formed this adjacency,
                            // so the same adjacency is not listed twice.
                            if (isNew)
                                ads.Add(hemiAd.Ad);
                            continue;
                        case 3:
                            hemiAd = new HemiAdjacancy(theA.Before, theB.After,out isNew);
                            if(isNew)
                                ads.Add(hemiAd.Ad);
                            continue;
                    } 
                }
            }
            return ads;
        }
    }
}
