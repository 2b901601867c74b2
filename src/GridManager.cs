using UnityEngine;
using PathFindingSupport;

/// <summary>
/// Builds the grid the units walk on, xCells by yCells cells of cellSize from origin along x and z.
/// </summary>
public class GridManager : MonoBehaviour
{
    public int xCells = 10;
    public int yCells = 10;
    public float cellSize = 10f;
    public Vector3 origin = Vector3.zero;
    public int maxActorsPerNode = 4;

    public static PathGrid grid;
    private static GridManager s_Instance;
    private PathFinder finder;

    public static GridManager instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(GridManager)) as GridManager;
            }
            return s_Instance;
        }
    }

    void Awake()
    {
        grid = new PathGrid(xCells, yCells, cellSize, origin, maxActorsPerNode);
        finder = new PathFinder(grid);
    }

    public PathFinder GetFinder()
    {
        return finder;
    }
}
