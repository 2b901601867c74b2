using System.Collections.Concurrent;
using System.Threading;

namespace PathFindingSupport
{
    /// <summary>
    /// Handed the path a search found, or null when there is none.
    /// </summary>
    public delegate void PathFinderDelegate(NavPath path);

    /// <summary>
    /// Runs path searches in turn on a worker thread of its own, off the main thread, on the grid
    /// manager's finder.
    /// </summary>
    public class PathFinderService
    {
        private static PathFinderService s_Instance;
        private BlockingCollection<ThreadStart> work = new BlockingCollection<ThreadStart>();

        public static PathFinderService instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = new PathFinderService();
                    Thread worker = new Thread(s_Instance.Run);
                    worker.IsBackground = true;
                    worker.Start();
                }
                return s_Instance;
            }
        }

        private void Run()
        {
            foreach (ThreadStart job in work.GetConsumingEnumerable())
            {
                job();
            }
        }

        public void AddWork(int startIndex, int targetIndex, PathFinderDelegate pfd)
        {
            PathFinder finder = GridManager.instance.GetFinder();
            work.Add(delegate { pfd(finder.FindPath(startIndex, targetIndex)); });
        }
    }
}
