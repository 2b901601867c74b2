using UnityEngine;

public enum OSPlatform
{
    WINDOWS,
    MACOSX,
    LINUX
}

/// <summary>
/// What the game can tell about the machine it runs on.
/// </summary>
public static class MachineCapabilities
{
    /// <summary>
    /// False: this is a standalone player.
    /// </summary>
    public static readonly bool isWebPlayer = false;

    public static OSPlatform CurrentOS
    {
        get
        {
            string os = SystemInfo.operatingSystem;
            if (os.Contains("Windows"))
            {
                return OSPlatform.WINDOWS;
            }
            return os.Contains("Mac") || os.Contains("Darwin") ? OSPlatform.MACOSX : OSPlatform.LINUX;
        }
    }

    public static string ResolutionDetails
    {
        get { return Screen.width + "x" + Screen.height; }
    }

    /// <summary>
    /// The graphics card, escaped for a URL.
    /// </summary>
    public static string CardDetails
    {
        get { return WWW.EscapeURL(SystemInfo.graphicsDeviceName + " " + SystemInfo.graphicsMemorySize + "MB"); }
    }

    public static int EffectiveWidth
    {
        get { return Screen.width; }
    }

    public static int EffectiveHeight
    {
        get { return Screen.height; }
    }
}
