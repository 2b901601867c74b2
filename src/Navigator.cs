using UnityEngine;

/// <summary>
/// Steers the unit on the same GameObject toward a target node.
/// </summary>
public class Navigator : MonoBehaviour
{
    public bool slowAtTarget = true;

    protected RTSUnit unit;
    private Node target;

    public void Start()
    {
        OnStart();
    }

    public virtual void OnStart()
    {
        unit = (RTSUnit)GetComponent(typeof(RTSUnit));
    }

    public virtual void SetTarget(Node n, bool jumpToTargetOrientation)
    {
        target = n;
        if (jumpToTargetOrientation && n != null)
        {
            transform.rotation = Quaternion.LookRotation(n.GetPos() - transform.position, Vector3.up);
        }
    }

    public Node GetTarget()
    {
        return target;
    }

    /// <summary>
    /// Whether the target is terminal, so the unit slows and stops there.
    /// </summary>
    public bool SlowAtTarget()
    {
        return slowAtTarget;
    }

    public virtual void ResetState()
    {
    }
}
