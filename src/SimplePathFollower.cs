/*
 * Moves a unit along grid paths that are searched on a worker thread. Update runs a state machine
 * in state: at 0 it queues a search from the unit's cell to the target's cell with
 * PathFinderService, at 1 it waits, and the delegate's stored result makes it 2. The next Update
 * walks that path for one DoUpdate step, drops state to 0 and, if the unit still qualifies, queues
 * a new search from its new position. path and state are shared with the worker and are written
 * only under lock(this). DoUpdate steers toward the next path cell plus a random offset, slows
 * near a terminal target, picks an animation state and moves only onto positions still on the
 * path.
 */
using UnityEngine;
using PathFindingSupport;

public class SimplePathFollower : Navigator
{
	public bool debugPathfinding = false;
    public GameObject labelTemplate = null;

    /// <summary>
    /// 0 means free to queue a search, 1 means a search is queued and path is null, and 2 means the
    /// delegate has stored a path that Update has not yet walked.
    /// </summary>
    protected int state = 0;
    private PathFinderDelegate pfd = null;
    protected NavPath path = null;
    private Vector3 targetPos = Vector3.zero;
    private Vector3 prevTargetPos = Vector3.zero;
    private Vector3 prevStartPos = Vector3.zero;
    /// <summary>
    /// Random horizontal offset added to the steering point. It is rerolled only when the next path
    /// cell changes, so the unit aims at one fixed spot per cell.
    /// </summary>
    private Vector3 jitter = Vector3.zero;
    private Vector3 jitterScale = Vector3.zero;
    private PathNode startPathNode = null;
    private PathNode targetPathNode = null;
    private Node oldTargetNode = null;
    private PathFinder pathFinder = null;
    private float moveRate = 0f;
    private float turnRate = 0f;
    private bool oldFlagState = false;
    /// <summary>
    /// Refreshed from SlowAtTarget whenever a search is queued. When the unit is also on the last
    /// path segment, it turns on the slowdown in DoUpdate.
    /// </summary>
    protected bool targetIsTerminal = false;
    private static bool debugNoMovement = false;
   
    public override void OnStart()
    {
		if (debugPathfinding)
		{
			Debug.Log("" + GetInstanceID() + ".OnStart() begin");
		}
		
		base.OnStart();
        pathFinder = GridManager.instance.GetFinder();
        jitterScale = GridManager.grid.GetCellSize() * 0.2f;
		
		if (debugPathfinding)
		{
			Debug.Log("" + GetInstanceID() + ".OnStart() end");
		}
	}
	
	public override void SetTarget(Node n, bool jumpToTargetOrientation)
	{
		if (debugPathfinding)
		{
	        Debug.Log("" + GetInstanceID() + ".SetTarget("+n.GetX()+":"+n.GetY()+", "+jumpToTargetOrientation+") begin");
		}

        // Dropping the held path and returning state to 0 makes the next Update queue a search
        // toward the new target.
        ResetState();
        base.SetTarget(n, jumpToTargetOrientation);
       
        if (debugPathfinding)
        {
            Debug.Log("" + GetInstanceID() + ".SetTarget(...) end");
        }
    }

    public override void ResetState()
    {
        lock (this)
        {
            path = null;
            state = 0;
        }
    }
    
    /// <summary>
    /// Creates the completion delegate on the first call and returns that same instance afterwards,
    /// so every queued search reports through one closure over this follower.
    /// </summary>
    public PathFinderDelegate GetPathFinderDelegate(Node n)
    {
        if (pfd == null)
        {
            // The name is read here on the main thread, since the delegate runs on the worker.
            string followerName = name;
            pfd = delegate (NavPath np)
            {
                // A result is kept only while a search is pending or no path is held, so a late
                // result cannot overwrite a path that is already in use. The check is made under the
                // lock, so Update cannot change the state between the check and the write.
                lock(this)
                {
                    if (state == 1 || path == null)
                    {
                        path = np;
                        state = 2;
                    }
                    else
                    {
                        Debug.LogWarning("" + followerName + ": Uh, state has changed out from under us.  Now is: " + state);
                    }
                }
            };
        }
        
        return pfd;
    }

