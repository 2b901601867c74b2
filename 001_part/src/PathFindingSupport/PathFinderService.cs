using System.Threading;

namespace PathFindingSupport
{
    /// <summary>
    /// Handed the path a search found, or null when there is none.
    /// </summary>
    public delegate void PathFinderDelegate(NavPath path);

    /// <summary>
    /// Runs path searches off the main thread, on the grid manager's finder.
    /// </summary>
    public class PathFinderService
    {
        private static PathFinderService s_Instance;

        public static PathFinderService instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = new PathFinderService();
                }
                return s_Instance;
            }
        }

        public void AddWork(int startIndex, int targetIndex, PathFinderDelegate pfd)
        {
            PathFinder finder = GridManager.instance.GetFinder();
            ThreadPool.QueueUserWorkItem(delegate { pfd(finder.FindPath(startIndex, targetIndex)); });
        }
    }
}
