using System.Collections.Generic;
using UnityEngine;

namespace PathFindingSupport
{
    /// <summary>
    /// One step of a path: its node and the step after it.
    /// </summary>
    public class NavPathPoint
    {
        public PathNode Node;
        public NavPathPoint Next;
    }

    /// <summary>
    /// A path over the grid, from the start node to the target node.
    /// </summary>
    public class NavPath
    {
        private PathGrid grid;
        private List<NavPathPoint> points = new List<NavPathPoint>();

        public NavPath(PathGrid grid, List<PathNode> nodes)
        {
            this.grid = grid;
            for (int i = nodes.Count - 1; i >= 0; i--)
            {
                points.Insert(0, new NavPathPoint { Node = nodes[i], Next = points.Count > 0 ? points[0] : null });
            }
        }

        /// <summary>
        /// The point whose node holds the position, or null when the path does not pass there.
        /// </summary>
        public NavPathPoint GetPointForPos(Vector3 pos)
        {
            PathNode n = grid.GetNodeForPos(pos, false);
            return points.Find(p => p.Node == n && n != null);
        }

        public override string ToString()
        {
            return string.Join(" > ", points.ConvertAll(p => p.Node.ToString()));
        }
    }
}
