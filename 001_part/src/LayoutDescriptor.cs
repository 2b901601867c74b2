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
}
