/*
 * Holds one level's instances. The constructor numbers each cell by its position, sets the cell's
 * Host, and registers the four corners of every cell in a PointGrid. Corners that land in the same
 * grid branch are compared pairwise to find adjacencies, and these are kept sorted. The joint
 * topologies map each cell to fuses from its corners to the other corners that share a grid point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alpha_Build.AlphaBuild.Cells;
using Alpha_Build.AlphaBuild.Targets;
using Alpha_Build.AlphaBuild.Topology;
using Rhino;

namespace Alpha_Build.AlphaBuild.Primitive
{
    public class Story : List<Instance_Unit>
    {
        public int LevelIndex;
        public Arrangement Owner;
        public PointGrid Grid;
        /// <summary>
        /// Needs Owner to be set, and its Heights to contain LevelIndex.
        /// </summary>
        public int Height => Owner.Heights[LevelIndex];
        private List<Adjacancy> adjacencies = new List<Adjacancy>();

        /// <summary>
        /// Any earlier Id is overwritten with the list position. The grid is filled before the
        /// adjacency search, because that search walks the grid's branches.
        /// </summary>
        public Story(Arrangement owner, int levelIndex, IEnumerable<Instance_Unit> items):base(items)
        {
            for (int i = 0; i < Count; i++)
            {
                var cell = this[i];
                cell.Id = i;
                cell.Host = this;
            }
            LevelIndex = levelIndex;
            Owner = owner;
            Grid=new PointGrid(this);
            FillGrid();
            // A branch with a single joint has no neighbour and cannot produce an adjacency.
            foreach (var item in Grid.Branches.Where(i=>i.Count>1))
            {
                adjacencies.AddRange(FindAdjacencies(item));
            }
            adjacencies.Sort();
        }

        /// <summary>
        /// Every cell must have at least four corners, so cells built with the parameterless
        /// constructor make this fail.
        /// </summary>
        private void FillGrid()=>ForEach(cell =>
        {
            for (int i = 0; i < 4; i++)
                Grid.Add(new Joint(cell, (Q)i),cell.Corners[i]);
        });

        public Adjacancy[] Adjacencies => adjacencies.ToArray();

        /// <summary>
        /// Each joint in a branch of n joints gets n-1 fuses, so a branch of 3 joints adds 6 fuses.
        /// ToDictionary throws if the same instance appears twice in the story.
        /// </summary>
        public JointTopology CreateAllJointTopology()
        {
            JointTopology joints = new JointTopology(this.ToDictionary(i=>i,i=>new List<Fuse>()));            

            foreach (var item in Grid.Branches)
            {
                if (item.Count < 2) continue;
                var graph = item.ToList();
                foreach (var vertex in graph)
                {
                    var target = graph.ToList();
                    target.Remove(vertex);
                    joints[vertex.Owner].AddRange(target.Select(i=>new Fuse(vertex,i)));
                }
            }
            return joints;
        }

        /// <summary>
        /// Works the same way as CreateAllJointTopology, but keeps only the fuses for which
        /// IsCommon holds.
        /// </summary>
        public JointTopology CreateCommonJointTopology()
        {
            JointTopology joints = new JointTopology(this.ToDictionary(i => i, i => new List<Fuse>()));

            foreach (var item in Grid.Branches)
            {
                if (item.Count < 2) continue;
                var graph = item.ToList();
                foreach (var vertex in graph)
                {
                    var target = graph.ToList();
                    target.Remove(vertex);
                    joints[vertex.Owner].AddRange(target.Select(i => new Fuse(vertex, i)).Where(i=>i.IsCommon()));
                }
            }
            return joints;
        }

        /// <summary>
        /// Visits each unordered pair of joints once. A corner difference of 1 or 3 pairs the
        /// facing edges, 0 means two cells share the same corner at one point and throws, and any
        /// other value adds nothing.
        /// </summary>
        private static List<Adjacancy> FindAdjacencies(IEnumerable<Joint> _joints)
        {
            var joints = _joints.ToList();
            var _adjacencies = new List<Adjacancy>();
            for (int i=0; i < joints.Count -1; i++)
            {
                var j1 = joints[i];
                for(int j = i + 1; j < joints.Count; j++)
                {
                    var j2=joints[j];
                    switch ((int)(j1.Corner-j2.Corner))
                    {
                        case 1:
                            // The out flag decides whether the two half edges form an adjacency,
                            // and only then is it recorded.
                            var ad1 = new HemiAdjacancy(j1.After, j2.Before, out var m1);
                            if (m1) _adjacencies.Add(ad1.Ad);
                            break;
                        case 3:
                            var ad2 = new HemiAdjacancy(j1.Before, j2.After, out var m2);
                            if (m2) _adjacencies.Add(ad2.Ad);
                            break;
                        case 0:
                            throw new Exception($"Overlapped Cells: {j1} with {j2} ");
                    }
                    
                }
            }
            return _adjacencies;
        }
    }
}
