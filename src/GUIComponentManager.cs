using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A container for a collection of GUIBehaviors.
/// </summary>
public class GUIComponentManager : MonoBehaviour
{
    [HideInInspector] public Color windowColor = Color.white;
    public GUISkin skin;
    public GUIComponentManager[] exclusions;

    protected bool isDirty;
    public bool doTwoPassLayouting = false;
    protected List<GUIBehavior> components;
    /// <summary>
    /// Rows are indexed by VerticalAlignment and columns by HorizontalAlignment. Each cell holds
    /// the last component registered with that alignment pair.
    /// </summary>
    protected GUIBehavior[,] grid;

    /// <summary>
    /// Called lazily because components can register before this manager's own startup runs.
    /// </summary>
    protected void InitComponents()
    {
        if (components == null)
        {
            components = new List<GUIBehavior>();
            grid = new GUIBehavior[5,3];
        }
    }

    public void RegisterGUI(GUIBehavior g)
    {
        InitComponents();

        if (components.Contains(g) == false)
        {
            components.Add(g);
            SetDirty();
        }
    }

    public void UnregisterGUI(GUIBehavior g)
    {
        InitComponents();
        
        if (components.Contains(g))
        {
            components.Remove(g);
            SetDirty();
        }
    }

    public void SetDirty()
    {
        isDirty = true;
    }

    /// <summary>
    /// This function iterates through the entire list of GUIBehaviors determing the layouts
    /// for each one.  Because they are siblings, they can then ask for rectangle details from each
    /// other and know where they are.
    /// <p/>
    /// When two pass mode is used (doTwoPassLayouting), the coordinator will place things into
    /// the grid auto-magically, based on their alignment settings.  This way, views can ask for specific 
    /// corners and elements will auto-size and auto-bump when things get too crowded.
    /// </summary>
    public void UpdateLayouts()
    {
        if (isDirty)
        {
            InitComponents();

            // Always populate the grid first (loop 1) and then
            // ask the layout for what it is supposed to be
            if (doTwoPassLayouting)
            {
                // The first pass fills the grid so the second pass can look up neighbours in any
                // order.
                System.Array.Clear(grid, 0, grid.Length);
                foreach(GUIBehavior g in components)
                {
                    g.layoutInfo.UpdateLayoutRect();
                    grid[(int)g.layoutInfo.verticalAlignment, (int)g.layoutInfo.horizontalAlignment] = g;
                }
    
                foreach(GUIBehavior g in components)
                {
                    int xBL = 0;
                    int xBR = 0;
                    int yBT = 0;
                    int yBB = 0;
    
                    if (g.layoutInfo.verticalAlignment == VerticalAlignment.Center)
                    {
                        GUIBehavior gTop = grid[(int)VerticalAlignment.Top, (int)g.layoutInfo.horizontalAlignment];
                        if (gTop != null)
                        {
                            // The top barrier is yMax + yMin of the top panel, so its top margin
                            // is counted twice: one panel spacing below it.
                            yBT = (int)(gTop.layoutInfo.LayoutRect.yMax + gTop.layoutInfo.LayoutRect.yMin);
                        }
    
                        // Stacked-centre panels take priority over stacked-bottom ones as the
                        // lower neighbour.
                        GUIBehavior gBottom = grid[(int)VerticalAlignment.StackCenter, (int)g.layoutInfo.horizontalAlignment];
                        if (gBottom == null)
                        {
                            gBottom = grid[(int)VerticalAlignment.StackBottom, (int)g.layoutInfo.horizontalAlignment];
                        }
    
                        if (gBottom != null)
                        {
                            // The bottom barrier is measured from the bottom edge of the effective
                            // screen height.
                            yBB = (int)(MachineCapabilities.EffectiveHeight - gBottom.layoutInfo.LayoutRect.yMin);
                        }
                    }
                    else if (g.layoutInfo.verticalAlignment == VerticalAlignment.StackCenter)
                    {
                        g.layoutInfo.SetStackParent(grid[(int)VerticalAlignment.Center, (int)g.layoutInfo.horizontalAlignment]);
                    }
                    else if (g.layoutInfo.verticalAlignment == VerticalAlignment.StackBottom)
                    {
                        g.layoutInfo.SetStackParent(grid[(int)VerticalAlignment.Bottom, (int)g.layoutInfo.horizontalAlignment]);
                    }
    
                    if (g.layoutInfo.horizontalAlignment == HorizontalAlignment.Center)
                    {
                        GUIBehavior gLeft = grid[(int)g.layoutInfo.verticalAlignment, (int)HorizontalAlignment.Left];
                        if (gLeft != null)
                        {
                            xBL = (int)(gLeft.layoutInfo.LayoutRect.xMax + gLeft.layoutInfo.LayoutRect.xMin);
                        }
    
                        GUIBehavior gRight = grid[(int)g.layoutInfo.verticalAlignment, (int)HorizontalAlignment.Right];
                        if (gRight != null)
                        {
                            xBR = (int)(MachineCapabilities.EffectiveWidth - gRight.layoutInfo.LayoutRect.xMin);
                        }
                    }
    
                    g.layoutInfo.SetBarriers(xBL, xBR, yBT, yBB);
                }
            }
    
            // Rectangles are recomputed after the barriers and stack parents are set. In
            // single-pass mode only this loop runs.
            foreach (GUIBehavior g in components)
            {
                g.layoutInfo.UpdateLayoutRect();
            }

            isDirty = false;
        }
    }

