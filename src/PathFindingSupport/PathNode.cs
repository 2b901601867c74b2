using UnityEngine;

namespace PathFindingSupport
{
    /// <summary>
    /// A grid node as the path finder sees it: whether it can be walked and how many units stand
    /// in it.
    /// </summary>
    public class PathNode : Node
    {
        public bool walkable = true;

        private int index;
        private int maxActors;
        private int actors = 0;

        public PathNode(int index, int x, int y, Vector3 midPoint, int maxActors) : base(x, y, midPoint)
        {
            this.index = index;
            this.maxActors = maxActors;
        }

        public int Index
        {
            get { return index; }
        }

        public Vector3 MidPnt
        {
            get { return GetPos(); }
        }

        /// <summary>
        /// A unit may step in while the node is walkable and not full.
        /// </summary>
        public bool CanAddActor()
        {
            return walkable && actors < maxActors;
        }

        public void AddActor()
        {
            actors++;
        }

        public void RemoveActor()
        {
            actors--;
        }
    }
}
