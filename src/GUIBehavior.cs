using System;
using UnityEngine;

/// <summary>
/// This class is the bridge between Unity3D OnGUI, GUIComponentManager, and a thing that will want to do GUI stuff in the game.  Essentially,
/// it allows code to be responsible for itself, and synthesizes a container and coordinator for the OnGUI call back
/// i.e. when writing a new window-based view, all you inherit from GUIBehavior.  You then take care of registering
/// yourself at initialization with GUIComponentManager, and take care of rendering in OnSubGUI
/// </summary>
public abstract class GUIBehavior : AttributedBehaviour, IComparable
{
    public LayoutDescriptor layoutInfo;
    public Color multiplyColor = Color.white;
    public bool consumeClicks = true;
    
    protected GUIComponentManager mgr;

    /// <summary>
    /// Connects this component to the GUI manager, which is actually what is hooked up to OnGUI
    /// as the top level GUI renderer self-aggregator.
    /// </summary>
    /// <param name="register"></param>
    protected void InitManager(bool register)
    {
        if (mgr == null)
        {
            // The manager must be on the same GameObject. If none is there, registering throws.
            mgr = (GUIComponentManager)gameObject.GetComponent("GUIComponentManager");
        }

        if (register)
        {
            mgr.RegisterGUI(this);
        }
    }

    #region IComparable Members

    /// <summary>
    /// Sorts by horizontal alignment first, then by vertical alignment, using the enum order.
    /// </summary>
    public int CompareTo(object otherObj)
    {
        GUIBehavior other = (GUIBehavior)otherObj;
        int result = 0;

        // Check for horizontal being the same
        if (this.layoutInfo.horizontalAlignment == other.layoutInfo.horizontalAlignment)
        {
            // See if the vertical is the same
            if (this.layoutInfo.verticalAlignment == other.layoutInfo.verticalAlignment)
            {
                result = 0;
            }
            else if (this.layoutInfo.verticalAlignment > other.layoutInfo.verticalAlignment)
            {
                result = 1;
            }
            else
            {
                result = -1;
            }
        }
        else if (this.layoutInfo.horizontalAlignment > other.layoutInfo.horizontalAlignment)
        {
            result = 1;
        }
        else
        {
            result = -1;
        }
        
        return result;
    }

    #endregion
    /// <summary>
    /// Unity GameObject Lifecycle Management
    /// </summary>
    public virtual void Start()
    {
        InitManager(true);
    }
    
    /// <summary>
    /// A component may register in both OnEnable and Start. RegisterGUI ignores the duplicate.
    /// </summary>
    public virtual void OnEnable()
    {
        InitManager(true);
    }

    public virtual void OnDisable()
    {
        // Passing false only looks up the manager without registering, so it can be unregistered
        // on the next line.
        InitManager(false);
        if (mgr != null)
        {
            mgr.UnregisterGUI(this);
        }
    }

    #region Virtual Methods To Implement
    public abstract void OnSubGUI();
    #endregion
}