    /// <summary>
    /// This method sets up the GUI system to render what it has been asked to render lately.
    /// It also ensures that the arrangement is up to date.
    /// </summary>
    protected void PreRenderSetup()
    {
        GUI.skin = this.skin;
        UpdateLayouts();
    }
    #region Unity Interface

    void OnEnable()
    {
        // Turning this manager on deactivates every listed manager, so only one of them is visible
        // at a time.
        foreach (GUIComponentManager gm in exclusions)
        {
            if (gm.gameObject.active == true)
            {
                gm.gameObject.SetActiveRecursively(false);
            }
        }
    }

    /// <summary>
    /// This is the main render loop coordinator for the Surv2 GUI system.  Surv2 implements
    /// a class hierarchy as follows:
    /// <p/>
    /// GUIComponentManager
    ///     GUIBehavior
    ///     GUIBehavior
    ///     ... some others
    ///     GUIBehavior
    /// <p/>
    /// In the OnGUI loop, this particular class gets to do startup stuff so that the GUI look
    /// is as expected, and then it iterates all of the subs, and calls their OnSubGUI methods,
    /// from which they then render their contents.
    /// </summary>
    void OnGUI()
    {
        // Inactive managers render nothing
        if (gameObject.active == false)
        {
            return;
        }

        // Determine if this is a mouse down event - this is the only time that we consume clicks
        bool isMouseDown = (Event.current.type == EventType.MouseDown);

        PreRenderSetup();
        
        // Yep, we permit this to be called from non-managed items (things that don't know they
        // are supposed to be registered).  This covers cutscene flows.
        int index = 0;
        if (components != null)
        {
            // The count is read again on every pass, so components added during OnSubGUI are drawn
            // in the same frame.
            while (index < components.Count)
            {
                // Grab the next component
                GUIBehavior element = components[index++];
    
                // Give subs a chance to render
                GUI.color = windowColor * element.multiplyColor; 
                element.OnSubGUI();
                
                // Consume mouse clicks that land on this element
                if ( isMouseDown && element.enabled && element.consumeClicks )
                {
                    // The event is consumed only after every element drawn so far has seen it.
                    // Elements later in the list do not.
                    if (element.layoutInfo.LayoutRect.Contains(Event.current.mousePosition))
                    {
                        Event.current.Use();
                    }
                }
            }
        }
    }
    #endregion
}
