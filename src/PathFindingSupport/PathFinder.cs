/*
 * Searches the grid for a shortest route between two node indices, using per-node cost and
 * back-link arrays, and wraps the nodes found in a NavPath over the same grid.
 */
using System.Collections.Generic;

namespace PathFindingSupport
{
    /// <summary>
    /// Finds the shortest path between two nodes over the walkable cells of a grid, by A* with
    /// steps to the four side neighbours.
    /// </summary>
    public class PathFinder
    {
        private PathGrid grid;

        public PathFinder(PathGrid grid)
        {
            this.grid = grid;
        }

        public PathGrid Grid
        {
            get { return grid; }
        }

        /// <summary>
        /// The path from start to target, or null when none leads there.
        /// </summary>
        public NavPath FindPath(int startIndex, int targetIndex)
        {
            PathNode target = grid.GetNode(targetIndex);
            int[] cost = new int[grid.Count];
            int[] from = new int[grid.Count];
            for (int i = 0; i < cost.Length; i++)
            {
                // int.MaxValue marks a node not yet reached.
                cost[i] = int.MaxValue;
            }

            PriorityQueue<PathNode, int> open = new PriorityQueue<PathNode, int>();
            cost[startIndex] = 0;
            open.Enqueue(grid.GetNode(startIndex), 0);
            PathNode current;
            while (open.TryDequeue(out current, out _))
            {
                // Manhattan distance never overestimates one-cell steps, so the target's first
                // dequeue carries its least cost.
                if (current == target)
                {
                    List<PathNode> nodes = new List<PathNode>();
                    // Follows from[] back to the start, prepending; if start equals target the
                    // path is the start alone.
                    for (int i = targetIndex; i != startIndex; i = from[i])
                    {
                        nodes.Insert(0, grid.GetNode(i));
                    }
                    nodes.Insert(0, grid.GetNode(startIndex));
                    return new NavPath(grid, nodes);
                }
                foreach (PathNode n in grid.GetNeighbours(current))
                {
                    int c = cost[current.Index] + 1;
                    // Unwalkable nodes are never queued, so an unwalkable target gives null unless
                    // it is the start.
                    if (n.walkable && c < cost[n.Index])
                    {
                        cost[n.Index] = c;
                        from[n.Index] = current.Index;
                        // Priority adds Manhattan distance: stepping from (0,0) to (1,0) toward
                        // (2,0) gives 1 + 1 = 2.
                        open.Enqueue(n, c + System.Math.Abs(n.GetX() - target.GetX()) + System.Math.Abs(n.GetY() - target.GetY()));
                    }
                }
            }
            return null;
        }
    }
}
