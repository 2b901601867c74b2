/*
 * Moves RTSUnit objects with a SimplePathFollower over a 5 by 5 GridManager grid, and checks how
 * TargetSetManager adds and removes targets. The constructor sizes the grid while its object is
 * inactive and then activates it; tests reach the grid through the static GridManager.grid.
 * Movement is observed through the unit's position each frame and through Listener, which records
 * the value of each GameEvent the unit's object receives.
 */
using System.Collections.Generic;
using System.Linq;
using PathFindingSupport;
using UnityEngine;
using Xunit;

/// <summary>
/// Units that follow grid paths, and target sets.
/// </summary>
public class UnitTests
{
    public UnitTests()
    {
        Scene.Reset();
        GameObject gridObject = new GameObject("Grid");
        // The cell counts are set before activation so the grid is built as 5 by 5.
        gridObject.active = false;
        GridManager gridManager = gridObject.AddComponent<GridManager>();
        gridManager.xCells = 5;
        gridManager.yCells = 5;
        gridObject.active = true;
    }

    /// <summary>
    /// Notes the movement states a unit broadcasts.
    /// </summary>
    public class Listener : MonoBehaviour
    {
        public List<object> states = new List<object>();

        void OnGameEvent(GameEvent e)
        {
            states.Add(e.value);
        }
    }

    private GameObject AddUnit(Vector3 position, PathNode target)
    {
        GameObject orc = new GameObject("Orc");
        orc.transform.position = position;
        orc.AddComponent<RTSUnit>().attributes.values = new float[] { 20f };
        orc.AddComponent<SimplePathFollower>().SetTarget(target, false);
        return orc;
    }

    [Fact]
    public void UnitWalksAroundABlockedCellToItsTarget()
    {
        // Node 7 is blocked. The expected route from 2 to 12, which is 2, 1, 6, 11, 12, goes
        // around it.
        GridManager.grid.GetNode(7).walkable = false;
        PathNode target = GridManager.grid.GetNode(12);
        GameObject orc = AddUnit(GridManager.grid.GetNode(2).MidPnt, null);
        Host.RunFrame();
        // The target is set after one frame and the listener is added after that, so states holds
        // only this move's events: Running first, Idle last.
        orc.GetComponent<SimplePathFollower>().SetTarget(target, false);
        List<object> states = orc.AddComponent<Listener>().states;
        List<int> visited = new List<int>();
        Scene.FramesUntil(() =>
        {
            visited.Add(GridManager.grid.GetNodeForPos(orc.transform.position).Index);
            return states.Count > 1 && states[states.Count - 1].Equals(MovementState.Idle);
        });

        Assert.Equal(MovementState.Running, states[0]);
        // The distinct cells visited must match the first four or more cells of the route, and the
        // unit must end within 7.5 of the target's midpoint.
        int[] walked = visited.Distinct().ToArray();
        Assert.True(walked.Length >= 4);
        Assert.Equal(new[] { 2, 1, 6, 11, 12 }.Take(walked.Length), walked);
        Assert.True((orc.transform.position - target.MidPnt).sqrMagnitude < 7.5f * 7.5f);
    }

    [Fact]
    public void UnitStopsWithinFiveUnitsOfATerminalTarget()
    {
        PathNode target = GridManager.grid.GetNode(12);
        // A unit that starts 4 units from its target, which it already has, is expected not to
        // move at all over 50 frames.
        Vector3 start = target.MidPnt + new Vector3(4, 0, 0);
        GameObject orc = AddUnit(start, target);
        for (int i = 0; i < 50; i++)
        {
            Host.RunFrame();
            System.Threading.Thread.Sleep(1);
        }
        Assert.Equal(start, orc.transform.position);
    }

    [Fact]
    public void TargetSetTracksTaggedEntities()
    {
        TargetSetManager set = new GameObject("Tower").AddComponent<TargetSetManager>();
        set.targetTag = "Units";
        List<string> calls = new List<string>();
        set.AddOnAddCallback(e => calls.Add("add " + e.name));
        set.AddOnRemoveCallback(e => calls.Add("remove " + e.name));
        GameObject orc = new GameObject("Orc");
        orc.tag = "Units";
        orc.AddComponent<RTSUnit>();
        Collider orcCollider = orc.AddComponent<Collider>();
        GameObject sheep = new GameObject("Sheep");
        sheep.AddComponent<RTSEntity>();
        GameObject troll = new GameObject("Troll");
        troll.tag = "Units";
        troll.AddComponent<RTSUnit>();

        // Only entities tagged Units join the set. The repeated orc enter and the untagged sheep
        // leave the version at 1. The orc's exit makes it 2, the troll's enter 3, and destroying
        // the troll 4, with a remove callback for the troll.
        set.gameObject.SendMessage("OnTriggerEnter", orcCollider);
        set.gameObject.SendMessage("OnTriggerEnter", orcCollider);
        set.gameObject.SendMessage("OnTriggerEnter", sheep.AddComponent<Collider>());
        Assert.Equal(1, set.TargetSetVersion);
        set.gameObject.SendMessage("OnTriggerExit", orcCollider);
        Assert.Empty(set.GetTargets());
        set.gameObject.SendMessage("OnTriggerEnter", troll.AddComponent<Collider>());
        Object.Destroy(troll);
        Assert.Equal(4, set.TargetSetVersion);
        Assert.Empty(set.GetTargets());
        set.gameObject.SendMessage("OnTriggerEnter", orcCollider);
        // Clear empties the set and reports each removed target to the remove callbacks.
        set.Clear();
        Assert.Empty(set.GetTargets());
        Assert.Equal(new[] { "add Orc", "remove Orc", "add Troll", "remove Troll", "add Orc", "remove Orc" }, calls);
    }
}
