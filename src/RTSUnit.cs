using PathFindingSupport;

/// <summary>
/// An entity that moves over the grid.
/// </summary>
public class RTSUnit : RTSEntity
{
    public bool isDummy = false;
    public bool carriesFlag = false;

    private PathNode gridNode;

    /// <summary>
    /// A unit acts while it is enabled and the game is not paused.
    /// </summary>
    public bool IsActive()
    {
        return enabled && !PauseState.IsPaused();
    }

    public bool HasFlag()
    {
        return carriesFlag;
    }

    /// <summary>
    /// Records the unit in the grid node at its position, leaving the one it was in.
    /// </summary>
    public void AddToGrid()
    {
        PathNode node = GridManager.grid.GetNodeForPos(transform.position);
        if (node != gridNode)
        {
            if (gridNode != null)
            {
                gridNode.RemoveActor();
            }
            node.AddActor();
            gridNode = node;
        }
    }
}
