/*
 * Shows one button filling this component's layout rectangle. Its first click turns on the RTSUnit
 * component of every object tagged "Units" and relabels the button from Optimize to Done.
 */
using UnityEngine;

public class DebugEnableRTSUnits : GUIBehavior
{
    /// <summary>
    /// Set to true on the first click and never reset here, so the enabling pass runs once.
    /// </summary>
    public bool hasEnabledUnits = false;

    private Rect r;

    public override void OnSubGUI()
    {
        GUI.BeginGroup(layoutInfo.LayoutRect, "", "notitlewindow");
            r = new Rect(0, 0, layoutInfo.LayoutRect.width, layoutInfo.LayoutRect.height);
        
            if (GUI.Button(r, hasEnabledUnits ? "Done" : "Optimize"))
            {
                if (hasEnabledUnits == false)
                {
                    hasEnabledUnits = true;

                    GameObject[] objs = GameObject.FindGameObjectsWithTag("Units");
                    foreach (GameObject obj in objs)
                    {
                        RTSUnit u = (RTSUnit)obj.GetComponent(typeof(RTSUnit));
                        u.enabled = true;
                    }
                }
            }

        GUI.EndGroup();
    }
}