    public void Update()
    {
        if (debugPathfinding)
        {
            Debug.Log("" + GetInstanceID() + ".Update() => state=" + state + ", unit.IsActive=" + unit.IsActive() + " begin");
        }

        if (state > 0)
        {
            lock (this)
            {
                // While a search is pending, path is null, so the unit moves only on a frame after
                // a result has been stored.
                if (path != null)
                {
                    DoUpdate(path, Time.deltaTime);
                }
                
                // After one step on a delivered path, state returns to 0, so the block below can
                // queue a fresh search in this same frame. Each stored path therefore drives a
                // single DoUpdate.
                if (state == 2)
                {
                    state = 0;
                }
            }
        }

        // If we are currently unpaused and have a path update, then refresh the path.
        if (state == 0 && unit.IsActive() && unit.isDummy == false && GetTarget() != null)
        {
            Node tNode = GetTarget();

            targetIsTerminal = SlowAtTarget();

            if (oldTargetNode == null || oldTargetNode != tNode)
            {
                if (tNode != null)
                {
                    if (debugPathfinding)
                    {
                        Debug.Log("" + GetInstanceID() + ".Update() => oldTargetNode=" + oldTargetNode + ", tNode=" + tNode + "/" + tNode.GetPos());
                    }
                    
                    targetPos = tNode.GetPos();
                    targetPathNode = pathFinder.Grid.GetNodeForPos(targetPos);
                    oldTargetNode = tNode;
                }
            }

            if (prevStartPos != transform.position || startPathNode == null)
            {
                if (debugPathfinding)
                {
                    Debug.Log("" + GetInstanceID() + ".Update() Recording previous start position...");
                }
                
                prevStartPos = transform.position;
                startPathNode = pathFinder.Grid.GetNodeForPos(prevStartPos);
            }

            // Clearing path and setting state to 1 before AddWork means a result delivered right
            // away finds state 1 and is kept.
            lock (this)
            {
                path = null;
                state = 1;
            }

            // Kick off the async path search job
            PathFinderService.instance.AddWork(startPathNode.Index, targetPathNode.Index, GetPathFinderDelegate(tNode));
        }

        if (debugPathfinding)
        {
            Debug.Log("" + GetInstanceID() + ".Update() => targetIsTerminal=" + targetIsTerminal + " end");
        }
    }

