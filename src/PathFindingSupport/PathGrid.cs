using System.Collections.Generic;
using UnityEngine;

namespace PathFindingSupport
{
    /// <summary>
    /// A grid of xCount by yCount square cells lying on x and z from origin. Node indices run row
    /// by row.
    /// </summary>
    public class PathGrid
    {
        private PathNode[] nodes;
        private int xCount;
        private int yCount;
        private float cellSize;
        private Vector3 origin;

        public PathGrid(int xCount, int yCount, float cellSize, Vector3 origin, int maxActorsPerNode)
        {
            this.xCount = xCount;
            this.yCount = yCount;
            this.cellSize = cellSize;
            this.origin = origin;
            nodes = new PathNode[xCount * yCount];
            for (int i = 0; i < nodes.Length; i++)
            {
                Vector3 mid = origin + new Vector3((i % xCount + 0.5f) * cellSize, 0, (i / xCount + 0.5f) * cellSize);
                nodes[i] = new PathNode(i, i % xCount, i / xCount, mid, maxActorsPerNode);
            }
        }

        public int Count
        {
            get { return nodes.Length; }
        }

        public PathNode GetNode(int index)
        {
            return nodes[index];
        }

        public Vector3 GetCellSize()
        {
            return new Vector3(cellSize, 0, cellSize);
        }

        public PathNode GetNodeForPos(Vector3 pos)
        {
            return GetNodeForPos(pos, true);
        }

        /// <summary>
        /// The node whose cell holds the position. Outside the grid: the nearest edge node when
        /// clamping, else null.
        /// </summary>
        public PathNode GetNodeForPos(Vector3 pos, bool clampToGrid)
        {
            int x = (int)System.Math.Floor((pos.x - origin.x) / cellSize);
            int y = (int)System.Math.Floor((pos.z - origin.z) / cellSize);
            if (!clampToGrid && (x < 0 || y < 0 || x >= xCount || y >= yCount))
            {
                return null;
            }
            return nodes[System.Math.Clamp(y, 0, yCount - 1) * xCount + System.Math.Clamp(x, 0, xCount - 1)];
        }

        /// <summary>
        /// The nodes that share a side with this one.
        /// </summary>
        public List<PathNode> GetNeighbours(PathNode n)
        {
            List<PathNode> result = new List<PathNode>();
            if (n.GetX() > 0) result.Add(nodes[n.Index - 1]);
            if (n.GetX() < xCount - 1) result.Add(nodes[n.Index + 1]);
            if (n.GetY() > 0) result.Add(nodes[n.Index - xCount]);
            if (n.GetY() < yCount - 1) result.Add(nodes[n.Index + xCount]);
            return result;
        }
    }
}
