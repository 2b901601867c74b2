using UnityEngine;

/// <summary>
/// The demo reminder: while the game is not properly licensed, shows the demo time left and a
/// Buy button that opens the shop page.
/// </summary>
public class ReminderGUI : GUIBehavior
{
    public override void OnSubGUI()
    {
        if (VersionCheck.instance.IsProperlyLicensed())
        {
            return;
        }

        int remaining = Mathf.Max(0, VersionCheck.instance.RemainingDemoTime());
        Rect r = layoutInfo.LayoutRect;
        GUI.BeginGroup(r, "", "notitlewindow");
            GUI.Label(new Rect(0, 0, r.width, r.height / 2), "Demo time left: " + (remaining / 60) + ":" + (remaining % 60).ToString("00"));
            if (GUI.Button(new Rect(0, r.height / 2, r.width, r.height / 2), "Buy"))
            {
                Application.OpenURL(VersionCheck.instance.buyUrl);
            }
        GUI.EndGroup();
    }
}