    public void DoUpdate(NavPath curPath, float timeSinceLastUpdate)
    {
        if (debugPathfinding)
        {
            Debug.Log("" + GetInstanceID() + ".DoUpdate(" + curPath + ") begin");
        }

        bool isLastPath = false;
        // When the recorded start position lies on no point of the path, np is null and targetPos
        // keeps its last value, so the unit heads on toward its previous steering point.
        NavPathPoint np = curPath.GetPointForPos(prevStartPos);

        if (np != null)
        {
            if (debugPathfinding)
            {
                Debug.Log("A");
            }

            NavPathPoint nextNp = np.Next;
            
            // Go for the next node in the path
            if (nextNp != null)
            {
                if (debugPathfinding)
                {
                    Debug.Log("B");
                }
                
                targetPos = nextNp.Node.MidPnt;
                            
                // We're actually close to its last target
                if (nextNp.Next == null)
                {
                    if (debugPathfinding)
                    {
                        Debug.Log("C");
                    }
                    
                    isLastPath = true;
                }
            
                if (debugPathfinding)
                {
                    Debug.Log("D");
                }
                            
                if (prevTargetPos != targetPos)
                {
                    if (debugPathfinding)
                    {
                        Debug.Log("E");
                    }
                    
                    jitter = Random.insideUnitSphere;
                    jitter.x *= jitterScale.x;
                    jitter.y = 0.0f;
                    jitter.z *= jitterScale.z;
                    prevTargetPos = targetPos;
                }
            
                if (debugPathfinding)
                {
                    Debug.Log("F");
                }
            }
            else
            {
                // np has no successor, so the unit already stands in the path's last cell and
                // steers for the target cell's midpoint.
                if (debugPathfinding)
                {
                    Debug.Log("G");
                }
            
                // Jump for the final position
                targetPos = targetPathNode.MidPnt;
                isLastPath = true;
            }
            
            if (debugPathfinding)
            {
                Debug.Log("H");
            }

            // Add a jitter.
            targetPos = targetPos + jitter;
        }

        if (debugPathfinding)
        {
            Debug.Log("I");
        }

        // Set the movement rate
        float newRate = unit.attributes.ValueAsFloat(Attr.MovementRate);
        if (debugNoMovement)
        {
            newRate = 0f;
        }
        // Turning starts from the unscaled movement rate and is zeroed only when the unit stops,
        // so in the slowdown band the unit still turns at full rate.
        float newTurnRate = newRate;

        // Slow down pathing unit when close to a path.
        Vector3 dir = targetPos - prevStartPos;
        dir.y = 0;
        float sqrMag = dir.sqrMagnitude;

        if (isLastPath && targetIsTerminal)
        {
            if (debugPathfinding)
            {
                Debug.Log("JJJJJJJ");
            }

            // Inside 5 units (25 squared) the unit stops. Between 5 and 7.5 units (56.25 squared)
            // the speed scales with squared distance, so at 5 units it is 25/56.25, about 44% of
            // the full rate.
            if (sqrMag < 25)
            {
                newRate = 0.0f;
                newTurnRate = 0.0f;
                // Storing the zero turn rate directly stops rotation even when moveRate was
                // already zero and the change block below is skipped.
                this.turnRate = newTurnRate;
            }
            else if (sqrMag < 56.25f)
            {
                // At 6 units, sqrMag is 36, which gives 36/56.25 = 0.64 of the full rate.
                newRate = newRate * (sqrMag / 56.25f);
            }
        }

        // If the move rate changed, run the appropriate animation
        if (newRate != moveRate || oldFlagState != unit.HasFlag())
        {
            oldFlagState = unit.HasFlag();
            moveRate = newRate;
            // The turn rate is the square root of the unscaled rate, so a movement rate of 16
            // gives a turn factor of 4.
            this.turnRate = Mathf.Sqrt(newTurnRate);

            MovementState ms = unit.HasFlag() ? MovementState.FlagIdle : MovementState.Idle;
            float rate = moveRate;

            if (rate >= 5.0f)
            {
                ms = unit.HasFlag() ? MovementState.FlagRunning : MovementState.Running;
            }
            else if (rate > 0.01f)
            {
                ms = unit.HasFlag() ? MovementState.FlagWalking : MovementState.Walking;
            }
            else
            {
                rate = 1.0f;
            }

            BroadcastMessage("OnGameEvent", new GameEvent(gameObject, "OnMovementStateChange", ms, rate), SendMessageOptions.DontRequireReceiver);
        }

        // Orient towards the locus
        if (this.turnRate > 0.01f)
        {
            // The lerp factor is elapsed time times turn rate. With 0.02 s and a turn rate of 4,
            // each frame covers 8% of the remaining angle.
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(dir, Vector3.up), timeSinceLastUpdate * this.turnRate);
        }

        // Get the new position
        Vector3 newPos = dir.normalized * timeSinceLastUpdate * moveRate;
        newPos.y = 0;

        // A step of 5 units or more (squared length 25) is scaled back to exactly 5 units.
        if (newPos.sqrMagnitude >= 25f)
        {
            newPos = newPos / newPos.magnitude;
            newPos = newPos * 5; 
        }

        Vector3 tryPos = prevStartPos + newPos;
        
        // If the position is within the bounds of the current node, move to it
        if (GridManager.grid.GetNodeForPos(tryPos, false).CanAddActor() && curPath.GetPointForPos(tryPos) != null)
        {
            // The unit moves only when the target cell accepts another actor and the new point
            // still lies on the current path. Otherwise it stays put this frame and AddToGrid is
            // not called.
            transform.position = tryPos;
            unit.AddToGrid();
        }
    }
}
