/*
 * Adds GUIBehavior panels next to a GUIComponentManager on one GUI object and drives them with
 * Host.Click and Host.RunFrame. It checks the events each panel received, the controls recorded in
 * GUI.drawn and the rectangles assigned by layout. AddPanel gives each panel a size and an
 * alignment. Panel records the type of every event OnSubGUI is called with and draws its name in
 * its layout rectangle. Layout tests call UpdateLayouts directly instead of running a frame.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// GUI panels, their layout, the debug button and region highlights.
/// </summary>
public class GuiTests
{
    /// <summary>
    /// A panel as game code writes one: it draws its name and notes the events it sees.
    /// </summary>
    public class Panel : GUIBehavior
    {
        /// <summary>
        /// Event types separated by spaces, in the order OnSubGUI was called.
        /// </summary>
        public string seen = "";

        public override void OnSubGUI()
        {
            seen += Event.current.type + " ";
            GUI.Label(layoutInfo.LayoutRect, name);
        }
    }

    /// <summary>
    /// OnSubGUI is empty, so this highlight draws nothing and only its colour handling is
    /// exercised.
    /// </summary>
    public class Highlight : GUIRegionHighlight
    {
        public override void OnSubGUI()
        {
        }
    }

    private GameObject gui;
    private GUIComponentManager manager;

    public GuiTests()
    {
        Scene.Reset();
        gui = new GameObject("GUI");
        manager = gui.AddComponent<GUIComponentManager>();
    }

    private Panel AddPanel(int xSize, int ySize, VerticalAlignment v, HorizontalAlignment h)
    {
        Panel p = gui.AddComponent<Panel>();
        p.layoutInfo.xSize = xSize;
        p.layoutInfo.ySize = ySize;
        p.layoutInfo.verticalAlignment = v;
        p.layoutInfo.horizontalAlignment = h;
        return p;
    }

    [Fact]
    public void PanelsRegisterDrawAndConsumeClicks()
    {
        Panel first = AddPanel(100, 50, VerticalAlignment.Top, HorizontalAlignment.Left);
        Panel second = AddPanel(100, 50, VerticalAlignment.Bottom, HorizontalAlignment.Left);
        Panel hidden = AddPanel(100, 50, VerticalAlignment.Top, HorizontalAlignment.Right);
        hidden.enabled = false;
        manager.windowColor = new Color(0.5f, 0.5f, 0.5f, 1f);
        first.multiplyColor = Color.red;
        // The click at (20,20) lands inside the top-left panel at (10,10,100,50), which sees
        // MouseDown. The bottom panel, called after it, receives the event already marked Used.
        // The disabled panel sees no events.
        Host.Click(new Vector2(20, 20));
        Host.RunFrame();

        Assert.Equal("MouseDown Repaint ", first.seen);
        Assert.Equal("Used Repaint ", second.seen);
        Assert.Equal("", hidden.seen);
        // The drawn colour is the window grey multiplied component-wise by red: (0.5,0.5,0.5,1)
        // times (1,0,0,1) gives (0.5,0,0,1). Only the two enabled panels draw.
        Assert.Equal(new Color(0.5f, 0f, 0f, 1f), GUI.drawn[0].color);
        Assert.Equal(2, GUI.drawn.Count);

        GUIComponentManager other = new GameObject("Other GUI").AddComponent<GUIComponentManager>();
        // Re-enabling a manager deactivates the object of every manager listed in its exclusions.
        manager.exclusions = new GUIComponentManager[] { other };
        manager.enabled = false;
        manager.enabled = true;
        Assert.False(other.gameObject.active);
    }

    [Fact]
    public void OnePassPlacesCornerAndCentrePanels()
    {
        Panel topLeft = AddPanel(100, 50, VerticalAlignment.Top, HorizontalAlignment.Left);
        Panel bottomRight = AddPanel(100, 50, VerticalAlignment.Bottom, HorizontalAlignment.Right);
        Panel centre = AddPanel(200, 100, VerticalAlignment.Center, HorizontalAlignment.Center);
        manager.UpdateLayouts();

        // Corner panels sit 10 pixels in from their edges. The bottom-right x is width minus 110,
        // which is 10 plus the 100-pixel width; y is height minus 60 for the same reason. The
        // centre panel is centred using integer halving.
        Assert.Equal(new Rect(10, 10, 100, 50), topLeft.layoutInfo.LayoutRect);
        Assert.Equal(new Rect(Screen.width - 110, Screen.height - 60, 100, 50), bottomRight.layoutInfo.LayoutRect);
        Assert.Equal(new Rect((Screen.width - 200) / 2, (Screen.height - 100) / 2, 200, 100), centre.layoutInfo.LayoutRect);
    }

    [Fact]
    public void TwoPassKeepsTheCentreBetweenNeighboursAndStacksPanels()
    {
        // In two-pass mode the centre panel fits between its neighbours. It starts 10 below the
        // top panel and at least 10 right of the left panel, and keeps its width of 300. Its
        // height of 2000 is cut to less than the screen height minus 120. Stacked panels sit 10
        // pixels from the panel they stack on.
        manager.doTwoPassLayouting = true;
        Panel top = AddPanel(200, 100, VerticalAlignment.Top, HorizontalAlignment.Center);
        Panel left = AddPanel(100, 100, VerticalAlignment.Center, HorizontalAlignment.Left);
        Panel centre = AddPanel(300, 2000, VerticalAlignment.Center, HorizontalAlignment.Center);
        Panel stacked = AddPanel(100, 50, VerticalAlignment.StackCenter, HorizontalAlignment.Center);
        Panel bottom = AddPanel(100, 40, VerticalAlignment.Bottom, HorizontalAlignment.Right);
        Panel onBottom = AddPanel(100, 30, VerticalAlignment.StackBottom, HorizontalAlignment.Right);
        manager.UpdateLayouts();

        Rect c = centre.layoutInfo.LayoutRect;
        Assert.Equal(top.layoutInfo.LayoutRect.yMax + 10, c.yMin);
        Assert.True(c.xMin >= left.layoutInfo.LayoutRect.xMax + 10);
        Assert.Equal(300, c.width);
        Assert.True(c.height < Screen.height - 120);
        Assert.Equal(c.yMax + 10, stacked.layoutInfo.LayoutRect.yMin);
        Assert.Equal(bottom.layoutInfo.LayoutRect.yMin - 10, onBottom.layoutInfo.LayoutRect.yMax);

        // With the top panel disabled, the centre panel moves above the top panel's old bottom
        // edge, so a disabled panel takes no space.
        top.enabled = false;
        manager.UpdateLayouts();
        Assert.True(centre.layoutInfo.LayoutRect.yMin < top.layoutInfo.LayoutRect.yMax);
    }

    [Fact]
    public void DebugButtonEnablesTheUnits()
    {
        GameObject orc = new GameObject("Orc");
        orc.tag = "Units";
        RTSUnit unit = orc.AddComponent<RTSUnit>();
        unit.enabled = false;
        // One frame lays the button out at (10,10,120,40) before the click at (60,30) lands inside
        // it. After that the disabled unit tagged Units is enabled and the button reads Done.
        DebugEnableRTSUnits button = gui.AddComponent<DebugEnableRTSUnits>();
        button.layoutInfo.xSize = 120;
        button.layoutInfo.ySize = 40;
        Host.RunFrame();
        Host.Click(new Vector2(60, 30));
        Host.RunFrame();

        Assert.True(unit.enabled);
        Assert.Equal("Done", GUI.drawn.Find(c => c.control == "Button").text);
    }

    [Fact]
    public void RegionHighlightGivesBackTheTargetsColour()
    {
        Panel target = AddPanel(100, 50, VerticalAlignment.Top, HorizontalAlignment.Left);
        target.multiplyColor = Color.red;
        GameObject highlightObject = new GameObject("Highlight");
        // The object is inactive while guiSet and the class name are set. On activation the
        // highlight finds the Panel on the GUI object and records its colour, red here.
        highlightObject.active = false;
        Highlight highlight = highlightObject.AddComponent<Highlight>();
        highlight.guiSet = gui;
        highlight.classOfObjectToHighlight = "Panel";
        highlightObject.active = true;

        // Whatever colour is set in the meantime, disabling the highlight writes back the red it
        // recorded.
        target.multiplyColor = Color.white;
        highlight.enabled = false;
        Assert.Equal(Color.red, target.multiplyColor);
    }
}
