using UnityEngine;

/// <summary>
/// This class is the layout specification for a GUIBehavior supported component - i.e. anything that would
/// want to use the spacing mechanism to quickly and easily specify alignment, spacing, etc, of a thing.
/// </summary>
[System.Serializable]
public class LayoutDescriptor
{
    public int spacing = 10;
    public int xSize;
    public int ySize;
    public VerticalAlignment verticalAlignment;
    public HorizontalAlignment horizontalAlignment;
    
    protected GUISkin skin;
    protected Rect layoutRect;
    protected int xBarrierLeft;
    protected int xBarrierRight;
    protected int yBarrierTop;
    protected int yBarrierBottom;
    protected GUIBehavior stackParent;

    public GUISkin Skin
    {
        get { return skin; }
        set { skin = value; }
    }
    
    public Rect LayoutRect
    {
        get 
        { 
            return layoutRect; 
        }
    }
    
    /// <summary>
    /// Barriers are pixel margins kept clear for neighbouring panels. In two-pass layout the
    /// manager sets them before the rectangle is recomputed.
    /// </summary>
    public void SetBarriers(int xBL, int xBR, int yBT, int yBB)
    {
        xBarrierLeft = xBL;
        xBarrierRight = xBR;
        yBarrierTop = yBT;
        yBarrierBottom = yBB;
    }

    /// <summary>
    /// Set only for stacked alignments, to the panel this one stacks under. The reference may be
    /// null.
    /// </summary>
    public void SetStackParent(GUIBehavior b)
    {
        stackParent = b;
    }        

    /// <summary>
    /// Places the panel on a screen of MachineCapabilities.EffectiveWidth x EffectiveHeight. Left
    /// and Top sit one spacing from their edge, Right and Bottom one spacing from the far edge.
    /// Center sits centred in the room the barriers leave, and no larger than that room.
    /// StackCenter sits one spacing below its stack parent and StackBottom one spacing above its
    /// own; with no stack parent they place as Center and Bottom.
    /// </summary>
    public void UpdateLayoutRect()
    {
        float x = spacing;
        float y = spacing;
        float width = xSize;
        float height = ySize;

        if (horizontalAlignment == HorizontalAlignment.Right)
        {
            x = MachineCapabilities.EffectiveWidth - spacing - xSize;
        }
        else if (horizontalAlignment == HorizontalAlignment.Center)
        {
            float room = MachineCapabilities.EffectiveWidth - xBarrierRight - xBarrierLeft;
            width = Mathf.Min(xSize, room);
            x = xBarrierLeft + (room - width) / 2;
        }

        if (verticalAlignment == VerticalAlignment.StackCenter && stackParent != null)
        {
            y = stackParent.layoutInfo.LayoutRect.yMax + spacing;
        }
        else if (verticalAlignment == VerticalAlignment.StackBottom && stackParent != null)
        {
            y = stackParent.layoutInfo.LayoutRect.yMin - spacing - ySize;
        }
        else if (verticalAlignment == VerticalAlignment.Bottom || verticalAlignment == VerticalAlignment.StackBottom)
        {
            y = MachineCapabilities.EffectiveHeight - spacing - ySize;
        }
        else if (verticalAlignment != VerticalAlignment.Top)
        {
            float room = MachineCapabilities.EffectiveHeight - yBarrierBottom - yBarrierTop;
            height = Mathf.Min(ySize, room);
            y = yBarrierTop + (room - height) / 2;
        }

        layoutRect = new Rect(x, y, width, height);
    }
}
