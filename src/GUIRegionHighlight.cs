/*
 * Saves and restores the multiplyColor of another GUI panel. On enable it resets elapsedTime,
 * finds the component named by classOfObjectToHighlight on guiSet and records its color; on
 * disable it writes that color back.
 */
using UnityEngine;

public abstract class GUIRegionHighlight : GUIBehavior
{
    public GameObject guiSet;
    public string classOfObjectToHighlight;

    Color originalColor = Color.red;
    GUIBehavior targetObj;
    private float elapsedTime = 0;

    public override void OnEnable()
    {
        elapsedTime = 0;

        // Find the GUI element to flash
        if (guiSet != null)
        {
            this.targetObj = guiSet.GetComponent(classOfObjectToHighlight) as GUIBehavior;
            originalColor = targetObj.multiplyColor;
        }
    }

    public override void OnDisable()
    {
        if (this.targetObj != null)
        {
            this.targetObj.multiplyColor = originalColor;
        }
    }
}
