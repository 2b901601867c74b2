/*
 * Switches global fog off just before this camera renders and restores the previous setting just
 * after it renders.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Rendering/Skip Fog Layer")]
[RequireComponent(typeof(Camera))]
public class SkipFogLayer : MonoBehaviour
{
    private bool revertFogState = false;

    public void OnPreRender()
    {
        // The value is saved first so that OnPostRender puts back the earlier fog state rather
        // than forcing fog on.
        revertFogState = RenderSettings.fog;
        RenderSettings.fog = false;
    }

    public void OnPostRender()
    {
        RenderSettings.fog = revertFogState;
    }
}
